namespace DRAMELIO.Frame.Base.Run {
    /// <summary>
    /// Values are implicit from 0 in declaration order, so reordering changes stored numbers.
    /// </summary>
    public enum EnumRunType {
        CheckState,
        RuleState,
        Log,
        Message,
        Record
    }
}
