using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>
    /// Adds a section under the DTO's print section: titled by the resource entry (in the print's culture; the entry
    /// itself when the resources lack it), at the sort index, holding the printing data of the DTO's property adapters
    /// laid out under the section id.
    /// </summary>
    public class PrintSectionHelper : IPrintSectionHelper
    {
        public void AddPrintingSection(string sectionId, string resourceEntry, int sortIndex, IPrintSectionDto printSectionDto)
        {
            if (printSectionDto?.PrintSection == null || printSectionDto.PrintActionData == null)
            {
                return;
            }
            string title = printSectionDto.ResourceManager?.GetString(resourceEntry, printSectionDto.PrintActionData.Culture) ?? resourceEntry;
            IPrintingSection section = printSectionDto.PrintSection.AddSubSection(sectionId, title, sortIndex, PrintingSectionStyle.Section, 0, printSectionDto.PrintItem);
            PrintingUtilities.AddPrintingDataToSection(section, printSectionDto.PrintActionData, printSectionDto.ConfigPropertyContainer,
                printSectionDto.ControllerDialogName, sectionId, printSectionDto.ControlPrefix, typeof(PNFunctions).Assembly);
        }
    }
}
