/*
 * Reports an error when code reads or writes a single array element of a member that belongs to a
 * failsafe block. Validate needs the wrapper to also be an IInterfaceAccessInfo. It then requires
 * the access to have a data member in the ARRAY_ELEMENT context whose block is an IFBlock. The
 * message key is chosen from the section of the operand's pin: the Input section gives the read
 * key and any other section gives the write key. The variable name is added to the message.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    /// <summary>
    /// Check if user access one of the array elements.
    /// </summary>
    [ConsistencyRule(classRuleId: 87, sequenceNumber: 0)]
    internal class SyntaxCheckRuleArrayElements : SyntaxCheckRuleBase
    {
        private IIdentWrapper IdentWrapper { get; }

        private IInterfaceAccessInfo InterfaceAccessInfo { get; }

        private ICheckOperand CheckOperand { get; }

        public SyntaxCheckRuleArrayElements(IFeedbackContext feedbackContext, IIdentWrapper identWrapper,
            ICheckOperand checkOperand) : base(feedbackContext)
        {
            IdentWrapper = identWrapper;
            CheckOperand = checkOperand;
            // Null when the wrapper does not implement IInterfaceAccessInfo. Validate then returns
            // an empty result.
            InterfaceAccessInfo = IdentWrapper as IInterfaceAccessInfo;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();
            if (InterfaceAccessInfo == null)
            {
                return result;
            }

            // Both must hold. An array element of a member of a standard block, or a whole-array
            // access, passes without a message.
            if (IsArrayElementAccess(InterfaceAccessInfo) && IsMemberOfFailsafeBlock(InterfaceAccessInfo.DataMember))
            {
                string identName = GetArrayElementAccessMessage(CheckOperand.Operand.Pin);
                result.MessageCell = GenerateMessage(identName, IdentWrapper.VariableName);
            }

            return result;
        }

        private bool IsArrayElementAccess(IInterfaceAccessInfo interfaceAccessInfo)
        {
            // HasDataMember is checked first so DataMember is only read when present.
            return interfaceAccessInfo.HasDataMember && interfaceAccessInfo.DataMember.AreYouA(DataMemberContext.ARRAY_ELEMENT);
        }

        private bool IsMemberOfFailsafeBlock(IFDataMember member)
        {
            // A member with no block is treated as not failsafe.
            return member.HasBlock && member.Block is IFBlock;
        }

        private string GetArrayElementAccessMessage(IFLGPin flgPin)
        {
            // Only the Input section maps to the read key. Output and every other section fall
            // through to the write key.
            if (flgPin.Section == Section.Input)
            {
                return "S7FCO_ERR_ARRAY_ELEMENT_READ_ACCESS";
            }
            else return "S7FCO_ERR_ARRAY_ELEMENT_WRITE_ACCESS";
        }
    }
}
