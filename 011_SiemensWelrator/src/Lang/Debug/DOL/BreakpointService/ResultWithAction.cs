/*
 * Wraps another breakpoint result and runs an action depending on how that result was answered.
 * The child is processed first; a Cancel from the child ends processing at once. True runs the
 * action's positive branch and False runs its negative branch. If that branch returns a follow-up
 * result, its message cell is shown as a modal dialog and the follow-up's own result is returned;
 * otherwise the child's result is returned. The child is owned by this wrapper and is disposed
 * with it.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
	internal class ResultWithAction : IBreakpointResultInternal, IBreakpointResult, IDisposable
	{
		private bool m_Disposed;

		/// <summary>
		/// Owned by this wrapper and set to null once disposed.
		/// </summary>
		private IBreakpointResultInternal ChildResult { get; set; }

		private IActionFunctor Action { get; set; }

		protected IMessageCell MessageCell => ChildResult.MessageCell;

		public ResultWithAction(IBreakpointResultInternal childResult, IActionFunctor action)
		{
			if (childResult == null)
			{
				throw new ArgumentNullException("childResult");
			}
			ChildResult = childResult;
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			Action = action;
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!m_Disposed)
			{
				if (disposing && ChildResult != null)
				{
					ChildResult.Dispose();
					ChildResult = null;
				}
				m_Disposed = true;
			}
		}

		void IDisposable.Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		IMessageCell IBreakpointResult.MessageCell => ChildResult.MessageCell;

		/// <summary>
		/// Example: the child returns True, and DoAction returns a follow-up whose cell is answered
		/// No. The follow-up's ProcessNo result is returned, not the child's True.
		/// </summary>
		Result IBreakpointResultInternal.ProcessResult(IWorkingContext viewWorkingContext)
		{
			Result result = ChildResult.ProcessResult(viewWorkingContext);
			if (result == Result.Cancel)
			{
				return Result.Cancel;
			}
			IBreakpointResultInternal breakpointResultInternal = null;
			switch (result)
			{
			case Result.True:
				breakpointResultInternal = Action.DoAction(viewWorkingContext);
				break;
			case Result.False:
				breakpointResultInternal = Action.DoNegativeAction(viewWorkingContext);
				break;
			}
			// With no follow-up result, or with a child result other than True or False, the
			// child's result is passed through unchanged.
			if (breakpointResultInternal != null)
			{
				ShowMessageBox(viewWorkingContext, breakpointResultInternal.MessageCell);
				return breakpointResultInternal.ProcessResult(viewWorkingContext);
			}
			return result;
		}

		private void ShowMessageBox(IWorkingContext viewWorkingContext, IMessageCell messageCell)
		{
			// If there is no context or the service cannot be loaded, no dialog is shown, yet the
			// caller still processes the follow-up's cell as it stands.
			if (viewWorkingContext != null && viewWorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.FeedbackService") is IFeedbackService feedbackService)
			{
				feedbackService.DefaultContext.FlushDelayed(messageCell, DisplayStrategy.ModalDialog);
			}
		}
	}
}
