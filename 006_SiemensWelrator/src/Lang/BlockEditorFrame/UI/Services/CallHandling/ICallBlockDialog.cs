/*
 * Abstracts the call-block dialog: a caller sets the start position, the instance and block-number
 * modes and the candidate instance names, shows it modally, then reads back the chosen instance
 * name, namespace, callee and session data. A separate creator builds the dialog from caller,
 * callee, type, the two contexts and three allow flags.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Services.CallHandling
{
	internal interface ICallBlockDialog : IDisposable
	{
		FormStartPosition StartPosition { get; set; }

		string InstanceName { get; }

		string Namespace { get; }

		InstanceModeType InstanceMode { get; set; }

		BlockNumberModeType BlockNumberMode { get; set; }

		int BlockNumber { get; set; }

		ICoreObject? Callee { get; }

		object SessionData { get; }

		void SetInstanceNamesAndNamespace(string? singleInstanceName, string? singleInstanceNamespace, string? multiInstanceName, string? parameterInstanceName);

		string GetCorrectInstanceName(string instanceName, out int absNumber);

		DialogResult ShowDialog();
	}

	internal interface ICallBlockDialogCreator
	{
		/// <summary>
		/// The result is nullable, so check it before calling ShowDialog.
		/// </summary>
		ICallBlockDialog? CreateDialog(ICoreObject? caller, ICoreObject? callee, ICoreObject? type, IFeedbackContext? feedbackContext, IWorkingContext? workingContext, bool allowLocal, bool allowGlobal, bool allowParameter, ICallHandlingExtensionSession? extensionSession);
	}
}
