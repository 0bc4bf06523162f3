/*
 * Sends messages through an IFeedbackService from a lazily created shared instance. List messages
 * go to the output window through the service's default context. Dialog messages are shown as a
 * message box in a newly created context and return the user's confirmation.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Helper
{
	using System;
	using Siemens.Automation.Basics;
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.CommonServices.FeedbackService;
	using Siemens.TechTrace.Editor.Common;
	using FeedbackConfirmation = Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult;

	internal class DeviceFeedbackHelper : IDeviceFeedbackHelper
	{
		private static IDeviceFeedbackHelper s_Instance;

		public static IDeviceFeedbackHelper Instance
		{
			get
			{
				// Created on first access and reused afterwards.
				return s_Instance ?? (s_Instance = new DeviceFeedbackHelper());
			}
		}

		private DeviceFeedbackHelper()
		{
		}

		public void LogListMessage(IFeedbackService feedbackService, string messageId, int messageNumber, object additionalContent = null)
		{
			ExceptionHelper.ThrowIfNull(feedbackService, "feedbackService");

			// The message number is formatted together with the service number using the common
			// number format.
			string messageNumberString = string.Format(CommonIds.FeedbackService_NumberFormat, CommonIds.FeedbackService_ServiceNumber, messageNumber);
			var messageParameter = new object[] { messageNumberString };

			// When additional content is given, the parameters become the raw number and that
			// content, instead of the formatted number string.
			if (additionalContent != null)
			{
				messageParameter = new object[] { messageNumber, additionalContent };
			}

			// The result of Log is cast to IDisposable and disposed at once; if the cast yields
			// null, the using block does nothing.
			using (feedbackService.DefaultContext.Log(CommonIds.FeedbackService, messageId, DisplayStrategy.OutputWindow, new Automation.CommonServices.MessageCellParameters(null, messageParameter)) as IDisposable)
			{ }
		}

		public FeedbackConfirmation LogDialogBoxMessage(IFeedbackService feedbackService, string messageId, MultiLanguageString title, MultiLanguageString[] content)
		{
			ExceptionHelper.ThrowIfNull(feedbackService, "feedbackService");
			var context = feedbackService.CreateFeedbackContext("TechTraceDevice1500");

			// The previous title is restored in finally, so the context's title is reset even if
			// Log throws.
			var oldTitle = context.TitleMultiLanguageString;
			// Cancel is returned when Log yields no message cell.
			var confirmation = FeedbackConfirmation.Cancel;
			try
			{
				context.TitleMultiLanguageString = title;
				var messageCell = context.Log(CommonIds.FeedbackService, messageId, DisplayStrategy.MessageBox, new Automation.CommonServices.MessageCellParameters(null, content));
				if (messageCell != null)
				{
					confirmation = messageCell.ConfirmationResult;

					// The confirmation is read before the cell is disposed.
					DisposeHelper.CallDispose(messageCell);
				}
			}
			finally
			{
				context.TitleMultiLanguageString = oldTitle;
			}

			return confirmation;
		}
	}
}
