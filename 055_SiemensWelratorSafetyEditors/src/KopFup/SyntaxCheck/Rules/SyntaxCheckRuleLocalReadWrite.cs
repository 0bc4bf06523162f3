/*
 * Reports parameter direction violations inside a function (BlockClass.Function): an input
 * parameter wired to a pin section that writes, or an output or in-out parameter wired to a pin
 * section that reads. The section of the pin carrying the operand is captured in the constructor.
 * Validate compares it with the section the accessed parameter is declared in. Only local-scope
 * idents that are IInterfaceAccessWrapper instances and refer to a Parameter data member are
 * checked, and everything else yields an empty result.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using TypeDataKind = Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    class SyntaxCheckRuleLocalReadWrite : SyntaxCheckRuleBase
    {
        private IIdentWrapper IdentWrapper { get; }
        /// <summary>
        /// Section of the instruction pin the operand is attached to, read once from checkOperand
        /// at construction.
        /// </summary>
        private Section AccessedOperandSection { get; }
        private BlockClass BlockClass { get; }

        public SyntaxCheckRuleLocalReadWrite(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand, BlockClass blockClass)
            :base(feedbackContext)
        {
            IdentWrapper = identWrapper;
            AccessedOperandSection = checkOperand.Operand.Pin.Section;
            BlockClass = blockClass;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();

            IInterfaceAccessWrapper dataMemberIdentWrapper;
            // The as-cast inside the condition runs only after the scope test passes. The && chain
            // guarantees dataMemberIdentWrapper is non-null before it is used below.
            if (IdentWrapper.Scope == OperandScope.AccessToLocalData
                && (dataMemberIdentWrapper = IdentWrapper as IInterfaceAccessWrapper) != null
                && BlockClass == BlockClass.Function)
            {

                if(!IsDataMemberRelevantForRule(dataMemberIdentWrapper))
                    return result;

                // The else-if gives at most one message. An Input parameter on a Parameter pin
                // matches this first test and never reaches the read test.
                if (IsInputParameterBoundToWriteAccess(dataMemberIdentWrapper))
                {
                    result.MessageCell = GenerateMessage("S7FCO_ERR_FC_INPARAM_WRITEACCESS_NOT_ALLOWED",
                        dataMemberIdentWrapper.VariableName);
                }
                else if (IsOutputParameterBoundToReadAccess(dataMemberIdentWrapper))
                {
                    result.MessageCell = GenerateMessage("S7FCO_ERR_FC_OUTPARAM_READACCESS_NOT_ALLOWED",
                        dataMemberIdentWrapper.VariableName);
                }
            }
            return result;
        }

        private bool IsDataMemberRelevantForRule(IInterfaceAccessWrapper interfaceAccessWrapper)
        {
            // HasDataMember is tested first so DataMember is read only when present. A member
            // whose InsideExternal kind is not Parameter is skipped.
            return interfaceAccessWrapper.HasDataMember &&
                interfaceAccessWrapper.DataMember.InsideExternal == TypeDataKind.Parameter;
        }

        private bool IsInputParameterBoundToWriteAccess(IInterfaceAccessWrapper interfaceAccessWrapper)
        {
            // Parameter pins count as write targets here. For example, an Input parameter on an
            // Output pin returns true, while on an Input pin it returns false.
            return interfaceAccessWrapper.Section == Section.Input &&
                   (AccessedOperandSection == Section.InOut || AccessedOperandSection == Section.Output || AccessedOperandSection == Section.Parameter);
        }

        private bool IsOutputParameterBoundToReadAccess(IInterfaceAccessWrapper interfaceAccessWrapper)
        {
            // InOut parameters are treated like Output ones. An InOut parameter on an Input or
            // Parameter pin is reported as a read, and on an InOut pin it passes both tests.
            return (interfaceAccessWrapper.Section == Section.InOut || interfaceAccessWrapper.Section == Section.Output)
                   && (AccessedOperandSection == Section.Input || AccessedOperandSection == Section.Parameter);
        }
    }
}
