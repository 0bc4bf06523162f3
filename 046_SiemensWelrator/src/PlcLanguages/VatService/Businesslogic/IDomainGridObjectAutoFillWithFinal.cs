namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// The domain grid object auto fill with final of the PLC languages (named by VarLineView).
    /// </summary>
    public interface IDomainGridObjectAutoFillWithFinal
    {
    }
}
