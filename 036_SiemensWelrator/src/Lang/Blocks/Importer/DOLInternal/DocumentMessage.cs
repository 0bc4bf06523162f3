/*
 * Holds one importer message: its id, severity, text, line and an optional parameter list. The
 * parameterless constructor leaves Parameters null, while the other constructor keeps the given
 * list itself rather than a copy.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Blocks.Importer.DOLInternal
{
    public class DocumentMessage
    {
        public DocumentMessage(List<string> parameters)
        {
            m_Parameters = parameters;
        }

        public DocumentMessage()
        {
        }

        public string MessageId { get; set; }
        public string Severity { get; set; }
        public string Message { get; set; }
        public int LineNumber { get; set; }

        public List<string> Parameters
        {
            get { return m_Parameters; }
        }

        private List<string> m_Parameters;
    }
}
