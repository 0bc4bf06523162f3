/*
 * Bundles the seven inputs that PrintSectionHelper.AddPrintingSection reads into one object; the
 * values are stored unchecked and cannot be changed afterwards.
 */
using System.Resources;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>What printing a section of a controller's dialog takes, as given.</summary>
    public class PrintSectionDto : IPrintSectionDto
    {
        /// <summary>
        /// Any argument may be null: the helper skips the section when printSection or printData is
        /// null, and titles it with the resource entry itself when resourceManager is null.
        /// </summary>
        public PrintSectionDto(string dialogName, IActionDataPrintItem actionItem, IPrintingSection printSection, IPrintActionData printData,
            ConfigPropertyContainer printingPropertyAdapters, string controlPrefix, ResourceManager resourceManager)
        {
            ControllerDialogName = dialogName;
            PrintItem = actionItem;
            PrintSection = printSection;
            PrintActionData = printData;
            ConfigPropertyContainer = printingPropertyAdapters;
            ControlPrefix = controlPrefix;
            ResourceManager = resourceManager;
        }

        public string ControllerDialogName { get; }

        public IActionDataPrintItem PrintItem { get; }

        public IPrintingSection PrintSection { get; }

        public IPrintActionData PrintActionData { get; }

        public ConfigPropertyContainer ConfigPropertyContainer { get; }

        /// <summary>
        /// Goes with the dialog name and section id to PrintingUtilities.AddPrintingDataToSection.
        /// </summary>
        public string ControlPrefix { get; }

        public ResourceManager ResourceManager { get; }
    }
}
