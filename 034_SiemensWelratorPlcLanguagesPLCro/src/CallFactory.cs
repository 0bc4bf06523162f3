namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// The call factory of the PLC languages (named by CallCollection, CallStructureControl, CallTreeItem).
    /// </summary>
    public static class CallFactory
    {
    }
}
