// Stands in for the host framework's Siemens.Automation.SearchReplace.Util.BL.DocumentCreation class BrowsableDocumentBuilder.
namespace Siemens.Automation.SearchReplace.Util.BL.DocumentCreation
{
    public class BrowsableDocumentBuilder
    {
        private readonly Siemens.Automation.Basics.Browsing.IBrowsable m_Browsable;
        private readonly System.Collections.Generic.List<Siemens.Automation.SearchReplace.BL.IField> m_Fields = new System.Collections.Generic.List<Siemens.Automation.SearchReplace.BL.IField>();

        /// <summary>A builder of the search document of the browsable.</summary>
        public BrowsableDocumentBuilder(Siemens.Automation.Basics.Browsing.IBrowsable browsable)
        {
            m_Browsable = browsable;
        }

        public void AddField(Siemens.Automation.SearchReplace.BL.IField field)
        {
            m_Fields.Add(field);
        }

        /// <summary>The document of the browsable with the fields added so far.</summary>
        public Siemens.Automation.SearchReplace.BL.IDocument Build()
        {
            return new BrowsableDocument(m_Browsable, m_Fields.ToArray());
        }
    }
}
