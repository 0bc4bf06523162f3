using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    /// <summary>
    /// It is intended to build block specific document content interface section
    /// (i.e. Input, Output, InOut, Static or FB Instance Parameters) from given (IEC-)PLC language object.
    /// </summary>
    internal abstract class IecplObjectInterfaceBuilder : IContentBuilder
    {
        /// <inheritdoc />
        public abstract string PrepareContent(IResourceDocumentContent resourceDocumentContent);

        /// <summary>
        /// Gets the document content specific created SPL document factory.
        /// </summary>
        protected ISplDocumentFactory SplDocumentFactory { get; }

        /// <summary>
        /// Gets the (IEC-)PLC language object.
        /// </summary>
        protected IIECPLObject BusinessLogicObject { get; }

        /// <summary>
        /// Gets the interface member data view with all interface elements, which are relevant for the document.
        /// </summary>
        protected IMemberDataView DataView { get; }


        /// <summary>
        /// The data view is taken once, with all elements, when the builder is constructed. Later
        /// interface changes are not reflected in it.
        /// </summary>
        protected IecplObjectInterfaceBuilder(IIECPLObject businessLogicObject, ISplDocumentFactory splDocumentFactory)
        {
            BusinessLogicObject = businessLogicObject;
            SplDocumentFactory = splDocumentFactory;
            DataView = BusinessLogicObject.BlockInterface.CreateDataView(ViewElements.All);
        }
    }
}
