using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    /// <summary>
    /// An open editor of the PLC languages: the object it edits, its context, capabilities and mode.
    /// </summary>
    public interface IEditor : IEditorViewFrameProvider, IEditorEvents, ILanguageServiceContainer, ILanguageServiceProvider
    {
        EditorCapabilities Capabilities { get; }

        bool CompileTimestampUndone { get; }

        ICoreObject CoreObject { get; }

        CoreObjectOrigin CoreObjectOrigin { get; }

        IEditorFrameGroup FrameGroup { get; }

        EditorMode Mode { get; }

        IEditorTrigger Trigger { get; }

        IWorkingContext WorkingContext { get; }

        ILanguageServiceContainer LanguageServiceContainer { get; }

        /// <summary>Find and replace over the editor's views.</summary>
        IEditorFindReplaceSupport FindReplaceSupport { get; }

        string Id { get; }
    }
}
