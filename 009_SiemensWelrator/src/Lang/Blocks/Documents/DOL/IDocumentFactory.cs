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
    }
}
