using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Umac.UI.UmacInfrastructure;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.OpenModeProvider
{
    /// <summary>
    /// Factory for editor open mode providers.
    /// </summary>
    public interface IEditorOpenModeProviderFactory
    {
        /// <summary>
        /// The method returns a new instance of an  IEditorOpenModeProvider implementation.
        /// </summary>
        /// <param name="editorMode">The Editor that the provider is for.</param>
        /// <param name="coreObject">The CoreObject for which the BlockEditor is opened.</param>
        /// <param name="accessControl"> EditorAccessControl for to-be-opened editor.</param>
        /// <returns>An instance of an IEditorOpenModeProvider implementation.</returns>
        IEditorOpenModeProvider CreateOpenModeProvider(EditorMode editorMode, ICoreObject coreObject, IEditorAccessControl accessControl);
    }
}
