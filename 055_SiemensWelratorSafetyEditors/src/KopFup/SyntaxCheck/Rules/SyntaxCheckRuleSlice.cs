/*
 * Rule for FC code that fails with S7FCO_ERR_SLICEACCESS_NOT_ALLOWED, naming the variable,
 * whenever the ident uses slice access. Any other ident passes.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
	[ConsistencyRule(EddContext.FCCodeEditor, SimaticEnvironments.Onboard)]
	internal class SyntaxCheckRuleSlice : SyntaxCheckRuleBase
	{
		private IIdentWrapper IdentWrapper { get; }

		public SyntaxCheckRuleSlice(IIdentWrapper identWrapper, IFeedbackContext feedbackContext) : base(feedbackContext)
		{
			IdentWrapper = identWrapper;
		}

		public override SyntaxCheckRuleResult Validate()
		{
			var ret = new SyntaxCheckRuleResult();

			// Nothing else about the ident is checked, so a slice access is reported regardless of
			// scope or failsafe state.
			if (IdentWrapper.HasSliceAccess)
			{
				ret.MessageCell = GenerateMessage("S7FCO_ERR_SLICEACCESS_NOT_ALLOWED", new object[]{IdentWrapper.VariableName});	
			}

			return ret;
		}
	}
}
