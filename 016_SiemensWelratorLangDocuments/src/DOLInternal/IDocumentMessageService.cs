/*
 * Contract that separates adding a DocumentMessage from publishing the messages.
 */
namespace Siemens.Welrator.Lang.Documents.DOLInternal
{
    using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;

    internal interface IDocumentMessageService
    {
        void AddMessage(DocumentMessage message);

        void PublishMessage();
    }
}
