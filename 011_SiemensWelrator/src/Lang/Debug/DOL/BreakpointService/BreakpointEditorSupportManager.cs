/*
 * Keeps a list of breakpoint editors and forwards each editor's CallEnvironmentChanged event to
 * one callback, passing only the block id. It also answers status and call-environment queries
 * across the registered editors.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
	internal class BreakpointEditorSupportManager
	{
		private readonly CallEnvironmentChangedCallback m_CallEnvironmentChangedCallback;
		/// <summary>
		/// Duplicates are allowed: an editor added twice is stored and subscribed twice, so the
		/// callback fires twice per event, and one RemoveEditor undoes only one of the two.
		/// </summary>
		private List<IBreakpointEditorSupport> m_Editors = new List<IBreakpointEditorSupport>();

		public BreakpointEditorSupportManager(CallEnvironmentChangedCallback callEnvironmentCHangedCallback)
		{
			m_CallEnvironmentChangedCallback = callEnvironmentCHangedCallback;
		}

		public void AddEditor(IBreakpointEditorSupport editor)
		{
			m_Editors.Add(editor);
			editor.CallEnvironmentChanged += Editor_CallEnvironmentChanged;
		}

		public void RemoveEditor(IBreakpointEditorSupport editor)
		{
			editor.CallEnvironmentChanged -= Editor_CallEnvironmentChanged;
			m_Editors.Remove(editor);
		}

		public bool IsAnyProgramStatusStartingOrRunning()
		{
			return m_Editors.Any(a => a.IsProgramStatusStartingOrRunning());
		}

		public bool IsCallEnvironmentSet(ObjectId id)
		{
			// Only the first editor with a matching BlockId decides the result, and an unknown
			// block id yields false.
			var editor = m_Editors.FirstOrDefault(a => a.BlockId == id);
			if (editor == null)
			{
				return false;
			}

			return editor.IsCallEnvironmentSet();
		}

		private void Editor_CallEnvironmentChanged(object sender, CallEnvironmentChangedEventArgs e)
		{
			// A null callback makes events go nowhere, without raising an error.
			m_CallEnvironmentChangedCallback?.Invoke(e.BlockId);
		}
	}
}
