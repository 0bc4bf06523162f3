/*
 * Abstract base for a breakpoint outcome that holds a feedback message cell and turns the user's
 * answer to it into a Result. The cell is either passed in or created through a feedback service,
 * and construction fails if no usable cell is obtained. When the result is processed, the cell's
 * confirmation answer picks one of three handlers that subclasses implement; any other answer
 * gives Cancel. Disposal releases the cell if it is disposable.
 */
using System;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.BreakpointService;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
	internal abstract class BreakpointResult : IBreakpointResultInternal, IBreakpointResult, IDisposable
	{
		private const string s_ServiceId = "FeedbackBlocklogic";

		/// <summary>
		/// Makes repeated Dispose calls do nothing.
		/// </summary>
		private bool m_Disposed;

		/// <summary>
		/// Every constructor path throws rather than leave this null; it becomes null only after
		/// disposal of a disposable cell.
		/// </summary>
		private IMessageCell m_MessageCell;

		protected IMessageCell MessageCell => m_MessageCell;

		protected BreakpointResult(IMessageCell messageCell)
		{
			SetMessageCell(messageCell);
		}

		/// <summary>
		/// Passes null for the service id, resource assembly, resource type and title, so the
		/// defaults chosen in the full SetMessageCell apply.
		/// </summary>
		protected BreakpointResult(IFeedbackService feedbackService, string messageId, string titleId, object[] titleParameters, MessageCellParameters messageCellParameters)
		{
			SetMessageCell(feedbackService, messageId, titleId, titleParameters, messageCellParameters);
		}

		protected BreakpointResult(IFeedbackService feedbackService, string messageId, string titleId, object[] titleParameters, MessageCellParameters messageCellParameters, string serviceId, Assembly titleResourceAssembly, Type titleResourceType, MultiLanguageString title)
		{
			SetMessageCell(feedbackService, messageId, titleId, titleParameters, messageCellParameters, serviceId, titleResourceAssembly, titleResourceType, title);
		}

		protected abstract Result ProcessYes(IWorkingContext viewWorkingContext);

		protected abstract Result ProcessNo(IWorkingContext viewWorkingContext);

		protected abstract Result ProcessOk(IWorkingContext viewWorkingContext);

		/// <summary>
		/// The cell is released only when disposing is true, but the flag is set either way, so a
		/// later call does not release it again.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!m_Disposed)
			{
				if (disposing && m_MessageCell is IDisposable disposable)
				{
					disposable.Dispose();
					m_MessageCell = null;
				}
				m_Disposed = true;
			}
		}

		void IDisposable.Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		IMessageCell IBreakpointResult.MessageCell => MessageCell;

		/// <summary>
		/// Yes, No and Ok each go to their own handler; every other confirmation value, such as no
		/// answer, maps to Cancel.
		/// </summary>
		Result IBreakpointResultInternal.ProcessResult(IWorkingContext viewWorkingContext)
		{
			switch (m_MessageCell.ConfirmationResult)
			{
			case Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult.Yes:
				return ProcessYes(viewWorkingContext);
			case Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult.No:
				return ProcessNo(viewWorkingContext);
			case Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult.Ok:
				return ProcessOk(viewWorkingContext);
			default:
				return Result.Cancel;
			}
		}

		private void SetMessageCell(IMessageCell messageCell)
		{
			if (messageCell == null)
			{
				throw new ArgumentNullException("messageCell");
			}
			m_MessageCell = messageCell;
		}

		private void SetMessageCell(IFeedbackService feedbackService, string messageId, string titleId, object[] titleParameters, MessageCellParameters messageCellParameters)
		{
			SetMessageCell(feedbackService, messageId, titleId, titleParameters, messageCellParameters, null, null, null, null);
		}

		private void SetMessageCell(IFeedbackService feedbackService, string messageId, string titleId, object[] titleParameters, MessageCellParameters messageCellParameters, string serviceId, Assembly titleResourceAssembly, Type titleResourceType, MultiLanguageString title)
		{
			if (feedbackService == null)
			{
				throw new ArgumentNullException("feedbackService");
			}
			// An explicit title wins over titleId. If title is null and titleId is "T", a
			// MultiLanguageString is built from "T", the resource assembly's simple name and the
			// resource type's full name, with the fixed defaults used where either is null. If
			// both are null, the cell gets no title.
			IMessageCell messageCell = feedbackService.CreateMessageCell(serviceId ?? "FeedbackBlocklogic", messageId, title ?? ((titleId != null) ? new MultiLanguageString(titleId, titleResourceAssembly?.GetName().Name ?? "Siemens.Simatic.Lang.BlockLogic", titleResourceType?.FullName ?? "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic", titleParameters) : null), messageCellParameters);
			if (messageCell == null)
			{
				throw new InvalidOperationException("The message cell of the breakpoint service's result is null!");
			}
			// Only cells that also implement IFeedbackMessage are accepted.
			if (!(messageCell is IFeedbackMessage))
			{
				throw new InvalidOperationException("The message cell of the breakpoint service's result is not feedback message!");
			}
			m_MessageCell = messageCell;
		}
	}
}
