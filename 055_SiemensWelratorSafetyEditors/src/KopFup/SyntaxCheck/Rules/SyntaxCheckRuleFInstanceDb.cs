/*
 * Reports an access to a static-section member of a fail-safe instance data block, but only when
 * the function block behind that instance DB is classified as S7FC, S7FC_Master or S7F_FEXT.
 * OnValidate overrides the base rule and uses the GlobalAccessWrapper and DbBlock it exposes. It
 * passes a chain of guards: the access is fail-safe, the know-how service reports one of four
 * F_IDB kinds, DbBlock is an IFInstanceDataBlock, the failsafe object can be created, and its
 * function block resolves. Any guard that fails returns an empty result, so a block that cannot be
 * resolved is silently accepted.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    [ConsistencyRule(ConsistencyRuleId.FInstanceDb, CheckLevel.Extended)]
    internal class SyntaxCheckRuleFInstanceDb : SyntaxCheckRuleGlobalDbBase
    {
        public IFailsafeObjectFactory FailsafeObjectFactory { get; }

        public IFailsafeKnowHow FailsafeKnowHow { get; }

        public SyntaxCheckRuleFInstanceDb(IFeedbackContext feedbackContext, IIdentWrapper identWrapper,
            IFailsafeObjectFactory failsafeObjectFactory, IFailsafeKnowHowFactory failsafeKnowHowFactory
        ) : base(feedbackContext, identWrapper)
        {
            FailsafeObjectFactory = failsafeObjectFactory;
            FailsafeKnowHow = failsafeKnowHowFactory.FailsafeKnowHow;
        }

        protected override SyntaxCheckRuleResult OnValidate()
        {
            var result = new SyntaxCheckRuleResult();
            // Non-fail-safe global accesses are not this rule's concern; only accesses to
            // fail-safe data blocks are examined.
            if (!GlobalAccessWrapper.IsFailSafe)
            {
                return result;
            }

            var codeBlockType = FailsafeKnowHow.GetS7FBlkType(DbBlock);
            // The data block must be one of these four instance kinds; every other classification
            // is outside this rule.
            if (codeBlockType != FailsafeBlockType.F_IDB_MASTER
                && codeBlockType != FailsafeBlockType.F_IDB
                && codeBlockType != FailsafeBlockType.F_IDB_FEXT
                && codeBlockType != FailsafeBlockType.F_IDB_LIB)
            {
                return result;
            }

            // The type test comes before the object factory is asked for an IFInstanceDataBlock,
            // which avoids creation attempts for other data block kinds.
            if (!(DbBlock is IFInstanceDataBlock))
            {
                return result;
            }

            IFInstanceDataBlock instanceDataBlock;
            IFFunctionBlock functionBlock;
            // The short-circuit means TryGetFunctionBlock is called only on a successfully created
            // instance; either failure ends the check with no message.
            if (!FailsafeObjectFactory.TryCreate(DbBlock.ExtractEncapsulatedCoreObject(), out instanceDataBlock)
                || !instanceDataBlock.TryGetFunctionBlock(out functionBlock))
            {
                return result;
            }

            // The classification of the owning function block, not of the data block, decides
            // whether static access is forbidden.
            if (!ShouldBlockTypeBeChecked(FailsafeKnowHow.GetS7FBlkType(functionBlock)))
            {
                return result;
            }

            if (IsOperandInStaticInterfaceSection())
            {
                result.MessageCell = GenerateMessage("S7FCO_ERR_NO_STATIC_IDB_PARAM_ACCESS_ALLOWED", GlobalAccessWrapper.VariableName);
            }

            return result;
        }

        /// <summary>
        /// Every type outside these three cases returns false, so static access to their instance
        /// DBs is allowed.
        /// </summary>
        private static bool ShouldBlockTypeBeChecked(FailsafeBlockType codeBlockType)
        {
            switch (codeBlockType)
            {
                case FailsafeBlockType.S7FC:
                case FailsafeBlockType.S7FC_Master:
                case FailsafeBlockType.S7F_FEXT:
                    return true;
                default:
                    return false;
            }
        }

        private bool IsOperandInStaticInterfaceSection()
        {
            // HasDataMember is tested first, so DataMember is never read for an access without a
            // member.
            return GlobalAccessWrapper.HasDataMember && GlobalAccessWrapper.DataMember.Section == Lang.BlockInterface.DOLExternal.Section.STAT;
        }
    }
}
