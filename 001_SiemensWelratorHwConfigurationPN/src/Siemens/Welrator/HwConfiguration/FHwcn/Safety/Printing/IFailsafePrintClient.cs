namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing
{
    /// <summary>
    /// Gives the print data of the F-parameters for a print control.
    /// </summary>
    public interface IFailsafePrintClient
    {
        object GetPrintData(object printControl);
    }
}
