namespace Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting
{
    /// <summary>The printout a print action fills: its top-level sections by id.</summary>
    public interface IPrintingData
    {
        /// <summary>The top-level section of the id, or null.</summary>
        IPrintingSection GetSection(string sectionId);

        /// <summary>Adds a top-level section; null where it can't be added.</summary>
        IPrintingSection AddSection(string sectionId, string name, int sortIndex, PrintingSectionStyle style, int width = 0, IActionDataPrintItem printItem = null);
    }
}
