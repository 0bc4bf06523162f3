namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// The var line view internal of the PLC languages (named by IVarLineInternal, VarLine, VarLineView).
    /// </summary>
    public interface IVarLineViewInternal
    {
    }
}
