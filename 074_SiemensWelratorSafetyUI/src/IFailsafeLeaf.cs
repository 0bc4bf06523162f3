/*
 * Common contract for safety editor leaves, on top of general help and disposal. A leaf reports
 * its activation and initialization state, its editor mode, heading and tree-view node type. It
 * also supplies a command target and a local selection provider. Editor-state and
 * project-protection changes reach it through OnEditorStateChanged and ProjectProtectionChanged.
 * SupportFindReplaceContainer tells whether its find/replace entry point applies.
 */
using System;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.UI.Controls;

namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// Common interface for safety leafs.
	/// </summary>
	internal interface IFailsafeLeaf : IFailsafeGeneralHelpRequest, IDisposable
	{
		bool IsActiveControl { get; set; }
		bool IsInitialized { get; set; }
		FailsafeEditorMode FailsafeEditorMode { get; }
		Size AutoScrollMinimumSize { get; }
		FailsafeLeaf FailsafeLeaf { get; }
		LeafActivationState ActiveState { get; }
		ICommandTarget ResponsibleCommandTarget { get; }
		ILocalSelectionProvider LocalSelectionProvider { get; }

		void OnEditorStateChanged(EditorState state, bool isReadOnly);
		void ProjectProtectionChanged(bool projectProtectionState);
		TreeViewNodeType TreeViewNodeType { get; }
		MultiLanguageString Heading { get; }
		bool SupportFindReplaceContainer { get; }
		void OnFindReplaceClicked(FindReplaceDataContainerDefault findReplaceContainer);
	}
}
