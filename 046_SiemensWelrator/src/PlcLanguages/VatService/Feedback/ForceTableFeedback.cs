/*
 * Asks the user, through a feedback message box, whether forced operands and values for a device
 * should be merged, and returns true only for a Yes answer. The context's title is replaced by a
 * localized one while the box is shown and is restored afterwards.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Feedback
{
	using System;
	using Siemens.Automation.Basics;
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.CommonServices.FeedbackService;

	public class ForceTableFeedback
	{
		private const string FeedbackServiceId = "FeedbackVatServiceForceTable";

		private const string LineBreaks = "\n\n";

		#region ctor

		private ForceTableFeedback() { }

		#endregion

		#region public static methods

		public static bool ShowMessageBoxMergeForcedOperandsAndValues(
			IFeedbackContext feedbackContext,
			string deviceName)
		{
			if (feedbackContext == null)
				throw new ArgumentNullException("feedbackContext");


			// An empty device name is rejected the same way as null, with ArgumentNullException.
			if (string.IsNullOrEmpty(deviceName))
				throw new ArgumentNullException("deviceName");

			// change title
			MultiLanguageString oldTitle = feedbackContext.TitleMultiLanguageString;
			// The title key is resolved from the named language assembly and resource base. The
			// previous title is put back once Log returns, so later messages from the same context
			// keep it.
			feedbackContext.TitleMultiLanguageString = new MultiLanguageString(
				MergeForcedOperandsAndValues.Title,
				"Siemens.Welrator.Lang.VatService.dll",
				"Siemens.Welrator.PlcLanguages.VatService.Resource.FeedbackVatService");

			// show messagebox
			IMessageCell messageCell = feedbackContext.Log(
				FeedbackServiceId,
				MergeForcedOperandsAndValues.Message,
				DisplayStrategy.EmitMessageBox,
				new MessageCellParameters(null, LineBreaks, deviceName));

			// reset title
			feedbackContext.TitleMultiLanguageString = oldTitle;


			// Every other confirmation result yields false, unlike VarTableFeedback, where No also
			// returns true.
			if (messageCell.ConfirmationResult == ConfirmationResult.Yes)
			{
				return true;
			}

			return false;
		}

		#endregion


		#region private class MergeForcedOperandsAndValues

		/// <summary>
		///   This class contains all informations which are need to show the Message: VAT_MERGE_FORCED_OPERANDS_AND_VALUES
		/// </summary>
		private static class MergeForcedOperandsAndValues
		{
			public const string Message = "VAT_MERGE_FORCED_OPERANDS_AND_VALUES";
			public const string Title = "Msg.Title.MergeForcedOperandsAndValues";
		}

		#endregion
	}
}
