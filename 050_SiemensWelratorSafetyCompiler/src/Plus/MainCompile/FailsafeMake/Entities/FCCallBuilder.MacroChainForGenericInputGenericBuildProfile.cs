/*
 * Models a gate with N inputs as a chain of N−1 two-input macro instructions. The constructor
 * creates N virtual input parameters plus a final VKE output parameter. GetSection lazily builds
 * the chain: the first macro takes inputs 1 and 2, and each later macro takes the previous macro's
 * output plus the next input. Input value changes are forwarded by input number between the
 * outside parameters and the matching macro inputs held in m_InternalMacroParameters. Any VKE
 * change after the section exists throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class MacroChainForGenericInputGenericBuildProfile : IGenericInstructionBuildProfile
    {
        /// <summary>
        /// The number of gate inputs. It is at least 2, so the chain has at least one macro.
        /// </summary>
        private readonly int m_InputCount;
        private readonly GateType m_GateType;
        private readonly IFCompilerIntrinsicInstruction m_IntrinsicInstruction;
        private readonly IInstructionFactory m_InstructionFactory;
        private readonly IEnumerable<IInstructionParameterFactory> m_InstructionParameterFactory;
        private readonly IInstructionCollection m_Parent;
        /// <summary>
        /// Holds the inputs in order, IN1 first at index 0 up to IN(N) at index N−1, followed by
        /// the VKE output as the last element.
        /// </summary>
        private readonly List<IInterfaceParameter> m_OutsideParameters;
        private IInstructionSection m_InstructionSection;
        
        /// <summary>
        /// Maps a 1-based input number to the macro input that receives it. The map is filled only
        /// by BuildSection, so before GetSection is called, input changes reach no macro.
        /// </summary>
        private readonly Dictionary<int, IInterfaceParameter> m_InternalMacroParameters;

        public MacroChainForGenericInputGenericBuildProfile(int inputCount, GateType gateType, IFCompilerIntrinsicInstruction intrinsicInstruction, IInstructionFactory instructionFactory, IEnumerable<IInstructionParameterFactory> instructionParameterFactory, IInstructionCollection parent)
        {
            // Fewer than two inputs would produce no macro, and the First call in BuildSection
            // would then fail.
            if (inputCount <= 1)
            {
                throw new ArgumentOutOfRangeException(nameof(inputCount));
            }

            m_InputCount = inputCount;
            m_GateType = gateType;
            m_IntrinsicInstruction = intrinsicInstruction;
            m_InstructionFactory = instructionFactory;
            m_InstructionParameterFactory = instructionParameterFactory;
            m_Parent = parent;
            m_OutsideParameters = new List<IInterfaceParameter>();
            m_InternalMacroParameters = new Dictionary<int, IInterfaceParameter>();
            BuildOutsideParmeters();
        }

        public IEnumerable<IInstructionParameter> GetOutsideParameter()
        {
            return m_OutsideParameters;
        }

        public IInstructionSection GetSection()
        {
            if (m_InstructionSection == null)
            {
                m_InstructionSection = m_InstructionFactory.CreateInstructionSection(m_Parent, TreeSectionNames.GenericMacro);
                BuildSection();
            }

            return m_InstructionSection;
        }

        public bool TryGetCodedDataMember(IInterfaceParameter interfaceParameter, out ICompileInterfaceMember dataMember)
        {
            throw new NotSupportedException();
        }

        public bool TryGetMappedParameter(ICompileInterfaceMember dataMember, out IInterfaceParameter parameter)
        {
            throw new NotSupportedException();
        }

        public IFCompilerIntrinsicInstruction GetRepresentingMacro()
        {
            return m_IntrinsicInstruction;
        }

        public bool IsCall => false;

        public bool TryGetPlainDataMember(IInterfaceParameter interfaceParameter, out ICompileInterfaceMember plainDataMember)
        {
            throw new NotSupportedException();
        }

        private void BuildSection()
        {
            // Returns the outside parameter at a 0-based index, so parameterFunc(i + 1) is input
            // number i + 2.
            Func<int, IInterfaceParameter> parameterFunc = number => m_OutsideParameters.Skip(number).First();

            var formerIn = parameterFunc(0);
            var srOutputValue = m_OutsideParameters.Last();
            
            // Only the first macro's Input1 is tied to outside input 1. In later macros Input1
            // carries the previous output, so the loop switches it to the VKE guard.
            var valueChangedHandler = GetValueChangedHandler(1);

            // Example with N = 3, which builds two macros. Macro 0 takes Input1 = IN1, its other
            // input = IN2 and output = VKE. Macro 1 takes Input1 = macro 0's output value, its
            // other input = IN3 and output = VKE. The map becomes {2 → macro 0 input, 3 → macro 1
            // input}, and key 1 is added after the loop.
            for(var i = 0; i < m_InputCount - 1; i++)
            {
                var instruction = m_InstructionFactory.CreateMacroInstruction(m_InstructionSection, m_IntrinsicInstruction, m_GateType, InstructionType.Macro1, true);
                var macroFormerIn = instruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Input1);
                macroFormerIn.Value = formerIn.Value;
                macroFormerIn.ValueChanged += valueChangedHandler;

                // Selects the input other than Input1. Single requires the macro to have exactly
                // two inputs.
                var macroFormerOut = instruction.InterfaceParameters.Single(InterfaceParameterDefinitions.BySectionExcludingIndex(InterfaceSection.Input, 1));
                var currentParameter = parameterFunc(i + 1);
                macroFormerOut.Value = currentParameter.Value;
                macroFormerOut.ValueChanged += GetValueChangedHandler(i + 2);
                m_InternalMacroParameters.Add(i + 2, macroFormerOut);
                
                var macroSrOutputValue = instruction.InterfaceParameters.Single(InterfaceParameterDefinitions.OutputOrVke);
                // Each output is seeded before its handler is attached. m_InstructionSection is
                // already non-null here, so the VKE guard would throw on this assignment
                // otherwise.
                macroSrOutputValue.Value = srOutputValue.Value;
                macroSrOutputValue.ValueChanged += VkeValueChanged;

                m_InstructionSection.Add(instruction);

                formerIn = macroSrOutputValue;
                valueChangedHandler = VkeValueChanged;
            }

            // Added after the loop so that key 1 is inserted once, not once per iteration. It maps
            // outside input 1 to the first macro's Input1.
            m_InternalMacroParameters.Add(1, m_InstructionSection.Instructions.OfType<IMacroInstruction>().First().InterfaceParameters.Single(InterfaceParameterDefinitions.Input1));
        }

        private void BuildOutsideParmeters()
        {
            for (var i = 1; i <= m_InputCount; i++)
            {
                // Each new parameter is given the live list, which at that point holds only the
                // parameters already built.
                m_OutsideParameters.Add(BuildVirtualParameter<IInterfaceParameter>($"dnVIRTUAL{i}_IN{i}_C", m_OutsideParameters, GetValueChangedHandler(i)));
            }

            m_OutsideParameters.Add(BuildVirtualParameter<IInterfaceParameter>("dnVIRTUALOUT_VKE_C", m_OutsideParameters, VkeValueChanged));
        }

        private EventHandler GetValueChangedHandler(int j)
        {
            // Captures the input number j so that one handler type serves every input. The cast
            // requires the sender to be the concrete InterfaceParameter class.
            return (s, e) => { InputValueChanged(j, (InterfaceParameter)s); };
        }

        private TResult BuildVirtualParameter<TResult>(string name, IEnumerable<IInstructionParameter> relatedParameters, EventHandler valueChangedHandler) where TResult : IInstructionParameter
        {
            var paramInfo = m_InstructionFactory.CreateParameterInfo(null, name, relatedParameters, null);
            var parameter = CreateParameter(paramInfo).Single();
            parameter.ValueChanged += valueChangedHandler;

            return (TResult)parameter;
        }

        private void VkeValueChanged(object sender, EventArgs e)
        {
            if (m_InstructionSection != null)
            {
                throw new InvalidOperationException("The change of the VKE is not allowed after creating the instruction section!");
            }
        }

        /// <summary>
        /// Keeps the outside input and its mapped macro input equal. The sender may be either of
        /// them.
        /// </summary>
        private void InputValueChanged(int inputNr, IInterfaceParameter sender)
        {
            ChangeValueIfNecessary(m_OutsideParameters[inputNr - 1], sender);
            if (m_InternalMacroParameters.TryGetValue(inputNr, out var parametertoChange))
            {
                ChangeValueIfNecessary(parametertoChange, sender);
            }
        }

        private void ChangeValueIfNecessary(IInterfaceParameter parametertoChange, IInterfaceParameter sender)
        {
            // Skips the parameter that raised the event, so a change is never written back onto
            // its own source.
            if (!ReferenceEquals(parametertoChange, sender))
            {
                parametertoChange.Value = sender.Value;
            }
        }

        private IEnumerable<IInstructionParameter> CreateParameter(IParameterInfo paramInfo)
        {
            foreach (var instructionParameterFactory in m_InstructionParameterFactory)
            {
                if (instructionParameterFactory.TryBuildParameter(paramInfo, out var parameter))
                {
                    yield return parameter;
                }
            }
        }
    }
}
