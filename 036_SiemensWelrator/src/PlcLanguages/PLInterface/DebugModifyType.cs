namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    public enum DebugModifyType
    {
        /// <summary>
        /// No modification; Binary and Value choose how a modify is done.
        /// </summary>
        None,
        Binary,
        Value
    }
}
