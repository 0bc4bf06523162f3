/*
 * Builds correction-instruction expectation data for blocks of the global F-context group,
 * producing one element for the Input kind and one for the Output kind. Each element holds a
 * Versions child with the CPU's safety system version, plus one Macro child for each macro
 * instruction in the block. A Macro child lists name/value pairs for In and InOut interface
 * parameters, followed by pairs for B-signature parameters bound to such interface parameters.
 * Calls add nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.Factories;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CompileSignature
{
	/// <summary>
	/// This <see cref="ICompileSignatureDataCollector"/> collects the correction instruction data of global F-context blocks.
	/// </summary>
	internal class GlobalCorrectionInstructionCollector : ICompileSignatureDataCollector, ICompileSignatureCallDataCollector
	{
		private readonly ICompileSignatureDataFactory m_CompileSignatureDataFactory;
		private readonly ICompileSignatureValueBuilder m_CompileSignatureValueBuilder;

		public CodeBlockExpectationDataKind Collects
		{
			get
			{
				return CodeBlockExpectationDataKind.CorrectionInstruction;
			}
		}

		public GlobalCorrectionInstructionCollector(ICompileSignatureDataFactory compileSignatureDataFactory,
													ICompileSignatureValueBuilder compileSignatureValueBuilder)
		{
			if (compileSignatureDataFactory == null)
			{
				throw new ArgumentNullException("compileSignatureDataFactory");
			}
			if (compileSignatureValueBuilder == null)
			{
				throw new ArgumentNullException("compileSignatureValueBuilder");
			}

			m_CompileSignatureDataFactory = compileSignatureDataFactory;
			m_CompileSignatureValueBuilder = compileSignatureValueBuilder;
		}

		/// <summary>
		/// Collects the data for a code block.
		/// </summary>
		/// <param name="instructionBlock">A code block for which the data shall be collected.</param>
		/// <returns>A collection of the data for the code block and its sub elements.</returns>
		public IEnumerable<KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>> CollectFrom(IInstructionBlock instructionBlock)
		{
			// The check runs as soon as CollectFrom is called, because this method returns a built
			// dictionary rather than using yield. Both elements are therefore also built eagerly.
			if (!instructionBlock.IsBlockGroupGlobalFContext)
			{
				throw new InvalidOperationException(string.Format("{0} class can only be collect data from {1} blocks. Block {2} is not of type {1}.", GetType().Name, Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockGroup.GlobalFContext, instructionBlock.Name));
			}
			return new Dictionary<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>()
			{
				{ CodeBlockExpectationKind.Input, Collect(instructionBlock, CodeBlockExpectationKind.Input) },
				{ CodeBlockExpectationKind.Output, Collect(instructionBlock, CodeBlockExpectationKind.Output)}
			};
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
			// Call sites contribute no correction-instruction entries.
			return Enumerable.Empty<KeyValuePair<CodeBlockExpectationKind, ICodeBlockExpectationDataElement>>();
		}

		private ICodeBlockExpectationDataElement Collect(IInstructionBlock instructionBlock, CodeBlockExpectationKind expectationKind)
		{
			var expectations = m_CompileSignatureDataFactory.CreateBlockExpectationDataElement(Collects.ToString(), Collects);
			// The block's CPU is cast to IFCpu without a check, so a CPU of any other type throws
			// InvalidCastException here.
			AddVersions(expectations, (Siemens.Welrator.Safety.Interface.FOM.IFCpu)instructionBlock.Block.Cpu);
			// Only macro instructions are visited. Each one adds its own Macro child, even when it
			// contributes no values.
			foreach (var macroInstruction in instructionBlock.OfType<IMacroInstruction>())
			{
				Collect(expectations, expectationKind, macroInstruction);
			}
			return expectations;
		}

		private void Collect(ICodeBlockExpectationDataElement expectations, CodeBlockExpectationKind expectationKind, IMacroInstruction macroInstruction)
		{
			var cBExpectationDataValues = new List<string>();
			// Values alternate between name and value. For example, an In parameter A without a
			// value adds "A" and then "NO_Value". Because IsExpectationKind also requires the
			// Input kind, Output elements get Macro children with empty value lists.
			var globalCorrectionInstructionMacroParameters = macroInstruction.InterfaceParameters.Where(t => IsExpectationKind(t, expectationKind, s_InputKindSections));
			foreach (var parameter in globalCorrectionInstructionMacroParameters)
			{
				cBExpectationDataValues.Add(parameter.Name);
				cBExpectationDataValues.Add(GetParameterValue(parameter));
			}

			// B-signature parameters count only when they have an interface parameter that passes
			// the same section and kind test. Their pairs come after the interface parameter
			// pairs.
			var glCorBSignatureParameters = macroInstruction.AllParameters.OfType<Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded.IBSignatureParameter>().Where(t => t.HasInterfaceParameter && IsExpectationKind(t.InterfaceParameter, expectationKind, s_InputKindSections));
			foreach (var parameter in glCorBSignatureParameters)
			{
				cBExpectationDataValues.Add(parameter.Name);
				cBExpectationDataValues.Add(GetParameterValue(parameter));
			}

			expectations.AddChild(m_CompileSignatureDataFactory.CreateBlockExpectationDataElement("Macro", Collects, cBExpectationDataValues));
		}

		private string GetParameterValue(IInstructionParameter instructionParameter)
		{
			if (!instructionParameter.HasValue)
			{
				// A fixed placeholder keeps the list in strict name/value pairs when a parameter
				// has no value.
				return "NO_Value";
			}
			return m_CompileSignatureValueBuilder.GetParameterValue(instructionParameter.Value);
		}

		private bool IsExpectationKind(IInterfaceParameter parameter, CodeBlockExpectationKind expectationKind, HashSet<InterfaceSection> inputKindSections)
		{
			// This is true only when the section is In or InOut and the requested kind is Input.
			// Any Output request yields false.
			return inputKindSections.Contains(parameter.Section) && expectationKind == CodeBlockExpectationKind.Input;
		}

		private void AddVersions(ICodeBlockExpectationDataElement expectations, Siemens.Welrator.Safety.Interface.FOM.IFCpu fCpu)
		{
			var values = new List<string>();

			values.Add("SafetySystemVersion");
			// The Versions child holds a single pair: the key and the safety system version taken
			// from the CPU's F program settings.
			values.Add(fCpu.FProgramSettings.SafetySystemVersion);
			expectations.AddChild(m_CompileSignatureDataFactory.CreateBlockExpectationDataElement("Versions", Collects, values));
		}

		/// <summary>
		/// InOut counts as input together with In. Parameters in any other section are never
		/// collected.
		/// </summary>
		private static readonly HashSet<InterfaceSection> s_InputKindSections = new HashSet<InterfaceSection> { InterfaceSection.In, InterfaceSection.InOut };
	}
}
