using System.Resources;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>
    /// Interface to define the properties relevant for printing a printsection and add it to the sectionlist of the IPrintActionData
    /// </summary>
    public interface IPrintSectionDto
    {
        /// <summary>
        /// The name under which the info text about the config controller is inserted into the CED
        /// </summary>
        string ControllerDialogName { get; }

        /// <summary>
        /// Gets the print item.
        /// </summary>
        /// <value>
        /// The print item.
        /// </value>
        IActionDataPrintItem PrintItem { get; }

        /// <summary>
        /// The IPrintingSection object containing all data that should be printed
        /// </summary>
        IPrintingSection PrintSection { get; }

        /// <summary>
        /// The IPrintActionData used to print the PrintItem
        /// </summary>
        IPrintActionData PrintActionData { get; }

        /// <summary>
        /// The config property container.
        /// </summary>
        ConfigPropertyContainer ConfigPropertyContainer { get; }

        /// <summary>
        /// Gets the control prefix.
        /// </summary>
        /// <value>
        /// The control prefix.
        /// </value>
        string ControlPrefix { get; }

        /// <summary>
        /// The ResourceManager containing the translations used for printing
        /// </summary>
        ResourceManager ResourceManager { get; }
    }
}
