/*
 * Generates the move instructions that copy actual parameter values into a called block's formal
 * inputs before the call. Each wired parameter is mapped to its formal data member, ordered, and
 * then routed by kind: structures are walked recursively down to their leaves, generic system
 * arrays get one move per elementary member, and every other member gets a single move. Each move
 * is a macro instruction built by the instruction factory from a plain or coded move. It is
 * appended to the shared instruction section in the order the parameters were processed. Its input
 * value is hooked to the base class's change handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Extensions;

using BlockInterface_DOLExternalSection = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using TypeSystem_TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.Utility;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class InputCallParameterProfile : CallParameterProfileBase
    {

        internal InputCallParameterProfile(IInstructionSection instructionSection, CallInstructionStructure callInstructionStructure,
      IInstructionBlock block, ICallParameter callParameter, IMoveMacroLoader moveMacroLoader, IInstructionFactory instructionFactory, IInterfaceValueFactory interfaceValueFactory) :
          base(instructionSection, callInstructionStructure,
      block, callParameter, moveMacroLoader, instructionFactory, interfaceValueFactory)
        {
        }


        #region CallParameterProfileBase
        /// <summary>
        /// Parameters without a mapped data member are dropped. The rest are sorted by their
        /// original section, and within one section those without a structured value come first,
        /// because false orders before true. The list is materialized before the loop, so every
        /// move is generated in that final order.
        /// </summary>
        public override void InsertBeforeCall(IEnumerable<IInterfaceParameter> outsideParameters)
        {
            outsideParameters
                .Select(z => MapInterfaceParameter(z))
                .Where(z => z.DataMember != null)
                .OrderBy(z => GetOriginalSectionOrder(z))
                .ThenBy(z => z.InterfaceParameter.HasStructuredValue)
                .ToList()
                .ForEach(z => { InsertBeforeCall(z.InterfaceParameter, z.DataMember); });
        }

        /// <summary>
        /// Inputs need no code after the call; the copy back from formal to actual is generated by
        /// the output profile.
        /// </summary>
        public override void InsertAfterCall(IEnumerable<IInterfaceParameter> outsideParameters)
        {
        }

        #endregion

        /// <summary>
        /// The branches are exclusive and checked in this order, so a structured member never
        /// reaches the generic-array or single-move path.
        /// </summary>
        private void InsertBeforeCall(IInterfaceParameter outsideWiredParameter, ICompileInterfaceMember fDataMemberForm)
        {
            if (IsStructured(fDataMemberForm))
            {
                InsertStructInput(outsideWiredParameter, fDataMemberForm, outsideWiredParameter.Value);
            }
            else if (IsGenericSystemArray(fDataMemberForm))
            {
                // Generic arrays are handled here only for actual parameters outside the Output
                // section; the output profile takes the Output case after the call, so each array
                // is corrected once.
                if (outsideWiredParameter.InterfaceType == InterfaceType.Actual && outsideWiredParameter.Section != InterfaceSection.Output)
                {
                    InsertSignatureCorrectionForGenericArray(outsideWiredParameter, fDataMemberForm);
                }
            }
            else
            {
                InsertSingleInput(outsideWiredParameter, fDataMemberForm, outsideWiredParameter.Value);
            }
        }

        /// <summary>
        /// Pairs the i-th formal child with the i-th first-level member of the actual value,
        /// recursing into nested structures until each leaf becomes one single-input move.
        /// </summary>
        private void InsertStructInput(IInterfaceParameter rootInterfaceParameter, ICompileInterfaceMember parentMemberFormal, IInterfaceValue elementValue)
        {
            IList<ICompileInterfaceMember> parentMemberFormalChildren = parentMemberFormal.Children.ToList();

            // The list stays null when there are no children or no actual value. With no children
            // the loop is skipped; with a null value every child receives a null element value.
            IList<IInterfaceValue> allContainedMembersFirstLevel = parentMemberFormalChildren.Count != 0 && elementValue != null
                      ? elementValue.AllContainedMembersFirstLevel.ToList()
                      : null;

            for (int i = 0; i < parentMemberFormalChildren.Count; i++)
            {
                ICompileInterfaceMember childMemberFormal = parentMemberFormalChildren.ElementAt(i);
                IInterfaceValue childElementValue = elementValue == null
                                           ? (IInterfaceValue)null
                                           : allContainedMembersFirstLevel.ElementAt(i);

                if (IsStructured(childMemberFormal))
                {
                    InsertStructInput(rootInterfaceParameter, childMemberFormal, childElementValue);
                }
                else
                {
                    InsertSingleInput(rootInterfaceParameter, childMemberFormal, childElementValue);
                }
            }
        }

        private void InsertSignatureCorrectionForGenericArray(IInterfaceParameter outsideWiredParameter, ICompileInterfaceMember formalParameter)
        {
            // An actual that is already an array needs no per-element correction.
            if (outsideWiredParameter.Value.CompileIntefaceMember.AreYouA(DataMemberContext.Array))
            {
                return;
            }

            foreach (IInterfaceValue atomicValue in outsideWiredParameter.Value.AllContainedElementaryMembers)
            {
                if (atomicValue.CompileIntefaceMember.AreYouA(DataMemberContext.BoolVariable))
                {
                    throw new NotImplementedException();
                }

                // Constant-restricted parameters get no moves, although their elements are still
                // enumerated by the loop.
                if (outsideWiredParameter.WiringRestrictions != WiringRestrictionsEnum.Constant)
                {
                    InsertSingleInput(outsideWiredParameter, formalParameter, atomicValue);
                }
            }
        }

        /// <summary>
        /// A move is produced only for members whose section is Input or InOut, that are not an
        /// unset system global, and that are not user arrays; anything else is silently skipped.
        /// The macro's Input side receives the actual value and its Output side is filled from the
        /// formal member.
        /// </summary>
        private void InsertSingleInput(IInterfaceParameter rootInterfaceParameter, ICompileInterfaceMember dataMemberForm, IInterfaceValue elementValue)
        {
            if (IsAnyInput(dataMemberForm) && !IsUnsetSystemGlobal(dataMemberForm, rootInterfaceParameter) && !IsUserArray(dataMemberForm))
            {
                IMacroInstruction macroInstruction = GetMacroInstructionInternalForInput(rootInterfaceParameter, dataMemberForm);
                SetMacroInputParameterValue(rootInterfaceParameter, elementValue, macroInstruction, dataMemberForm);
                SetMacroParameterValue(dataMemberForm, elementValue, InterfaceSection.Output, macroInstruction);
                // Appending here fixes the execution order: moves run in the order this method is
                // reached.
                InstructionSection.Add(macroInstruction);
            }
        }

        /// <summary>
        /// New instance DBs, new instructions and type-parameter values use a plain move, while
        /// ordinary actual parameters use a coded move typed by the formal member's operand type.
        /// </summary>
        private IMacroInstruction GetMacroInstructionInternalForInput(IInterfaceParameter interfaceParameter, ICompileInterfaceMember dataMemberForm)
        {
            IMacroInstruction macroInstruction;

            if (interfaceParameter.InterfaceType == InterfaceType.NewApplicationInstanceDB ||
                interfaceParameter.InterfaceType == InterfaceType.NewInstruction ||
               (interfaceParameter.HasValue &&
                interfaceParameter.Value.ValueType == InterfaceValueType.TypeParameter))
            {
                macroInstruction = InstructionFactory.CreateMacroInstruction(
                                    InstructionSection,
                                    MoveMacroLoader.LoadPlainMove(),
                                    GateType.Or,
                                    InstructionType.Actual,
                                    false);
            }
            else if (interfaceParameter.InterfaceType == InterfaceType.Actual)
            {
                macroInstruction = GetCodedMacroInstructionForInputs(interfaceParameter, dataMemberForm);
            }
            else
            {
                // Any other interface type has no matching move, so generation stops with an
                // exception naming the parameter.
                throw new InvalidOperationException("No macro found for: " + interfaceParameter.Name);
            }

            return macroInstruction;
        }

        private void SetMacroInputParameterValue(IInterfaceParameter rootOutsideWiredParameter, IInterfaceValue elementValueActual,
                                IMacroInstruction macroInstruction, ICompileInterfaceMember dataMemberFormal)
        {
            var interfaceParameter = GetMacroParameter(macroInstruction, InterfaceSection.Input);

            // Subscribing after the value is assigned means this first assignment is not reported
            // to the handler.
            interfaceParameter.Value = GetInputValue(rootOutsideWiredParameter, elementValueActual, dataMemberFormal, macroInstruction.CodedTree);
            interfaceParameter.ValueChanged += InsideValueChanged;
        }

        private IInterfaceValue GetInputValue(IInterfaceParameter interfaceParameter, IInterfaceValue elementValueActual,
                                        ICompileInterfaceMember dataMemberFormal, ICodedTree codedTree)
        {
            IInterfaceValue inputValue;

            // When an InOut formal's outside value is not already wired to itself, the move's
            // source becomes an instance value wired to the callee's own member rather than the
            // outside actual.
            if (IsInOutOutput(dataMemberFormal) && interfaceParameter.Value.ValueType != InterfaceValueType.WiredToSelf)
            {
                inputValue = InterfaceValueFactory.CreateInterfaceInstanceValueForWiredToItself(CallParameter.Value.Callable, dataMemberFormal, codedTree);
            }
            else
            {
                inputValue = elementValueActual;
            }

            return inputValue;
        }

        private bool IsInOutOutput(ICompileInterfaceMember dataMemberFormal)
        {
            return Block.InterfaceGuideline.GetVirtualSectionOf(dataMemberFormal) == VirtualSection.InOut;
        }

        /// <summary>
        /// Uses the current section, not the original one, so InOut counts as input here just as it
        /// counts as output in the output profile.
        /// </summary>
        private bool IsAnyInput(ICompileInterfaceMember dataMemberForm)
        {
            BlockInterface_DOLExternalSection section = Block.InterfaceGuideline.GetSectionOf(dataMemberForm);

            return section == BlockInterface_DOLExternalSection.Input || section == BlockInterface_DOLExternalSection.InOut;
        }

        private IMacroInstruction GetCodedMacroInstructionForInputs(IInterfaceParameter interfaceParameter, ICompileInterfaceMember dataMember)
        {
            IFCompilerIntrinsicInstruction codedMove;

            // The choice between the two coded moves depends only on the wiring restriction; the
            // operand type selects the concrete move in either case.
            if (NeedsCodedMoveWithNegBI(interfaceParameter))
            {
                codedMove = MoveMacroLoader.LoadCodedMoveWithNegBI(dataMember.TypeData.OperandType);
            }
            else
            {
                codedMove = MoveMacroLoader.LoadCodedMove(dataMember.TypeData.OperandType);
            }

            return InstructionFactory.CreateMacroInstruction(
                                       InstructionSection,
                                       codedMove,
                                       GateType.Or,
                                       InstructionType.Actual,
                                       false);
        }

        private bool NeedsCodedMoveWithNegBI(IInterfaceParameter interfaceParameter)
        {
            // A parameter holds one restriction (the enum is no flag set: a bit test of WithNegativeBI
            // would also take MustBeWiredWithInputOfUserGate), so it is compared.
            return interfaceParameter.WiringRestrictions == WiringRestrictionsEnum.WithNegativeBI;
        }
    }
}
