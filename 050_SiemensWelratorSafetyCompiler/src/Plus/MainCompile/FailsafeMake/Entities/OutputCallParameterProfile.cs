/*
 * Generates the move instructions that copy a called block's formal outputs back into the outside
 * actual parameters after the call. Wired parameters with a real value are mapped to their formal
 * members and processed in a fixed order. Structured InOut parameters come first, then Output
 * parameters, then the remaining InOut parameters. Structures are walked recursively, generic
 * system arrays are split into elementary moves, and other members get a single move. Each move's
 * Input side is filled from the formal member and its Output side from the actual value, and the
 * move is appended to the shared instruction section.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.Utility;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

using BlockInterface_DOLExternalSection = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using TypeSystem_TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using WiringRestrictionsEnum = global::Siemens.Welrator.Safety.Interface.WiringRestrictionsEnum;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class OutputCallParameterProfile : CallParameterProfileBase
    {
        /// <summary>
        /// Sections treated as output-like when checked against a member's original section; Static
        /// and Return are included alongside InOut and Output.
        /// </summary>
        private static readonly HashSet<BlockInterface_DOLExternalSection> s_OutputSections = new HashSet<BlockInterface_DOLExternalSection>()
        {
            BlockInterface_DOLExternalSection.InOut, BlockInterface_DOLExternalSection.Output, BlockInterface_DOLExternalSection.Static, BlockInterface_DOLExternalSection.Return
        };

        internal OutputCallParameterProfile(IInstructionSection instructionSection, CallInstructionStructure callInstructionStructure,
                                                        IInstructionBlock block, ICallParameter callParameter, IMoveMacroLoader moveMacroLoader, IInstructionFactory instructionFactory, IInterfaceValueFactory interfaceValueFactory)
       : base(instructionSection, callInstructionStructure, block, callParameter, moveMacroLoader, instructionFactory, interfaceValueFactory)
        {
        }

        #region CallParameterProfileBase

        public override void InsertBeforeCall(IEnumerable<IInterfaceParameter> outsideParameters)
        {
        }

        /// <summary>
        /// Order of emission: structured InOut, then Output, then non-structured InOut, each group
        /// keeping the incoming order. InOut entries whose virtual section is TempOutInOut are
        /// never emitted.
        /// </summary>
        public override void InsertAfterCall(IEnumerable<IInterfaceParameter> outsideParameters)
        {
            var actionInsertAfterCall = new System.Action<InterfaceParameterInfo>(z => InsertAfterCall(z.InterfaceParameter, z.DataMember));

            // Parameters without a value, wired to themselves, or without a mapped data member are
            // removed before any grouping.
            IEnumerable<InterfaceParameterInfo> sortedOutsideParameters = outsideParameters
                  .Where(x => x.HasValue && !IsWiredToItself(x.Value))
                  .Select(z => MapInterfaceParameter(z))
                  .Where(x => x.DataMember != null)
                  .ToList();

            IEnumerable<InterfaceParameterInfo> outputParameters = sortedOutsideParameters
                    .Where(x => x.OriginalSection == BlockInterface_DOLExternalSection.InOut &&
                        x.VirtualSection != VirtualSection.TempOutInOut)
                    .ToList();

            outputParameters
                  .Where(t => t.InterfaceParameter.HasStructuredValue)
                  .ForEach(actionInsertAfterCall);

            sortedOutsideParameters
                  .Where(t => t.OriginalSection == BlockInterface_DOLExternalSection.Output)
                  .ForEach(actionInsertAfterCall);

            outputParameters
                  .Where(t => !t.InterfaceParameter.HasStructuredValue)
                  .ForEach(actionInsertAfterCall);
        }

        #endregion

        private void InsertAfterCall(IInterfaceParameter outsideWiredParameter, ICompileInterfaceMember fDataMemberForm)
        {
            // User arrays get no copy-back at all, whatever their structure.
            if (!IsUserArray(fDataMemberForm))
            {
                if (IsStructured(fDataMemberForm))
                {
                    InsertStructOutput(outsideWiredParameter, fDataMemberForm, outsideWiredParameter.Value);
                }
                else if (IsGenericSystemArray(fDataMemberForm))
                {
                    // Only actual parameters in the Output section are split here, which is the
                    // case the input profile leaves out.
                    if (outsideWiredParameter.InterfaceType == InterfaceType.Actual && outsideWiredParameter.Section == InterfaceSection.Output)
                    {
                        InsertSignatureCorrectionForGenericArray(outsideWiredParameter, fDataMemberForm);
                    }
                }
                else
                {
                    InsertOutputWhenNec(outsideWiredParameter, fDataMemberForm);
                }
            }
        }

        private void InsertStructOutput(IInterfaceParameter rootOutsideWiredParameter, ICompileInterfaceMember parentMemberFormal, IInterfaceValue value)
        {
            // Stops the whole branch when the value is null or wired to itself, or when the parent
            // was not originally output-like. A structure whose root fails this check therefore
            // produces no moves for any child.
            if (IsWiredToItself(value) || !IsOriginallyAnyOutput(parentMemberFormal))
            {
                return;
            }

            // Children are matched to the value's first-level members by position: child 0 pairs
            // with member 0, and so on.
            for (int i = 0; i < parentMemberFormal.Children.Count(); i++)
            {
                ICompileInterfaceMember childMemberFormal = parentMemberFormal.Children.ElementAt(i);
                IInterfaceValue childElementValue = value.AllContainedMembersFirstLevel.ElementAt(i);

                if (IsStructured(childMemberFormal))
                {
                    InsertStructOutput(rootOutsideWiredParameter, childMemberFormal, childElementValue);
                }
                else
                {
                    InsertSingleOutput(rootOutsideWiredParameter, childMemberFormal, childElementValue);
                }
            }
        }

        private void InsertSignatureCorrectionForGenericArray(IInterfaceParameter outsideWiredParameter, ICompileInterfaceMember formalParameter)
        {
            if (outsideWiredParameter.Value.CompileIntefaceMember.AreYouA(DataMemberContext.Array))
            {
                return;
            }

            foreach (IInterfaceValue atomicValue in outsideWiredParameter.Value.AllContainedElementaryMembers)
            {
                if (atomicValue.CompileIntefaceMember.AreYouA(DataMemberContext.BoolVariable))
                {
                    throw new System.NotImplementedException();
                }

                if (outsideWiredParameter.WiringRestrictions != WiringRestrictionsEnum.Constant)
                {
                    InsertSingleOutput(outsideWiredParameter, formalParameter, atomicValue);
                }
            }
        }

        /// <summary>
        /// A null value is treated the same as wired to self, so callers use this one check for
        /// both.
        /// </summary>
        private bool IsWiredToItself(IInterfaceValue value)
        {
            return value == null || value.ValueType == InterfaceValueType.WiredToSelf;
        }

        private void InsertOutputWhenNec(IInterfaceParameter outsideWiredParameter, ICompileInterfaceMember fDataMemberForm)
        {
            // Requires an originally output-like section and a real outside value that is not
            // wired to itself; otherwise nothing is emitted.
            if (IsOriginallyAnyOutput(fDataMemberForm) && outsideWiredParameter.HasValue && !IsWiredToItself(outsideWiredParameter.Value))
            {
                InsertSingleOutput(outsideWiredParameter, fDataMemberForm, outsideWiredParameter.Value);
            }
        }

        private bool IsOriginallyAnyOutput(ICompileInterfaceMember dataMemberForm)
        {
            BlockInterface_DOLExternalSection section = Block.InterfaceGuideline.GetOriginalSectionOf(dataMemberForm);

            return s_OutputSections.Contains(section);
        }

        /// <summary>
        /// Data flows the opposite way from the input profile: the formal member is the macro's
        /// source and the actual value is its destination.
        /// </summary>
        private void InsertSingleOutput(IInterfaceParameter rootOutsideWiredParameter, ICompileInterfaceMember dataMemberForm, IInterfaceValue elementValueAct)
        {
            IMacroInstruction s7MacroInstructionOut = GetMacroInstructionInternalForOutput(
                                                                    rootOutsideWiredParameter,
                                                                    dataMemberForm.TypeData.OperandType);

            SetMacroParameterValue(dataMemberForm, elementValueAct, InterfaceSection.Input, s7MacroInstructionOut);
            SetMacroOutputParameterValue(elementValueAct, s7MacroInstructionOut);

            InstructionSection.Add(s7MacroInstructionOut);
        }

        private IMacroInstruction GetMacroInstructionInternalForOutput(IInterfaceParameter interfaceParameter, TypeSystem_TypeClass datamemberOperandType)
        {
            // Actual parameters get a coded move chosen by operand type.
            if (interfaceParameter.InterfaceType == InterfaceType.Actual)
            {
                return InstructionFactory.CreateMacroInstruction(
                   InstructionSection,
                   MoveMacroLoader.LoadCodedMove(datamemberOperandType),
                   GateType.Or,
                   InstructionType.Actual,
                   false);
            }
            // Every non-actual interface type falls through to a plain move; unlike the input
            // side, no type raises an error.
            return InstructionFactory.CreateMacroInstruction(
                                InstructionSection,
                                MoveMacroLoader.LoadPlainMove(),
                                GateType.Or,
                                InstructionType.Actual,
                                false);
        }

        private void SetMacroOutputParameterValue(IInterfaceValue elementValueAct, IMacroInstruction macroInstruction)
        {
            var interfaceParameter = GetMacroParameter(macroInstruction, InterfaceSection.Output);

            interfaceParameter.Value = elementValueAct;
            // The handler is attached after the assignment, so it only observes later changes to
            // the destination value.
            interfaceParameter.ValueChanged += InsideValueChanged;
        }
    }
}
