/*
 * Three check states: not checked (-1), inside (0), external (1).
 */
namespace DRAMELIO.TS.HouseBuildingAndReference.Enum
{
    public enum EnumCheckInCZZZA
    {
        NotCheck = -1,
        Inside = 0,
        External = 1
    }
}
