using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.Documents.DOLInternal;
using Siemens.Welrator.Lang.Documents.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal interface IDocumentFactory
    {
        /// <summary>
        /// Gets the folder for a core object and builds content for a block's attributes, interface
        /// and MLC.
        /// </summary>
        IFolder GetFolder(ICoreObject coreObject);
        IContentBuilder GetAttributeContentBuilder(IIECPLObject businessLogicObject);
        IContentBuilder GetInterfaceBuilder(IIECPLObject businessLogicObject);
        IContentBuilder GetMlcContentBuilder(IIECPLObject businessLogicObject);
        /// <summary>
        /// The director is created per block and per resource content.
        /// </summary>
        IDirector GetDirector(IIECPLObject businessLogicObject,
                                       IResourceDocumentContent resourceDocumentContent);

        /// <summary>The builder of the block's interface members.</summary>
        IContentBuilder GetMemberContentBuilder(IIECPLObject businessLogicObject);

        /// <summary>Reaches the object frame for the documents' blocks (names, folders, interfaces).</summary>
        DACPrivate.ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get; }

        /// <summary>Writes attribute lists in ascending order of their keys.</summary>
        IAttributeOrder AttributeOrder { get; }
    }
}
