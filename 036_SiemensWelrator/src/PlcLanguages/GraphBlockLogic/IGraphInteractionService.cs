using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// Single place to get editors and info providers for a graph block. Action-list interaction
    /// should go through GetGraphActionListEditor.
    /// </summary>
    public interface IGraphInteractionService
    {
        /// <summary>
        /// IGraphActionListEditor is the one point to complete invalid and uncompiled action ListsEditor!
        /// Use this for all "Interaction" of actionLists, this is besides checking it's validity also showing dialog preselecting operands by choice in compiledata from old awl-file.
        /// </summary>
        IGraphActionListEditor GetGraphActionListEditor(ICompileUnit compileUnit);

        /// <summary>
        /// Unlike most getters here this takes no block, so the provider is not bound to one.
        /// </summary>
        IGraphBlockSettingsInfoProvider GetGraphBlockSettingsInfoProvider();

        IGraphBlockInterfaceEditor GetGraphBlockInterfaceEditor(ICodeBlock graphBlock);

        IGraphActionInfoProvider GetGraphActionInfoProvider(ICodeBlock graphBlock);

        /// <summary>
        /// Also block-independent; the same provider serves any compile unit.
        /// </summary>
        IGraphInfoProvider GetGraphInfoProvider();
    }
}
