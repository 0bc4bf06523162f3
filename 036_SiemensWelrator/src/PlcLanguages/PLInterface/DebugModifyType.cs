namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    public enum DebugModifyType
    {
        /// <summary>
        /// No modification; Binary and Value choose how a modify is done.
        /// </summary>
        None,
        Binary,
        Value,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ModifyToValue = 3,
        ModifyToZeroOrOne = 4,
    }
}
