/*
 * Reports an error when a failsafe block reads the CPU's clock memory byte. Validate filters in
 * stages. The operand must be a simple access to range M on an Input pin. The CPU attribute
 * ClockMemory must be nonzero. The CPU attribute MemoryByte must be read successfully. Finally,
 * the address range of that byte must overlap the address range of the operand. The message names
 * the code block, the component location from Identification and the variable. Both attributes are
 * read through the hardware configuration info for the target of the block's core object. The code
 * block and the address know-how are resolved again on every read.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    /// <summary>
    /// checking for read access to clock memory byte.
    /// </summary>
    internal class SyntaxCheckRuleClockMemoryByte : SyntaxCheckRuleBase
    {
        private IFCpu FCpu { get; }

        private IIdentification Identification { get; }

        private ICheckOperand CheckOperand { get; }

        private ICoreObject CoreBlockObject { get; }

        private IHwcnInfo HwcnInfo { get; }

        private IFailsafeKnowHowFactory FailsafeKnowHowFactory { get; }

        private IIdentWrapper IdentWrapper { get; }
        
        /// <summary>
        /// Resolved through the utilities singleton on each read and cast with as, so it is null
        /// when the block is not an ICodeBlock. It is read only when building the message.
        /// </summary>
        private ICodeBlock CodeBlock =>
            IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(CoreBlockObject) as ICodeBlock;

        /// <summary>
        /// Fetched from the factory on every read, so AreAddressesOverlapping asks the factory
        /// twice.
        /// </summary>
        private IAddressModuleKnowHow AddressModuleKnowHow =>
            FailsafeKnowHowFactory.GetAddressModuleKnowHow(FCpu.ExtractEncapsulatedCoreObject());

        public SyntaxCheckRuleClockMemoryByte(IFeedbackContext feedbackContext, IIdentWrapper identWrapper,
            ICheckOperand checkOperand, IIdentification identification, ICoreObject coreBlockObject,
            IFCpu fCpu, IHwcnInfo hwcnInfo, IFailsafeKnowHowFactory failsafeKnowHowFactory) : base(feedbackContext)
        {
            CheckOperand = checkOperand;
            Identification = identification;
            CoreBlockObject = coreBlockObject;
            FCpu = fCpu;
            HwcnInfo = hwcnInfo;
            FailsafeKnowHowFactory = failsafeKnowHowFactory;
            IdentWrapper = identWrapper;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();
            if (!TryGetSimpleAccessWrapper(IdentWrapper, out var simpleAccessWrapper) ||
                !IdentHasRelevantOperandRange(simpleAccessWrapper, OperandRange.M) ||
                CheckOperand.Operand.Pin.Section != Section.Input)
            {
                return result;
            }

            // Clock memory that is not in use ends the check before the memory byte address is
            // even read.
            if (!IsHwcnInfoClockMemoryAccessible())
            {
                return result;
            }

            uint memoryByteAdress;
            if (!TryGetMemoryByte(out memoryByteAdress))
            {
                return result;
            }

            if (AreAddressesOverlapping(memoryByteAdress))
            {
                const string error = @"S7FCO_ERR_FBLK_READS_TAKTMERKER";
                result.MessageCell = GenerateMessage(error, CodeBlock.Name, Identification.ComponentLocation, IdentWrapper.VariableName);
            }

            return result;
        }

        private bool IsHwcnInfoClockMemoryAccessible()
        {
            var successCode = default(SuccessCode);
            // The success code is not consulted here. Any result of 0 means clock memory is
            // treated as not in use.
            uint clockMemoryInfo = HwcnInfo.GetCpuUInt32Attribute("ClockMemory", CoreBlockObject.GetTarget(), ref successCode, 0u);
            return clockMemoryInfo != 0;
        }

        private bool TryGetMemoryByte(out uint address)
        {
            var successCode = default(SuccessCode);
            address = HwcnInfo.GetCpuUInt32Attribute("MemoryByte", CoreBlockObject.GetTarget(), ref successCode, 0u);
            // Unlike the ClockMemory read, success comes from the success code, not the value, so
            // a memory byte address of 0 is still checked.
            return successCode == SuccessCode.Success;
        }

        private bool AreAddressesOverlapping(uint address)
        {
            // The operand's own address range, taken from the same know-how used for the byte's
            // range.
            IFailsafeAddressRange identifierAddressRange = AddressModuleKnowHow.GetAddressRange(IdentWrapper);
            // The byte address is turned into a range by the same know-how, and any overlap
            // counts. So an access that covers the byte only in part is also reported.
            return AddressModuleKnowHow.GetAddressRange(address).Overlapping(identifierAddressRange);
        }
    }
}
