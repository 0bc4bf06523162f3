namespace Siemens.Welrator.PlcLanguages.PLInterface.STL
{
    /// <summary>
    /// The var access of the PLC languages (named by PlusExpand.12).
    /// </summary>
    public class VarAccess
    {
    }
}
