namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// The time stamps of a block that a change sets (Block.TriggerTimestamp): any change, a change of the code, a change
    /// that matters for loading; Invalid sets none.
    /// </summary>
    public enum TimestampType
    {
        TimestampTypeInvalid,
        TimestampTypeModified,
        TimestampTypeCodeModified,
        TimestampTypeLoadRelevantModified
    }
}
