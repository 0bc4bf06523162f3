/*
 * Assigns a value to the DOffset D-signature parameter of macro instructions while tracking which
 * blocks have already been called in the current block. Accept(block) hands out one shared state
 * and resets it. Call macros (Pcall or PcallNop carrying a call parameter) add their callable and
 * its deep call references to that state. Any other macro whose DOffset is still unset gets the
 * neutral 0 or PosDDg of its operand type, depending on its first variable input. Generic
 * instructions are passed through without change, so the result depends only on the order in which
 * macros are visited.
 */
using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.DSignature;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.DOffset
{
    internal class DOffsetProtector : ITreeProtectorGeneralVisitorClient<IDOffsetState>
    {
        private readonly IDOffsetState m_DOffsetState;
        private readonly ICodedProtectionValueFactory m_ValueFactory;

        public DOffsetProtector(IDOffsetState dOffsetState, ICodedProtectionValueFactory codedProtectionValueFactory)
        {
            m_DOffsetState = dOffsetState;
            m_ValueFactory = codedProtectionValueFactory;
        }

        #region ITreeProtectorGeneralVisitorClient<IDOffsetState> Members

        public void Accept(IDOffsetState data, IMacroInstruction macro)
        {
            //Special handling for calls
            if (data == null) throw new ArgumentNullException("data");
            if (macro == null) throw new ArgumentNullException("macro");

            // A Pcall or PcallNop macro with no call parameter is not treated as a call and takes
            // the normal macro path.
            if (IsCallMacroWithCallParameter(macro, out ICallParameter callParameter))
            {
                AcceptCallInstruction(data, callParameter);
            }
            else
            {
                AcceptNormalMacroInstruction(data, macro);
            }
        }

        public bool Accept(IDOffsetState data, IGenericInstruction generic)
        {
            // No handling for generic instructions DOffset handling is left recursive
            return true;
        }
        public void Finish(IDOffsetState data, IGenericInstruction generic)
        {
            // No handling for generic instructions DOffset handling is left recursive
        }

        public bool Accept(IInstructionBlock block, out IDOffsetState data)
        {
            // The same state instance is returned for every block and reset each time, so calls
            // recorded in one block do not carry over to the next.
            data = m_DOffsetState;
            data.Reset();
            return true;
        }

        #endregion

        private bool IsCallMacroWithCallParameter(IMacroInstruction macro, out ICallParameter callParameter)
        {
            callParameter = null;
            // PcallNop belongs to a different enum, so it is compared by integer value against the
            // macro's gate type.
            if (macro.GateType == GateType.Pcall || (int)macro.GateType == (int)EngineeringGateType.PcallNop)
            {
                // SingleOrDefault throws if a macro carries more than one call parameter; with
                // none, the result is false.
                callParameter = macro.InterfaceParameters.OfType<ICallParameter>().SingleOrDefault();
                return callParameter != null;
            }
            return false;
        }

        private void AcceptCallInstruction(IDOffsetState data, ICallParameter callParameter)
        {
            // A call parameter without a callable records nothing, so a later local instance of it
            // is treated as uncalled.
            if (callParameter.Value.HasCallable)
            {
                data.AddBlockAsCalled(callParameter.Value.Callable);
            }
        }

        private void AcceptNormalMacroInstruction(IDOffsetState data, IMacroInstruction macro)
        {
            IDSignatureParameter parameter = macro.AllParameters.SingleOrDefault(DSignatureParameterDefinitions.DOffset);
            // Macros with no DOffset parameter, or with one that already has a value, are left
            // alone, so an earlier value is never overwritten.
            if (parameter == null || parameter.HasValue) return;

            // The value of the first section-0 variable interface parameter decides which of the
            // three DOffset values the macro gets.
            IInterfaceValue interfaceParameter0Value = FirstInterfaceParameter(macro.InterfaceParameters, 0).Value;

            IDSignatureValue dSignatureValue;
            if (interfaceParameter0Value.ValueType == InterfaceValueType.Variable)
            {
                // Example: if a call macro earlier in the visit recorded the block behind this
                // variable, DOffset becomes 0; if not, it becomes PosDDg of the parameter's
                // operand type.
                dSignatureValue = GetDSignatureValueForLocalIdbInFob(data, (IEvtalinbleValue)interfaceParameter0Value,
                    parameter.DataType.OperandType);
            }
            else if (interfaceParameter0Value.ValueType == InterfaceValueType.DefaultValue && LocalyWiredToItselfNeedsDdg((macro)))
            {
                // A default-valued input gets PosDDg only when the macro sits in a cover code
                // block.
                dSignatureValue = GetDSignatureValueForWiredToItself(parameter.DataType.OperandType);
            }
            else
            {
                // Any other value type, or a default value outside a cover code block, gets the
                // neutral 0.
                dSignatureValue = GetDefault();
            }

            parameter.Value = dSignatureValue;
        }

        private bool LocalyWiredToItselfNeedsDdg(IMacroInstruction macro)
        {
            return macro.ParentInstructionBlock.IsCoverCodeBlock;
        }

        private IInterfaceParameter FirstInterfaceParameter(IInstructionParameterCollection<IInterfaceParameter> interfaceParameters, InterfaceSection interfaceSection)
        {
            return interfaceParameters.First(InterfaceParameterDefinitions.BySectionCodedType(interfaceSection, true, CodedType.Variable));
        }

        private IDSignatureValue GetDefault()
        {
            return m_ValueFactory.CreateDSignature(0); //Neutral element is 0.
        }

        private IDSignatureValue GetDSignatureValueForLocalIdbInFob(IDOffsetState data, IEvtalinbleValue inputValue, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType)
        {
            // The lookup uses the set built by AddBlockAsCalled, so a block counts as called only
            // if its call macro was visited before this macro.
            if (data.BlockHasBeenCalled(inputValue))
            {
                return m_ValueFactory.CreateDSignature(0); // Neutral element is 0.
            }
            return m_ValueFactory.CreateDSignature(ProtectionConstants.PosDDg(operandType));
        }

        private IDSignatureValue GetDSignatureValueForWiredToItself(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType)
        {
            return m_ValueFactory.CreateDSignature(ProtectionConstants.PosDDg(operandType));
        }
    }
}
