/*
 * Builds the instruction section for a call to an FC. The constructor creates one virtual call
 * parameter and then hands over to the subclass through DoOutSideSectionWork to add further
 * outside parameters. GetSection builds the section once, on first use: an FC start macro that
 * carries the call parameter's value, then the subclass's call parameters (AddParametersOfCall),
 * then an FC end macro. The ValueChanged guard ties these steps together: once the section exists,
 * any change to a watched parameter value throws, so the values copied into the section cannot
 * drift from their outside parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal abstract class FcCallGenericBuildProfile : IGenericInstructionBuildProfile
    {
        /// <summary>
        /// Set by GetSection before BuildSection runs, so it is non-null while the section is built
        /// and from then on. ValueChanged reads it to decide whether a change is still allowed.
        /// </summary>
        private IInstructionSection m_InstructionSection;

        protected ICodeBlockBase CodeBlock { get; }

        protected IInstructionFactory InstructionFactory { get; }

        protected List<IInterfaceParameter> OutsideParameters { get; }

        protected IEnumerable<IInstructionParameterFactory> InstructionParameterFactory { get; }

        protected IInstructionCollection Parent { get; }

        protected IPlainFcCallMacroLoader PlainFcCallMacroLoader { get; }

        /// <summary>
        /// The virtual call parameter made in the constructor. Its value is copied into the FC
        /// start macro when the section is built.
        /// </summary>
        protected ICallParameter CallParameter { get; set; }

        protected FcCallGenericBuildProfile(ICodeBlockBase codeBlock, IInstructionFactory instructionFactory, IEnumerable<IInstructionParameterFactory> instructionParameterFactory, IInstructionCollection parent, IPlainFcCallMacroLoader plainFcCallMacroLoader)
        {
            CodeBlock = codeBlock;
            InstructionFactory = instructionFactory;
            InstructionParameterFactory = instructionParameterFactory;
            Parent = parent;
            PlainFcCallMacroLoader = plainFcCallMacroLoader;

            OutsideParameters = new List<IInterfaceParameter>();

            // Called from the constructor, so the subclass's DoOutSideSectionWork runs before the
            // subclass constructor body.
            BuildOutSideParameters();
        }

        public IEnumerable<IInstructionParameter> GetOutsideParameter()
        {
            return OutsideParameters;
        }

        /// <summary>
        /// The section is built only on the first call; later calls return the same instance.
        /// </summary>
        public IInstructionSection GetSection()
        {
            if (m_InstructionSection == null)
            {
                // Assigned before BuildSection, because GetMacroInstructionFor and the Add calls
                // in BuildSection use this field as the parent section.
                m_InstructionSection = InstructionFactory.CreateInstructionSection(Parent, TreeSectionNames.InnerCall);
                BuildSection();
            }

            return m_InstructionSection;
        }

        public IFCompilerIntrinsicInstruction GetRepresentingMacro()
        {
            return PlainFcCallMacroLoader.LoadFcStart();
        }

        public virtual bool IsCall => false;

        private void BuildOutSideParameters()
        {
            var blockInterface = CodeBlock.BlockInterface;
            // A snapshot copy taken while OutsideParameters is still empty, so the call parameter
            // is built with no related parameters.
            var parameterList = OutsideParameters.Cast<IInstructionParameter>().ToList();
            CallParameter = BuildVirtualParameter<ICallParameter>("callCALL_PARAMETER_CALL1", parameterList, ValueChanged, blockInterface);
            OutsideParameters.Add(CallParameter);

            DoOutSideSectionWork();
        }

        /// <summary>
        /// Asks every parameter factory to build from one parameter info. Single throws unless
        /// exactly one factory succeeds, and the cast throws if that parameter is not a TResult.
        /// </summary>
        protected TResult BuildVirtualParameter<TResult>(string name, IEnumerable<IInstructionParameter> relatedParameters, EventHandler valueChangedHandler, IBlockInterface blockInterface) where TResult : IInstructionParameter
        {
            var paramInfo = InstructionFactory.CreateParameterInfo(null, name, relatedParameters, blockInterface);
            var parameter = CreateParameter(paramInfo).Single();

            parameter.ValueChanged += valueChangedHandler;

            return (TResult)parameter;
        }

        /// <summary>
        /// Lazy: each factory is asked only as the caller enumerates, and every factory whose
        /// TryBuildParameter succeeds contributes one parameter.
        /// </summary>
        protected IEnumerable<IInstructionParameter> CreateParameter(IParameterInfo paramInfo)
        {
            foreach(var instructionParameterFactory in InstructionParameterFactory)
            {
                if (instructionParameterFactory.TryBuildParameter(paramInfo, out var parameter))
                {
                    yield return parameter;
                }
            }
        }

        /// <summary>
        /// Value edits are allowed only before the section has been created. After that, any change
        /// raised to this handler throws.
        /// </summary>
        protected void ValueChanged(object sender, EventArgs e)
        {
            if (m_InstructionSection != null)
            {
                throw new InvalidOperationException("The change of a value is not allowed after creating the instruction section!");
            }
        }

        protected virtual void BuildSection()
        {
            AddFcStart();

            AddParametersOfCall();

            AddFcEnd();
        }

        private void AddFcStart()
        {
            var macro = GetMacroInstructionFor(PlainFcCallMacroLoader.LoadFcStart());

            // The value is copied before the handler is attached. m_InstructionSection is already
            // set at this point, so attaching the handler first would make this copy throw if
            // setting Value raises ValueChanged.
            var callParameter = macro.AllParameters.OfType<ICallParameter>().Single();
            callParameter.Value = CallParameter.Value;
            callParameter.ValueChanged += ValueChanged;

            m_InstructionSection.Add(macro);
        }

        private void AddFcEnd()
        {
            var macro = GetMacroInstructionFor(PlainFcCallMacroLoader.LoadFcEnd());

            m_InstructionSection.Add(macro);
        }

        /// <summary>
        /// Only valid once m_InstructionSection is set, that is, from within BuildSection or the
        /// subclass's AddParametersOfCall.
        /// </summary>
        protected IMacroInstruction GetMacroInstructionFor(IFCompilerIntrinsicInstruction macro)
        {
            return InstructionFactory.CreateMacroInstruction(m_InstructionSection, macro, PlainFcCallMacroLoader.CallGateType, InstructionType.Macro1, true);
        }

        protected abstract void DoOutSideSectionWork();
        protected abstract void AddParametersOfCall();

        public abstract bool TryGetCodedDataMember(IInterfaceParameter interfaceParameter, out ICompileInterfaceMember dataMember);

        public abstract bool TryGetMappedParameter(ICompileInterfaceMember dataMember, out IInterfaceParameter parameter);

        public abstract bool TryGetPlainDataMember(IInterfaceParameter interfaceParameter, out ICompileInterfaceMember plainDataMember);
    }
}
