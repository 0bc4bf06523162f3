/*
 * Common base for syntax-check rules. It holds the feedback context and lets subclasses log
 * messages in two ways: with a raw error id under the fixed FeedbackFCompiler service, or from a
 * feedback description whose id is mapped through FeedbackMessageMap.Default. It also offers
 * helpers that pick out global simple accesses and test their operand range.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base
{
	internal abstract class SyntaxCheckRuleBase : ISyntaxCheckRule
	{
		private const string s_ServiceId = "FeedbackFCompiler";

		public abstract SyntaxCheckRuleResult Validate();
		internal IFeedbackContext FeedbackContext { get; }

		protected SyntaxCheckRuleBase(IFeedbackContext feedbackContext)
		{
			this.FeedbackContext = feedbackContext;
		}

		/// <summary>
		/// Messages are logged for immediate display. Subclasses assign the returned cell to
		/// SyntaxCheckRuleResult.MessageCell, which also marks the result as failed.
		/// </summary>
		internal IMessageCell? GenerateMessage(string errorId, params object[] param)
		{
			return FeedbackContext.Log(s_ServiceId, errorId, DisplayStrategy.Immediately,
				new MessageCellParameters(null, param));
		}

		protected IMessageCell? GenerateMessage(IFeedbackDescription feedbackDescription)
		{
			return FeedbackContext.Log(feedbackDescription.ServiceId,
				FeedbackMessageMap.Default.GetFeedbackMessageId(feedbackDescription.MessageId),
				DisplayStrategy.Immediately,
				new MessageCellParameters(null, feedbackDescription.MessageParameters));
		}

		protected bool TryGetSimpleAccessWrapper(IIdentWrapper identWrapper, out ISimpleAccessWrapper? simpleAccessWrapper)
		{
			simpleAccessWrapper = null;
			
			// Only global-scope idents qualify; a non-global wrapper that implements
			// ISimpleAccessWrapper still yields false and null.
			if (identWrapper is {Scope: OperandScope.Global} && identWrapper is ISimpleAccessWrapper wrapper)
			{
				simpleAccessWrapper = wrapper;
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// True if the wrapper's range equals any given range; with no ranges passed the result is
		/// false.
		/// </summary>
		protected bool IdentHasRelevantOperandRange(ISimpleAccessWrapper simpleAccessWrapper, params OperandRange[] operandRanges)
		{
			foreach (var operandRange in operandRanges)
			{
				if (simpleAccessWrapper.Range == operandRange)
				{
					return true;
				}

			}

			return false;
		}
	}
}
