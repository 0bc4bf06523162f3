/*
 * Disposable runtime group dialog. ShowRuntimeGroupDialog opens it for a core object and returns
 * the dialog result. The command, the dialog frame and the SelectRuntimegroup flag expose its
 * context and outcome.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.UI.AccessControl.UMAC;

namespace Siemens.Welrator.Safety.UI
{
	internal interface IRuntimegroupDialog : IDisposable
	{
		ICommand ICommand { get; }

		bool SelectRuntimegroup { get; }

		IDialogFrame DialogFrame { get; }

		DialogResult ShowRuntimeGroupDialog(Automation.ObjectFrame.ICoreObject coreObject);
	}
}
