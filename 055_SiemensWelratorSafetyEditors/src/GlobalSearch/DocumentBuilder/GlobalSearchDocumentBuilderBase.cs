/*
 * Builds a global-search document for a failsafe object. The object's encapsulated core object is
 * used as the browsable source, a browsable document builder is created for it, and a name field
 * is added. Build returns that document, and subclasses can override Build and extend the builder
 * from GetMainPropertyBuilder before building.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.SearchReplace.BL;
using Siemens.Automation.SearchReplace.Util.BL.DocumentCreation;
using Siemens.Welrator.Safety.Editors.GlobalSearch.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Editors.GlobalSearch.DocumentBuilder
{
    /// <summary>
    /// This class implements the GlobalSearchDocumentBuilderBase.
    /// </summary>
    internal abstract class GlobalSearchDocumentBuilderBase : ISafetySearchDocumentWrapper
    {
        private readonly IFObject m_FObject;

        /// <summary>
        /// The "as" cast yields null when the extracted core object is not browsable.
        /// </summary>
        protected IBrowsable BrowsableSource => m_FObject.ExtractEncapsulatedCoreObject() as IBrowsable;

        /// <summary>
        /// Themain constructor.
        /// </summary>
        internal GlobalSearchDocumentBuilderBase(IFObject fObject)
        {
            m_FObject = fObject;
        }

        /// <summary>
        /// Creates the document.
        /// </summary>
        /// <returns>The document.</returns>
        public virtual IDocument Build()
        {
            return GetMainPropertyBuilder().Build();
        }

        protected BrowsableDocumentBuilder GetMainPropertyBuilder()
        {
            // Reads the property once so that the builder and the name field use the same source
            // object.
            IBrowsable browsableSource = BrowsableSource;
            BrowsableDocumentBuilder documentBuilder = new BrowsableDocumentBuilder(browsableSource);

            IField nameField = new CoreObjectFieldFactory((ICoreObject)browsableSource).CreateNameField();

            documentBuilder.AddField(nameField);

            return documentBuilder;
        }
    }
}
