/*
 * Creates the coded-protection tree objects used during compilation: basic blocks with their
 * per-block states, propagation macros and infos, and temporary B-signature assigner descriptions.
 * Services are registered in RegisterServices and later obtained through Resolve, so the macro
 * code generator and the value factories come from the container rather than being constructed
 * here. Each basic block receives fresh propagation, call, user-variable and tracer states, while
 * its B-signature state is chained to a parent state that links it to the preceding code. All
 * assigner descriptions share one lazily created temp B-signature creator held by the factory.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory
{
    using Siemens.Welrator.Safety.Compiler.Common;
    using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.ArrayProtectionBasicBlock;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BasicBlock;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.CodeGeneration;
    using Siemens.Welrator.Safety.Interface.ServiceContainer;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
    using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
    using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;

    internal class CodedTreeFactory : AbstractFactory, ICodedTreeFactory
    {
        /// <summary>
        /// Created on first use by GetTempBSignatureCreator and reused for every later assigner
        /// description.
        /// </summary>
        private ITempBSignatureCreator m_TempBSignatureCreator;

        public CodedTreeFactory(IServiceContainer serviceContainer) :
            base(serviceContainer)
        {
        }

        /// <summary>
        /// Maps interfaces to implementations for later Resolve calls; the macro code generator is
        /// registered as the existing Dlcs.CodeGeneratorService instance rather than as a type.
        /// </summary>
        protected override void RegisterServices()
        {
            this.Register<ICompileCommonFactory, CompileCommonFactory>();
            this.Register<ICodedProtectionValueFactory, CodedProtectionValueFactory>();
            this.Register<IInterfaceValueFactory, InterfaceValueFactory>();
            this.Register<IIdentifierMappingFactory, IdentifierMappingFactory>();
            this.Register<IMacroCodeGenerator>(Dlcs.CodeGeneratorService);
        }

        /// <summary>
        /// Passes the parent block as the first argument and chains the new block's B-signature
        /// state to parent.AtEnd, so signature tracking continues from where the parent finishes.
        /// </summary>
        public IBasicBlock CreateBasicBlock(IBasicBlock parent, string id)
        {
            return new CommonBasicBlock(parent, 
                this.CreateBSignatureState(parent.AtEnd), 
                id, 
                this.CreatePropagationState(), 
                this.CreateBasicBlockCallState(),
                this.CreateUserVariableState(),
                this.CreateTracerState());
        }


        /// <summary>
        /// Both the first argument and the parent of the new B-signature state are jump.AtEnd, so
        /// the correction block continues from the end state of the jumping block.
        /// </summary>
        public IBasicBlock CreateCorrectionBasicBlock(IBasicBlock jump,string id)
        {
            return new CommonBasicBlock(jump.AtEnd,
                this.CreateBSignatureState(jump.AtEnd),
                id,
                this.CreatePropagationState(),
                this.CreateBasicBlockCallState(),
                this.CreateUserVariableState(),
                this.CreateTracerState());
        }

        /// <summary>
        /// Root variant with no predecessor: a parentless state is created and serves both as the
        /// first argument and as the parent of the block's own B-signature state.
        /// </summary>
        public IBasicBlock CreateBasicBlock(string id)
        {
            var bSignatureState = this.CreateBSignatureState(null);
            return new CommonBasicBlock(bSignatureState, 
                this.CreateBSignatureState(bSignatureState), 
                id, 
                this.CreatePropagationState(), 
                this.CreateBasicBlockCallState(),
                this.CreateUserVariableState(),
                this.CreateTracerState());
        }

        public IPropagationMacro CreatePropagationMacro(
            ICompilerMacroTargetInformation target,
            ICompilerMacroPropagation propagation)
        {
            // Resolves the code generator and the plain coded variable conventions on each call
            // instead of caching them.
            return new CompilerPropagationMacroInfo(propagation, target, this.Resolve<IMacroCodeGenerator>(),
                this.Resolve<ICompileCommonFactory>().PlainCodedVariableConventions);
        }

        public IPropagationInfo CreatePropagationInfo(IMacroInstruction macroInstruction, IPropagationMacro propagationMacro)
        {
            return new PropagationInfo(macroInstruction, propagationMacro);
        }

        public IUserVariableState CreateUserVariableState()
        {
            return new UserVariableState();
        }


        public ITempBSignatureAssignerDescription CreateMacroCacheBSignatureAssignerDescription()
        {
            return new MacroCacheBSignatureAssignerDescription(this.Resolve<ICodedProtectionValueFactory>(),
                this.GetTempBSignatureCreator(), this.Resolve<IInterfaceValueFactory>());
        }

        public ITempBSignatureAssignerDescription CreatePureTempBSignatureAssignerDescription(IInterfaceValue interfaceValue)
        {
            return new PureTempBSignatureAssignerDescription(
                this.Resolve<ICodedProtectionValueFactory>(),
                this.GetTempBSignatureCreator(), 
                interfaceValue);
        }

        public IVariableToBSignatureAssignerDescriptionMap CreateVariableToBSignatureAssignerDescriptionMap()
        {
            // Hands over this factory rather than single services, giving the map access to all of
            // the factory's Create methods.
            return new VariableToBSignatureAssignerDescriptionMap(this);
        }

        /// <summary>
        /// Takes the same inputs as the pure variant plus targetSignature, and shares the same temp
        /// creator.
        /// </summary>
        public ITempBSignatureAssignerDescription CreateTargetTempBSignatureAssignerDescription(IInterfaceValue interfaceValue, Compiler.Plus.CodedProtection.BSignature.Interface.IBSignature targetSignature)
        {
            return new TargetBSignatureAssignerDescription(
                this.Resolve<ICodedProtectionValueFactory>(),
                this.GetTempBSignatureCreator(),
                interfaceValue, targetSignature);
        }

        private IBSignatureState CreateBSignatureState(IBSignatureState parent)
        {
            // A null parent gives a state with no predecessor, as used for root blocks.
            return new BSignatureState(parent);
        }

        private IPropagationState CreatePropagationState()
        {
            // The propagation state receives this factory, giving it access to the factory's
            // Create methods.
            return new PropagationState(this);
        }

        private ITracerState CreateTracerState()
        {
            return new TracerState();
        }

        private ITempBSignatureCreator GetTempBSignatureCreator()
        {
            // Null only before the first call; every later call returns the same creator with the
            // same QualifiersConvert.
            if (this.m_TempBSignatureCreator == null)
            {
                this.m_TempBSignatureCreator = new TempBSignatureCreator(
                    this.Resolve<IIdentifierMappingFactory>(),
                    new QualifiersConvert());
            }
            return this.m_TempBSignatureCreator;
        }

        private IBasicBlockCallState CreateBasicBlockCallState()
        {
            return new BasicBlockCallState();
        }
    }
}
