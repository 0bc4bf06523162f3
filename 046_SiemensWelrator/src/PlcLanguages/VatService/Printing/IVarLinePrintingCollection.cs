namespace Siemens.Welrator.PlcLanguages.VatService.Printing
{
    /// <summary>
    /// The var line printing collection of the PLC languages (implemented by VarLinePrintingCollection).
    /// </summary>
    public interface IVarLinePrintingCollection
    {
        int Count { get; }

        int IndexOf(object value);
    }
}
