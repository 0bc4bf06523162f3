/*
 * Defines what the view, services and commands of a block editor can read from its logic side: the
 * code block being edited, its working context and kind, its view, naming and display settings,
 * and the online, feedback and settings services. The logic is itself an ICommandTarget, so
 * commands can be routed to it directly. EditorMode is the only member callers can set.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.Interlock;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// The logic side of a block editor (implemented by BlockEditorLogicBase).
    /// </summary>
    public interface IBlockEditorLogic : Siemens.Automation.CommonServices.ICommandTarget
    {
        ICodeBlock CodeBlock { get; }

        IWorkingContext WorkingContext { get; }

        BlockKind KindOfBlock { get; }

        ILanguageServiceContainer LanguageServiceContainer { get; }

        /// <summary>
        /// Links the logic to its view; IBlockEditorControlBase exposes BlockEditorLogicBase in
        /// return, so each side can reach the other.
        /// </summary>
        IBlockEditorControlBase BlockEditorControlBase { get; }

        bool IsCurrentBlockKnowHowProtected();

        NameProvider NameProvider { get; }

        DisplaySettings DisplaySettings { get; }

        bool DisplaySettingsEnabled { get; }

        EditorMode EditorMode { get; set; }

        /// <summary>
        /// Exposed separately from the logic object itself, even though that object is an
        /// ICommandTarget too.
        /// </summary>
        ICommandTarget CommandTarget { get; }

        IOnlineManager OnlineManager { get; }

        IOnlineInterlock OnlineInterlock { get; }

        IFeedbackContext FeedbackContext { get; }

        ISettingsService SettingsService { get; }

        string FindUsageCommandID { get; }

        void FlushContents();
    }
}
