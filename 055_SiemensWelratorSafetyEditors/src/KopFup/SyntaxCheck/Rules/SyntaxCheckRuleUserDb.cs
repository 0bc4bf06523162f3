/*
 * Checks non-failsafe global accesses into data blocks that the know-how classifies as failsafe.
 * After the base filters, a P-state access to a DB that is not fully compiled yields the
 * not-compiled warning. An S-state access, or a P-state access to a compiled DB, yields the
 * invalid-parameter-addressing error. Failsafe accesses and DBs not classified as failsafe pass.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
	internal class SyntaxCheckRuleUserDb : SyntaxCheckRuleGlobalDbBase
	{
		private IFailsafeKnowHow FailsafeKnowHow { get; }

		public SyntaxCheckRuleUserDb(IFeedbackContext feedbackContext, IIdentWrapper identWrapper,
			IFailsafeKnowHowFactory failsafeKnowHowFactory) : base(feedbackContext, identWrapper)
		{
			this.FailsafeKnowHow = failsafeKnowHowFactory.FailsafeKnowHow;
		}

		protected override SyntaxCheckRuleResult OnValidate()
		{
			var ret = new SyntaxCheckRuleResult();

			if (this.GlobalAccessWrapper.IsFailSafe)
			{
				return ret;
			}
			
			if (this.FailsafeKnowHow.GetS7FBlkType(this.DbBlock) != FailsafeBlockType.Failsafe)
			{
				return ret;
			}

			// The order matters: the warning check returns first. For example, an access with both
			// S and P on an uncompiled DB gets only the warning, while the same access on a
			// compiled DB gets the error.
			if (HasAbsoluteAddressWithUncompiledDb(this.GlobalAccessWrapper, this.DbBlock))
			{
				ret.MessageCell = GenerateMessage("S7FCO_WARN_DATABLOCK_NOTCOMPILED",
					new object[] {this.GlobalAccessWrapper.VariableName, this.DbBlock.BlockName});
				return ret;
			}

			if (HasInvalidParameterAccess(this.GlobalAccessWrapper, this.DbBlock))
			{
				ret.MessageCell = GenerateMessage("S7FCO_ERR_INVALID_PARAM_ADDRESSING",
					new object[] {this.GlobalAccessWrapper.VariableName, this.DbBlock.BlockName});
				return ret;
			}

			return ret;
		}

		private bool HasAbsoluteAddressWithUncompiledDb(IGlobalAccessWrapper globalAccessWrapper,
			IOfflineBlockBase dbBlock)
		{
			return globalAccessWrapper.IdentState.HasFlag(IdentStates.P) && dbBlock.CompileState != ChangeState.Done;
		}

		private bool HasInvalidParameterAccess(IGlobalAccessWrapper globalAccessWrapper, IOfflineBlockBase dbBlock)
		{
			// P combined with a Done compile state is an error here; P without Done was already
			// handled as the warning above.
			return globalAccessWrapper.IdentState.HasFlag(IdentStates.S) || (globalAccessWrapper.IdentState.HasFlag(IdentStates.P) && dbBlock.CompileState == ChangeState.Done);
		}
	}
}
