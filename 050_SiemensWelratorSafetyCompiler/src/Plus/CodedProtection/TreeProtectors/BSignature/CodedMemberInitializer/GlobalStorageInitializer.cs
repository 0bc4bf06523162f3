/*
 * Fills the member named exactly PropagationGlobalStorageName with the propagation expectation
 * value of the block being initialized. The code asks the coded tree for the instruction block of
 * the callable's data block, then asks the expectation factory for that block's expectation. The
 * value is converted for the member's operand type and stored tagged Coded.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Flx.Compiler.Plus;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.CodedMemberInitializer
{
	internal class GlobalStorageInitializer : CodedMemberInitializerBase
	{
		/// <summary>
		/// Supplied by the constructor and used only in Initialize.
		/// </summary>
		private readonly IPropagationExpectationFactory m_ExpectationFactory;

		public GlobalStorageInitializer(IFailsafeCodedProtectionFactory failsafeCodedProtectionFactory,
			ICodedTreeBSignatureResolver codedTreeBSignatureResolver,
			IEnumerable<IPlainToCodedValueCalculator> plainToCodedValueCalculators,
			IPropagationExpectationFactory expectationFactory)
			: base(
				failsafeCodedProtectionFactory,
				codedTreeBSignatureResolver,
				plainToCodedValueCalculators)
		{
			m_ExpectationFactory = expectationFactory;
		}

		public override Expression<Func<ICompileInterfaceMember, IEvtalinbleInitData, ICodedMemberInitializer>> InitializerSelector
		{
			get
			{
				return
					(member, initData) =>
						IsGlobalPropagationStorageVariable(member)
						? this
						: (ICodedMemberInitializer)null;
			}
		}

		public override void Initialize(ICompileInterfaceMember member, IEvtalinbleInitData data)
		{
			IInstructionBlock instructionBlock =
				data.CodedTree.GetFob(data.BlockEvtalinble.Callable.DataBlock);

			// Unlike CodedInitializer, no stored value is read and no instance B-sum is added; any
			// earlier value of the member is replaced.
			this.SetValue(member, m_ExpectationFactory.GetPropagationExpectation(instructionBlock.Block).ExpectationValue, data);
		}

		private static bool IsGlobalPropagationStorageVariable(ICompileInterfaceMember member)
		{
			// Exact ordinal equality, so case and every character must match.
			return member.Name.Equals(CodedProtectionId.PropagationGlobalStorageName, StringComparison.Ordinal);
		}
	}
}
