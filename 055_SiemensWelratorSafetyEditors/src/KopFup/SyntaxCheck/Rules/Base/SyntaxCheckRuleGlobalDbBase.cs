/*
 * Template for rules about accesses to global data blocks. Validate returns a successful result
 * for non-global idents, for idents with neither state Q nor L, and for missing or invalid data
 * blocks. Only after these filters does it store the wrapper and block in GlobalAccessWrapper and
 * DbBlock and call OnValidate. Those properties are set on that path only, so subclasses may rely
 * on them only inside OnValidate.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base
{
	internal abstract class SyntaxCheckRuleGlobalDbBase : SyntaxCheckRuleBase
	{
		protected IIdentWrapper IdentWrapper { get; }
		protected IGlobalAccessWrapper GlobalAccessWrapper { get; private set; }
		protected IOfflineBlockBase DbBlock { get; private set; }

		protected SyntaxCheckRuleGlobalDbBase(IFeedbackContext feedbackContext, IIdentWrapper identWrapper) : base(feedbackContext)
		{
			IdentWrapper = identWrapper;
		}

		public override SyntaxCheckRuleResult Validate()
		{
			var ret = new SyntaxCheckRuleResult();

			if (IdentWrapper.Scope != OperandScope.Global || !(IdentWrapper is IGlobalAccessWrapper globalAccessWrapper))
			{
				return ret;
			}

			// Having either Q or L is enough to pass this filter.
			if (!globalAccessWrapper.IdentState.HasAny(IdentStates.Q | IdentStates.L))
			{
				return ret;
			}

			var dbBlock = globalAccessWrapper.DataBlockBase;
			if (dbBlock == null || !dbBlock.IsValid)
			{
				return ret;
			}

			this.GlobalAccessWrapper = globalAccessWrapper;
			this.DbBlock = dbBlock;

			ret = OnValidate();
			return ret;
		}

		protected abstract SyntaxCheckRuleResult OnValidate();
	}
}
