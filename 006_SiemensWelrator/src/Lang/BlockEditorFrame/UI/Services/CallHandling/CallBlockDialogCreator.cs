/*
 * Implements the call-block dialog factory by building a new CallBlockDialog on each call. The
 * caller, callee, type, both contexts, the three allow flags and the extension session are passed
 * through unchanged.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Services.CallHandling
{
	internal class CallBlockDialogCreator : ICallBlockDialogCreator
	{
		public ICallBlockDialog CreateDialog(ICoreObject caller, ICoreObject callee, ICoreObject type, IFeedbackContext feedbackContext, IWorkingContext workingContext, bool allowLocal, bool allowGlobal, bool allowParameter, ICallHandlingExtensionSession extensionSession)
		{
			return new CallBlockDialog(caller, callee, type, feedbackContext, workingContext, allowLocal, allowGlobal, allowParameter, extensionSession);
		}
	}
}
