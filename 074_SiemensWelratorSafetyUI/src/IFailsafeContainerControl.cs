/*
 * Contract for the disposable container of the safety editor's leaves. It is initialized with an
 * editor state and later switched between states. It selects a runtime group by object or by name,
 * or selects a common leaf. It also applies block filters and takes project protection changes.
 * SelectedLeafChanged lets listeners follow the current leaf, and SessionObject carries session
 * data.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
	internal interface IFailsafeContainerControl : IDisposable
	{
		void ChangeEditorState(EditorState editorState);
		void Initialize(EditorState editorState);

		string SelectedRuntimeGroupName { get; }

		Siemens.Automation.UI.Controls.UserControl SelectedRuntimegroupControl { get; }
		IFailsafeLeaf SelectedLeaf { get; }
		SafetyViewSessionObject SessionObject { get; set; }
		IList<Control> Controls { get; }

		bool SelectRuntimeGroup(IFRuntimegroup runtimegroup);
		bool SelectRuntimeGroup(string runtimeGroupName);
		void SelectCommonLeaf(FailsafeLeaf failsafeLeaf);

		void ApplyBlockFilter(IFailsafeBlockTableFilter filterObject);
		void ProjectProtectionChanged(bool projectProtectionState);

		event EventHandler SelectedLeafChanged;

		void UpdateLeaves(EditorState editorState);
	}
}
