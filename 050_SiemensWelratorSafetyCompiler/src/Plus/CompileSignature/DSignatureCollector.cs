using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;


namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
	/// <summary>
	/// This <see cref="ICompileSignatureDataCollector"/> collects the D-signature data of code blocks and calls.
	/// </summary>
	internal class DSignatureCollector : ICompileSignatureDataCollector, ICompileSignatureCallDataCollector
	{
		private readonly CompileSignatureDataFactory m_CompileSignatureDataFactory;
		private readonly ICompileSignatureValueBuilder m_CompileSignatureValueBuilder;
		private readonly ISupplementCachingFailsafeObjectFactory m_FailsafeObjectFactory;

		public CodeBlockExpectationDataKind Collects
		{
			get
			{
				return CodeBlockExpectationDataKind.DSignature;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DSignatureCollector"/> class.
		/// </summary>
		/// <param name="compileSignatureDataFactory">The compile signature data factory.</param>
		/// <param name="compileSignatureValueBuilder">The compile signature value builder.</param>
		/// <param name="failsafeObjectFactory">The supplement factory for the failsafe object.</param>
		public DSignatureCollector(CompileSignatureDataFactory compileSignatureDataFactory,
								   ICompileSignatureValueBuilder compileSignatureValueBuilder,
									ISupplementCachingFailsafeObjectFactory failsafeObjectFactory)
		{
			if (compileSignatureDataFactory == null)
			{
				throw new ArgumentNullException("compileSignatureDataFactory");
			}
			if (compileSignatureValueBuilder == null)
			{
				throw new ArgumentNullException("compileSignatureValueBuilder");
			}
			if (failsafeObjectFactory == null)
			{
				throw new ArgumentNullException("failsafeObjectFactory");
			}

			m_CompileSignatureDataFactory = compileSignatureDataFactory;
			m_CompileSignatureValueBuilder = compileSignatureValueBuilder;
			m_FailsafeObjectFactory = failsafeObjectFactory;
		}

		/// <summary>
		/// Collects the data for a code block.
		/// </summary>
		/// <param name="instructionBlock">A code block for which the data shall be collected.</param>
		/// <returns>A collection of the data for the code block and its sub elements.</returns>
		public IEnumerable<KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>> CollectFrom(IInstructionBlock instructionBlock)
		{
			// The iterator body runs only when the result is enumerated, so a missing block
			// extension or system components info surfaces then, not at the call.
			yield return Represent(CollectForInput(instructionBlock), CodeBlockExpectationKind.Input);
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
			yield return Represent(CollectForOutput(callee, instanceSignature), CodeBlockExpectationKind.Output);
		}

		private IList<string> CollectForInput(IInstructionBlock instructionBlock)
		{
			// Values alternate key then value, e.g. "DSig_ID", name, "DSig_Type", type name; the
			// comparison depends on this pairing and order.
			var collectedValues = new List<string>();

			var fSystemComponentsInfo = m_CompileSignatureValueBuilder.GetSystemComponentsInfo(instructionBlock);
			var cbExtension = m_FailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(instructionBlock.Block);

			// The D-correction entry always precedes the D-signature entry, so a block with both
			// yields a fixed order; reordering changes the collected data.
			if (cbExtension.HasDCorrSignature)
			{
				collectedValues.Add("DCorr_ID");
				collectedValues.Add(cbExtension.DCorrSignature.Name);
			}
			if (cbExtension.HasDSignature)
			{
				collectedValues.Add("DSig_ID");
				collectedValues.Add(cbExtension.DSignature.Name);
				collectedValues.Add("DSig_Type");
				collectedValues.Add(cbExtension.DSignature.TypeData.DisplayName);
			}

			// The handling versions are added whether or not the block has any signature, so a
			// block with neither still yields four values.
			collectedValues.Add("DSignatureHandling");
			collectedValues.Add(fSystemComponentsInfo.DSignatureHandling.Version);
			collectedValues.Add("MulticallHandling");
			collectedValues.Add(fSystemComponentsInfo.MulticallHandling.Version);

			return collectedValues;
		}

		private IList<string> CollectForOutput(ICallable callee, string instanceSignature)
		{
			var collectedValues = new List<string>();

			// The callee is cast to IBlockEvtalinble without a check; a callee of another kind
			// throws InvalidCastException here.
			var cbExtension = m_FailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(callee.CodeBlock.Block);

			if (cbExtension.HasDCorrSignature)
			{
				collectedValues.Add("DCorr_ID");
				// Unlike the block-level data, the call-level identifier is built relative to the
				// callee rather than taken from the signature name.
				collectedValues.Add(m_CompileSignatureValueBuilder.GetIdentifier(cbExtension.DCorrSignature, callee));
			}
			if (cbExtension.HasDSignature)
			{
				collectedValues.Add("DSig_ID");
				collectedValues.Add(m_CompileSignatureValueBuilder.GetIdentifier(cbExtension.DSignature, callee));
				collectedValues.Add("DSig_Type");
				collectedValues.Add(cbExtension.DSignature.TypeData.DisplayName);
			}
			// The instance signature is appended unchanged, so two calls to the same block differ
			// only in this value.
			collectedValues.Add("BI");
			collectedValues.Add(instanceSignature);
			return collectedValues;
		}

		private KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement> Represent(IList<string> values, CodeBlockExpectationKind expectationKind)
		{
			// The element name is the data kind's enum name, so renaming the enum member changes
			// the collected data.
			var element = m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(Collects.ToString(), Collects, values);
			return new KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>(expectationKind, element);
		}
	}
}
