/*
 * Inserts propagation protection for one call at a time. For each call it looks up the protection
 * extension of the called block. If that block has a propagation global variable, it inserts a
 * check macro against the expectation signature given to the constructor. It then always builds a
 * PropagationSumConnection that links the call to the next call, carrying the block's local
 * propagation variable, and inserts a PG-sum macro for it. Because StartBlock and FinishBlock are
 * empty, the inserter keeps no per-block state and relies only on the fields set at construction.
 */
using ICodedProtectionBlockExtension = global::Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface.ICodedProtectionBlockExtension;
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
	using BSignature.Interface;
	using Factory;
	using Interface.Trees.Coded;
	using Siemens.Welrator.Safety.Interface.FOM.Supplements;
	using Siemens.Welrator.Safety.Interface.Trees.Coded;
	using IPropagationExpectationSignature = global::Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface.IPropagationExpectationSignature;

	internal class DriverPropagationInserter : OnlyCallPropagationInserterBase, IOnlyCallPropagationInserter
	{
		/// <summary>
		/// Received as globalExpectationSignature and used unchanged for every check macro this
		/// inserter inserts, whichever block the call targets.
		/// </summary>
		private readonly IPropagationExpectationSignature m_ExpectationOfContextDriverBlock;
		private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;

		public DriverPropagationInserter(
			IPropagationExpectationFactory propagationExpectationFactory,
			ICodedProtectionValueFactory valueCreatorFactory,
			IPropagationFactory propagationFactory,
			IProtectionInstructionFactory instructionFactory,
			IPropagationExpectationSignature globalExpectationSignature,
			ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory
			)
			: base(
				propagationExpectationFactory, valueCreatorFactory,
				propagationFactory, instructionFactory
		)
		{
			m_ExpectationOfContextDriverBlock = globalExpectationSignature;
			m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
		}

		/// <summary>
		/// Empty on purpose for this inserter: Insert needs nothing prepared per block, so
		/// StartBlock and FinishBlock may be called in any order or not at all.
		/// </summary>
		public void StartBlock(IGenericInstruction firstCall)
		{
		}

		public void FinishBlock()
		{
		}

		public void Insert(IGenericInstruction call, IGenericInstruction nextCall, int nextCallNumber)
		{
			Siemens.Welrator.Safety.Interface.Trees.Coded.ICallable callable = call.CallParameter.Value.Callable;
			// The extension belongs to the block behind the callee and supplies both the optional
			// global and the always-used local propagation variable.
			var callableProtectionExtension = m_SupplementCachingFailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(callable.CodeBlock.Block);
			if (callableProtectionExtension.HasPropagationGlobalVariable)
			{
				InsertCheckMacro(call, callableProtectionExtension.PropagationGlobalVariable,
					m_ExpectationOfContextDriverBlock);
			}

			// A null next call does not skip the sum macro; it only flags the connection, and
			// GlobalPropagationSumConnecter then wires both inputs to this call and both Bi values
			// to 0.
			var ignoreCall = nextCall == null;
			var sumConnection = CreateSumConnection<PropagationSumConnection>(call,
				nextCall,
				nextCallNumber,
				callableProtectionExtension.PropagationLocalVariable);
			// Set after creation because CreateSumConnection receives no flag, so the connection
			// must not be used before this line.
			sumConnection.IgnoreCall = ignoreCall;
			InsertPGSumMacro(sumConnection);
		}
	}
}
