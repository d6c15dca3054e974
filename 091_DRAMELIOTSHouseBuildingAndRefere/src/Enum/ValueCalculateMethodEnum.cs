using System;

namespace DRAMELIO.TS.HouseBuildingAndReference.Enum
{
    /// <summary>
    /// 值计算方法
    /// </summary>
    public enum ValueCalculateMethodEnum
    {
        /// <summary>
        /// 加
        /// </summary>
        Add = 1,

        /// <summary>
        /// 减
        /// </summary>
        Subtract = 2,

        /// <summary>
        /// 乘
        /// </summary>
        Multiply = 4,

        /// <summary>
        /// 除
        /// </summary>
        Divided = 8,

        /// <summary>
        /// 除并取整
        /// </summary>
        DividedAndIntegerFloor = 16,

        /// <summary>
        /// 除并取整，否则值为1
        /// </summary>
        DivideAndIntegerFloorElse1 = 32,
    }
}
