/*
 * Queues document messages and later sends them all to a DocumentFeedbackLogger as parser
 * messages. The logger counts each one as an error and defers those that have a line number.
 * Publishing empties the queue, so each message is published once.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;
using Siemens.Welrator.Lang.Documents.DOLInternal;
using System.Linq;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    internal class DocumentMessageService: IDocumentMessageService
    {
        private readonly List<DocumentMessage> m_MessagesForPublishing = new List<DocumentMessage>();
        private readonly DocumentFeedbackLogger m_Logger;

        public DocumentMessageService(DocumentFeedbackLogger logger)
        {
            m_Logger = logger;
        }

        public void AddMessage(DocumentMessage message)
        {
            // A null message is refused here rather than failing later when published.
            if(message == null) throw new ArgumentNullException(nameof(message));
            m_MessagesForPublishing.Add(message);
        }

        public void PublishMessage()
        {
            if (!m_MessagesForPublishing.Any())
                return;

            foreach (var message in m_MessagesForPublishing)
            {
                m_Logger.LogParserErrorMessage(message);
            }

            m_MessagesForPublishing.Clear();
        }
    }
}
