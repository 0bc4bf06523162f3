/*
 * Service contract, registered under the DlcServiceId shown, for obtaining the document writer;
 * ExportFactory always returns one shared writer.
 */
namespace Siemens.Welrator.Lang.Documents.DACPrivate
{
    using Siemens.Automation.Basics;

    [DlcServiceId("Siemens.Welrator.Lang.Documents.DAC.ExportFactory")]
    internal interface IExportFactory
    {
        IDocumentWriter CreateDocumentWriter();
    }
}
