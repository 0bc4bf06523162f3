/*
 * Tells the library framework which helpers handle a code block type: creators for types and
 * versions, a generic by-copy duplicate handler, and document import and export handlers taken
 * from a factory. Every call builds or fetches a fresh helper rather than caching one.
 */
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support;
using Siemens.Automation.CommonServices.Library.Support.Type;
using Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion;
using Siemens.Welrator.Common.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    public class CodeBlockTypeSupportProvider : ByCopyTypeSupportProviderBase, ITypeSupportProvider
    {
        public CodeBlockTypeSupportProvider(ITypeObject typeObject) : base(typeObject)
        {
        }

        public override ITypeCreator GetTypeCreator()
        {
            return new CodeBlockTypeCreator();
        }

        public override IVersionCreator GetVersionCreator()
        {
            return new CodeBlockVersionCreator();
        }

        public override IDuplicateTypeSupport GetDuplicateTypeSupport()
        {
            return new ByCopyDuplicateTypeSupport();
        }

        public override ICreateVersionFromDocumentSupport GetCreateVersionFromDocumentSupport()
        {
            // The factory is resolved on each call through the working context of the type's core
            // object. The type object must therefore already have a core object with a working
            // context before this is called.
            ILibraryVersionProviderFactory factory = this.TypeObject.CoreObject.GetWorkingContext().DlcResolver.Get<ILibraryVersionProviderFactory>();
            return factory.GetCreateVersionFromDocumentSupportHandler(TypeObject);
        }

        public override IExportAsDocumentSupport GetExportAsDocumentSupport()
        {
            // This uses the same factory lookup as the import path; the factory chooses the export
            // handler for this type object.
            ILibraryVersionProviderFactory factory = this.TypeObject.CoreObject.GetWorkingContext().DlcResolver.Get<ILibraryVersionProviderFactory>();
            return factory.GetExportAsDocumentSupportHandler(TypeObject);
        }
    }
}
