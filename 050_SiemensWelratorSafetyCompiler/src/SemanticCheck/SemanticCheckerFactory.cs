/*
 * Registers the services the semantic checkers need, then creates each checker and the semantic
 * analyzer from them. Every checker is built from an ISemanticRuleFactory resolved from the
 * container, and RtgChecker and BlockChecker also receive this factory itself. The analyzer gets
 * the block interface factory, the syntax check, a new SemanticCheckHelper, a new
 * CommBlocksAnalyzer and the LibraryKnowHowPlus of the know-how factory.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.SyntaxCheck;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
	internal class SemanticCheckerFactory : AbstractFactory, ISemanticCheckerFactory
	{
		public SemanticCheckerFactory(IServiceContainer serviceContainer) : base(serviceContainer)
		{
		}

		protected override void RegisterServices()
		{
			// The syntax check and know-how factory are registered as the instances held by Dlcs,
			// while the rule and qualifier factories are registered by implementation type.
			Register<IFailsafeSyntaxCheck>(Dlcs.FailsafeSyntaxCheck);
			Register<ISemanticRuleFactory, SemanticRuleFactory>();
			Register<IQualifierIdentifierFactory, QualifierIdentifierFactory>(); 
			Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
		}

		public ISemanticChecker CreateProgramChecker(IFCpu cpu)
		{
			return new ProgramChecker(cpu, Resolve<ISemanticRuleFactory>());
		}

		public ISemanticChecker CreateRtgChecker(IFCpu cpu)
		{
			return new RtgChecker(cpu, Resolve<ISemanticRuleFactory>(), this);
		}

		public ISemanticChecker CreateBlockChecker(IFCpu cpu)
		{
			return new BlockChecker(cpu, Resolve<ISemanticRuleFactory>(), this);
		}

		public ISemanticChecker CreateDataBlockChecker()
		{
			return new DataBlockChecker(Resolve<ISemanticRuleFactory>());
		}

		public ISemanticChecker CreateNetworkChecker()
		{
			return new NetworkChecker(Resolve<ISemanticRuleFactory>());
		}

		public ISemanticChecker CreatePostBlockChecker(IFCpu cpu)
		{
			return new PostBlockChecker(Resolve<ISemanticRuleFactory>());
		}

		public ISemanticChecker CreateInstructionChecker(IFCpu cpu)
		{
			return new InstructionChecker(Resolve<ISemanticRuleFactory>());
		}
		
		/// <summary>
		/// Each call creates a new helper and a new CommBlocksAnalyzer, so analyzers never share
		/// them.
		/// </summary>
		public ISemanticAnalyzer CreateSemanticAnalyzer(IFCpu fCpu, IEnumerable<IPlainTree> rtgTrees)
		{
			return new SemanticAnalyzer(fCpu, rtgTrees, Resolve<IBlockInterfaceFactory>(),
				Resolve<IFailsafeSyntaxCheck>(), CreateSemanticCheckHelper(), new CommBlocksAnalyzer(),
				Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus);
		}

		public ISemanticChecker CreatePostChecker(IFCpu cpu)
		{
			return new PostChecker(Resolve<ISemanticRuleFactory>());
		}

		/// <summary>
		/// Builds the helper on the qualifier identifier factory resolved from the container, which
		/// is registered in RegisterServices.
		/// </summary>
		private ISemanticCheckHelper CreateSemanticCheckHelper()
		{
			return new SemanticCheckHelper(Resolve<IQualifierIdentifierFactory>());
		}
	}
}
