using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The documents of a PLC target as stored in the PLC content.
    /// </summary>
    public class VelvoTroDocumentContainer
    {
        private IEnumerable<VelvoTroDocument> m_Documents = Enumerable.Empty<VelvoTroDocument>();

        /// <summary>The documents; never null (null is stored as empty).</summary>
        public IEnumerable<VelvoTroDocument> Documents
        {
            get { return m_Documents; }
            set { m_Documents = value ?? Enumerable.Empty<VelvoTroDocument>(); }
        }
    }
}
