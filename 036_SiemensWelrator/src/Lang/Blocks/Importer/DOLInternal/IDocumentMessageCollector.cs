using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Blocks.Importer.DOLInternal
{
    /// <summary>
    /// Collects import messages in four separate categories, each read back by its own getter.
    /// </summary>
    public interface IDocumentMessageCollector
    {
        void AddMlcErrorMessage(DocumentMessage message);

        void AddDuplicatePragmaMessage(DocumentMessage message);

        void AddMemberRelatedErrorMessage(DocumentMessage message);

        void AddBlockRelatedErrorMessage(DocumentMessage message);

        IEnumerable<DocumentMessage> GetMlcErrorMessages();

        IEnumerable<DocumentMessage> GetDuplicatePragmaMessages();

        IEnumerable<DocumentMessage> GetMemberRelatedErrorMessages();

        IEnumerable<DocumentMessage> GetBlockRelatedErrorMessages();
    }
}
