/*
 * Declares a certificate print controller with a single Print method. The method takes an action
 * print item and the printing root section it writes into.
 */
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.PlcCertificateManager
{
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces", Justification = "To Keep Acf project structure.")]
    internal interface ICertificatePrintController
    {
        void Print(IActionDataPrintItem printItem,
            IPrintingSection printingRootSection);
    }
}
