using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    /// <summary>
    /// Gives the resource ids of what auto completion offers; for an entry that can be gone into (e.g. a data
    /// block), the factory of the resource ids of its members.
    /// </summary>
    internal interface IResourceIdHelperFactory
    {
        IResourceIdHelperFactory GetSubRessourceIdFactory(ICoreObject controllerTarget, IDeclaration declaration, ISemanticTreeFactory semanticTreeFactory);
    }
}
