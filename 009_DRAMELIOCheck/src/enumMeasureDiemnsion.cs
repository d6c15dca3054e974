namespace DRAMELIO.Check
{
    /// <summary>
    /// 量测值的量纲(见MeasureValueAttribute)
    /// </summary>
    public enum enumMeasureDiemnsion
    {
    }
}
