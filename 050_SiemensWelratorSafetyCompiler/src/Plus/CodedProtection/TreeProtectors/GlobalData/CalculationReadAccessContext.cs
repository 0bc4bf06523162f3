/*
 * Records a read of a global value: the context last written before the read, the context the read
 * expects, and the read element. Its correction value is the difference of the two chain sums. It
 * also carries an optional correction memory that callers fetch by type.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Diagnostics;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	[DebuggerDisplay("LWC={LastWrittenContext} RC={ReadContext}")]
	internal class CalculationReadAccessContext : ICalculationReadAccessContext, ICodeRepresentingCalculationFormulaContext, ICalculationFormulaContext, IContainsGlobalContextCorrectionMemory
	{
		private readonly IGlobalContextCorrectionMemory m_GlobalContextCorrectionMemory;

		public ICalculationContext LastWrittenContext { get; }

		public ICalculationContext ReadContext { get; }

		public IGlobalContextElement ReadContextElement { get; }

		public CalculationReadAccessContext(ICalculationContext lastWrittenContext, ICalculationContext readContext, IGlobalContextElement readContextElement, IGlobalContextCorrectionMemory memory)
		{
			m_GlobalContextCorrectionMemory = memory;
			LastWrittenContext = lastWrittenContext;
			ReadContext = readContext;
			ReadContextElement = readContextElement;
		}

		public bool TryGetMemory<T>(out T memory) where T : class, IGlobalContextCorrectionMemory
		{
			// The as-cast yields null, and the method returns false, when no memory was given or
			// the memory is of another type.
			memory = m_GlobalContextCorrectionMemory as T;
			return memory != null;
		}

		public T GetMemory<T>() where T : class, IGlobalContextCorrectionMemory
		{
			if (!TryGetMemory<T>(out var memory))
			{
				// Used where a caller requires the memory; the message names the requested type.
				throw new InvalidOperationException("This global context element has no memory of type: " + typeof(T));
			}
			return memory;
		}

		public long CorrectionValue()
		{
			long lastWrittenSum = LastWrittenContext.Sum;
			// Example: a read Sum of 70 and a last-written Sum of 64 give 6; equal sums give 0.
			return ReadContext.Sum - lastWrittenSum;
		}
	}
}
