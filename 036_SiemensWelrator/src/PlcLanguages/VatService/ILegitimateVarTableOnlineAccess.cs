namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>
    /// The legitimate var table online access of the PLC languages (named by IVarTableInternal, LegitimateVarTableOnlineAccess).
    /// </summary>
    public interface ILegitimateVarTableOnlineAccess
    {
    }
}
