/*
 * Direction values handed to ParseMatchCheckFeatures for checked and neighbour classes.
 */
namespace DRAMELIO.Check.VectorEdgeMatch
{
    public enum enumFeatureDirection
    {
        Left,
        Right,
        All
    }
}
