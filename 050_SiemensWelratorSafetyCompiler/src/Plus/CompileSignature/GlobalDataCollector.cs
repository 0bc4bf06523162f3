using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
	/// <summary>
	/// This <see cref="ICompileSignatureDataCollector"/> collects the global data by delegating to a block level and a call level collector.
	/// </summary>
	internal class GlobalDataCollector : ICompileSignatureDataCollector, ICompileSignatureCallDataCollector
	{
		/// <summary>
		/// Both collectors are stored unchecked; a null one fails only when its CollectFrom is
		/// called.
		/// </summary>
		private readonly ICompileSignatureDataCollector m_BlockLevelCollector;
		private readonly ICompileSignatureCallDataCollector m_CallLevelCollector;

		public CodeBlockExpectationDataKind Collects
		{
			get
			{
				// This reports Globals regardless of what the wrapped collectors report, so they
				// should collect the same kind.
				return CodeBlockExpectationDataKind.Globals;
			}
		}

		public GlobalDataCollector(ICompileSignatureDataCollector blockLevelCollector, ICompileSignatureCallDataCollector callLevelCollector)
		{
			m_BlockLevelCollector = blockLevelCollector;
			m_CallLevelCollector = callLevelCollector;
		}

		/// <summary>
		/// Collects the data for a code block.
		/// </summary>
		/// <param name="instructionBlock">A code block for which the data shall be collected.</param>
		/// <returns>A collection of the data for the code block and its sub elements.</returns>
		public IEnumerable<KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>> CollectFrom(IInstructionBlock instructionBlock)
		{
			// Block-level and call-level work is passed on unchanged; this class adds no data of
			// its own.
			return m_BlockLevelCollector.CollectFrom(instructionBlock);
		}

		/// <summary>
		/// Collects the data for a request.
		/// </summary>
		/// <param name="call">The call instruction.</param>
		/// <param name="callee">The callee.</param>
		/// <param name="caller">The caller the block where the instruction is placed in.</param>
		/// <param name="instanceSignature">The instance signature.</param>
		/// <returns>A collection of the data for the request and its sub elements.</returns>
		public IEnumerable<KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>> CollectFrom(IGenericInstruction call, ICallable callee, IInstructionBlock caller, string instanceSignature)
		{
			return m_CallLevelCollector.CollectFrom(call, callee, caller, instanceSignature);
		}
	}
}
