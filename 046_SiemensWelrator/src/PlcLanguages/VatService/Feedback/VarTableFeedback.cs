/*
 * Shows modal feedback message boxes saying that a modify-with-trigger or
 * enable-peripheral-outputs job is still running. Each public method checks its input, wraps a
 * message key, a title key and the cell parameters in a small FeedbackParameterBase subclass, and
 * passes it to ShowMessage. ShowMessage swaps the context title, logs the message as a message box
 * and restores the title. The return value only tells whether the user answered with Yes or No.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Feedback
{
	using System;
	using Siemens.Automation.Basics;
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.CommonServices.FeedbackService;

	public class VarTableFeedback
	{
		private const string FeedbackServiceId = "FeedbackVatServiceVarTable";

		/// <summary>
		/// Passed as a message cell parameter. In the classes that also take table names, it comes
		/// after the names.
		/// </summary>
		private const string LineBreaks = "\n\n";

		#region ctor

		private VarTableFeedback() { }

		#endregion

		#region public static methods

		/// <summary>
		/// The table names arrive as one string and go into the message text. Null or empty throws
		/// ArgumentNullException, the same as in ShowMessageModifyWithTriggerIsStillRunning.
		/// </summary>
		public static bool ShowMessageModifyWithTriggerWithFailsafeOperandsIsStillRunning(
			IFeedbackContext feedbackContext,
			string tableNames)
		{
            if (feedbackContext == null)
                throw new ArgumentNullException("feedbackContext");

            if (string.IsNullOrEmpty(tableNames))
                throw new ArgumentNullException("tableNames");

            var feedbackParameterBase = new ModifyWithTriggerWithFailsafeOperandsIsStillRunning(tableNames);
            return ShowMessage(feedbackContext, feedbackParameterBase);
		}

		public static bool ShowMessageModifyWithTriggerIsStillRunning(
			IFeedbackContext feedbackContext,
			string tableNames)
		{
            if (feedbackContext == null)
                throw new ArgumentNullException("feedbackContext");

            if (string.IsNullOrEmpty(tableNames))
                throw new ArgumentNullException("tableNames");

            var feedbackParameterBase = new ModifyWithTriggerIsStillRunning(tableNames);
			return ShowMessage(feedbackContext, feedbackParameterBase);
		}

		/// <summary>
		/// Takes no table names, so its parameters carry only the line breaks.
		/// </summary>
		public static bool ShowMessageModifyWithTriggerAndEnablePeripheryOutputsAreStillRunning(
			IFeedbackContext feedbackContext)
		{
			if (feedbackContext == null)
				throw new ArgumentNullException("feedbackContext");

			var feedbackParameterBase = new ModifyWithTriggerAndEnablePeripheryOutputsAreStillRunning();
			return ShowMessage(feedbackContext, feedbackParameterBase);
		}

		public static bool ShowMessageEnablePeripheryOutputsIsStillRunning(
			IFeedbackContext feedbackContext)
		{
			if (feedbackContext == null)
				throw new ArgumentNullException("feedbackContext");

			var feedbackParameterBase = new EnablePeripheryOutputIsStillRunning();
			return ShowMessage(feedbackContext, feedbackParameterBase);
		}
		#endregion

		#region private static methods

		/// <summary>
		/// Both the title key and the message key come from the parameter object. The title is
		/// resolved from the named language assembly and resource base, and the context's previous
		/// title is put back once Log returns.
		/// </summary>
		private static bool ShowMessage(IFeedbackContext feedbackContext, IFeedbackParameters feedbackParameters)
		{
			if (feedbackContext == null)
				throw new ArgumentNullException("feedbackContext");

			// change title
			MultiLanguageString oldTitle = feedbackContext.TitleMultiLanguageString;
			feedbackContext.TitleMultiLanguageString = new MultiLanguageString(
				feedbackParameters.Title,
				"Siemens.Welrator.Lang.VatService.dll",
				"Siemens.Welrator.PlcLanguages.VatService.Resource.FeedbackVatService");

			// show messagebox
			IMessageCell messageCell = feedbackContext.Log(
				FeedbackServiceId,
				feedbackParameters.Message,
				DisplayStrategy.EmitMessageBox,
				feedbackParameters.MessageCellParameters);
			// reset title
			feedbackContext.TitleMultiLanguageString = oldTitle;
			// Yes and No both count as answered and return true, and any other result returns
			// false. Callers therefore cannot tell Yes from No through this value.
			if (messageCell.ConfirmationResult == ConfirmationResult.Yes ||
				messageCell.ConfirmationResult == ConfirmationResult.No)
			{
				return true;
			}

			return false;
		}

		#endregion

		#region private class

		/// <summary>
		/// Each nested class fixes only a message key, a title key and the cell parameters. This
		/// class and the next two share the Modify title and differ only in message key and
		/// parameters.
		/// </summary>
		private class ModifyWithTriggerWithFailsafeOperandsIsStillRunning : FeedbackParameterBase
		{
			private const string s_Message = "VAT_MODIFY_WITH_TRIGGER_WITH_FAILSAFE_OPERANDS_STILL_RUNNING";
			private const string s_Title = "Msg.Title.Modify";

			#region ctor

			/// <summary>
			/// The cell parameters are null, then the table names, then the line breaks.
			/// ForceTableFeedback uses a different order: line breaks, then the device name.
			/// </summary>
			public ModifyWithTriggerWithFailsafeOperandsIsStillRunning(string tableNames)
				: base(new MessageCellParameters(null, tableNames, LineBreaks))
			{
			}

			#endregion

			#region properties

			public override string Message
			{
				get { return s_Message; }
			}

			public override string Title
			{
				get { return s_Title; }
			}

			#endregion
		}

		private class ModifyWithTriggerIsStillRunning : FeedbackParameterBase
		{
			private const string s_Message = "VAT_MODIFY_WITH_TRIGGER_STILL_RUNNING";
			private const string s_Title = "Msg.Title.Modify";

			#region ctor

			public ModifyWithTriggerIsStillRunning(string tableNames)
				: base(new MessageCellParameters(null, tableNames, LineBreaks))
			{
			}

			#endregion

			#region properties

			public override string Message
			{
				get { return s_Message; }
			}

			public override string Title
			{
				get { return s_Title; }
			}

			#endregion
		}

		private class ModifyWithTriggerAndEnablePeripheryOutputsAreStillRunning : FeedbackParameterBase
		{
			private const string s_Message = "VAT_MODIFY_WITH_TRIGGER_AND_ENABLE_PQ_STILL_RUNNING";
			private const string s_Title = "Msg.Title.Modify";

			#region ctor

			/// <summary>
			/// Without table names, the parameters hold only null and the line breaks.
			/// </summary>
			public ModifyWithTriggerAndEnablePeripheryOutputsAreStillRunning()
				:  base(new MessageCellParameters(null, LineBreaks))
			{
			}

			#endregion

			#region properties

			public override string Message
			{
				get { return s_Message; }
			}

			public override string Title
			{
				get { return s_Title; }
			}

			#endregion
		}

		private class EnablePeripheryOutputIsStillRunning : FeedbackParameterBase
		{
			private const string s_Message = "VAT_ENABLE_PQ_STILL_RUNNING";
			/// <summary>
			/// Only this class uses the enable-peripheral-outputs title. The other three share the
			/// Modify title.
			/// </summary>
			private const string s_Title = "Msg.Title.EnablePeripheralOutputs";

			#region ctor

			public EnablePeripheryOutputIsStillRunning()
				:base(new MessageCellParameters(null, LineBreaks))
			{
			}

			#endregion

			#region properties

			public override string Message
			{
				get { return s_Message; }
			}

			public override string Title
			{
				get { return s_Title; }
			}

			#endregion
		}

		/// <summary>
		/// Supplies ShowMessage with everything it reads. Subclasses override the two keys, while
		/// the cell parameters are set once in the constructor and kept read-only.
		/// </summary>
		private abstract class FeedbackParameterBase : IFeedbackParameters
		{
			#region public properties

			public abstract string Message { get; }

			public abstract string Title { get; }

			public MessageCellParameters MessageCellParameters
			{
				get { return m_MessageCellParameters; }
			}

			#endregion

			#region ctor

			protected FeedbackParameterBase(MessageCellParameters messageCellParameters)
			{
				m_MessageCellParameters = messageCellParameters;
			}

			#endregion

			#region private fields

			private readonly MessageCellParameters m_MessageCellParameters;

			#endregion
		}

		#endregion
	}
}
