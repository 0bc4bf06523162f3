using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Blocks.Importer.DOLInternal
{
    /// <summary>
    /// Pairs one Add method with one Get method for each of the four message kinds; the Get side
    /// promises callers only an IEnumerable, not a list they can modify.
    /// </summary>
    public interface IDocumentMessageCollector
    {
        void AddMlcErrorMessage(DocumentMessage message);
        void AddDuplicatePragmaMessage(DocumentMessage duplicatePragmaMessage);
        void AddMemberRelatedErrorMessage(DocumentMessage memberErrorMessage);

        IEnumerable<DocumentMessage> GetMlcErrorMessages();
        IEnumerable<DocumentMessage> GetDuplicatePragmaMessages();

        IEnumerable<DocumentMessage> GetMemberRelatedErrorMessages();

        void AddBlockRelatedErrorMessage(DocumentMessage blockErrorMessage);
        IEnumerable<DocumentMessage> GetBlockRelatedErrorMessages();
    }

    public class DocumentMessageCollector : IDocumentMessageCollector
    {
        public DocumentMessageCollector()
        {
        }

        public void AddMlcErrorMessage(DocumentMessage message)
        {
            if (message != null)
            {
                m_MlcErrorMessages.Add(message);
            }
        }

        public void AddDuplicatePragmaMessage(DocumentMessage duplicatePragmaMessage)
        {
            if (duplicatePragmaMessage != null)
            {
                m_DuplicatePragmaMessages.Add(duplicatePragmaMessage);
            }
        }

        public void AddMemberRelatedErrorMessage(DocumentMessage memberErrorMessage)
        {
            if (memberErrorMessage != null)
            {
                m_MemberErrorMessages.Add(memberErrorMessage);
            }
        }

        /// <summary>
        /// Returns the backing list, not a copy, so the result is empty until a message of this
        /// kind is added and grows with every later add.
        /// </summary>
        public IEnumerable<DocumentMessage> GetMlcErrorMessages()
        {
            return m_MlcErrorMessages;
        }

        public IEnumerable<DocumentMessage> GetDuplicatePragmaMessages()
        {
            return m_DuplicatePragmaMessages;
        }

        public IEnumerable<DocumentMessage> GetMemberRelatedErrorMessages()
        {
            return m_MemberErrorMessages;
        }

        public void AddBlockRelatedErrorMessage(DocumentMessage blockErrorMessage)
        {
            if (blockErrorMessage != null)
            {
                m_BlockErrorMessages.Add(blockErrorMessage);
            }
        }

        public IEnumerable<DocumentMessage> GetBlockRelatedErrorMessages()
        {
            return m_BlockErrorMessages;
        }

        /// <summary>
        /// Each list is created once and never replaced, so every Get call for a kind returns the
        /// same list instance for the lifetime of the collector.
        /// </summary>
        private readonly IList<DocumentMessage> m_MlcErrorMessages = new List<DocumentMessage>();
        private readonly IList<DocumentMessage> m_DuplicatePragmaMessages = new List<DocumentMessage>();
        private readonly IList<DocumentMessage> m_MemberErrorMessages = new List<DocumentMessage>();
        private readonly IList<DocumentMessage> m_BlockErrorMessages = new List<DocumentMessage>();
    }
}
