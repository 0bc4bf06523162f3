/*
 * Supplies the per-node actions for the Brivobex visitor. Blocks and sections visit each child in
 * order, and a generic instruction forwards to its section. A macro instruction is printed.
 * Printing a macro first records its parameters that have no value and are data-type parameters as
 * interface candidates in the machine data. It then builds a name-to-value map and has the
 * compiled macro print into the machine data's Brivobex string builder. The macro converter is
 * null after the parameterless constructor, so it must be set through SetMacroConverter or the
 * internal constructor before a macro with valued parameters is printed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
	internal class BlockBrivobexCodeProcessorLogicSupport : IBlockBrivobexCodeProcessorLogicSupport
	{
		private IMacroConvert m_MacroConvert;
		/// <summary>
		/// Initializes a new instance of the <see cref="BlockBrivobexCodeProcessorLogicSupport"/> class.
		/// </summary>
		public BlockBrivobexCodeProcessorLogicSupport()
		{}

		/// <summary>
		/// Used to inject a Mockobject for testing.
		/// </summary>
		/// <param name="macroConvert"></param>
		internal BlockBrivobexCodeProcessorLogicSupport(IMacroConvert macroConvert)
		{
			m_MacroConvert = macroConvert;
		}

		/// <summary>
		/// Returns this so the call can be chained where the support object is built.
		/// </summary>
		public IBlockBrivobexCodeProcessorLogicSupport SetMacroConverter(IMacroConvert macroConvert)
		{
			m_MacroConvert = macroConvert;
			return this;
		}
		public Action<IMacroMachineData, IMacroInstruction> PrintMacroCodeAction => PrintMacro;

		public Action<IMacroMachineData, IGenericInstruction, IInstructionVisitor<IMacroMachineData, bool>> PrintGenericCodeAction
		{
			get
			{
				// The generic instruction produces no text of its own; only the instructions of
				// its section are visited, with the same visitor.
				return (macroMachineData, genericInstruction, visitor) =>
				{
					genericInstruction.Section.Visit(visitor, macroMachineData);
				};
			}
		}

		public Action<IMacroMachineData, IInstructionBlock, IInstructionVisitor<IMacroMachineData, bool>> PrintBlockCodeAction => VisitAll;

		public Action<IMacroMachineData, IInstructionSection, IInstructionVisitor<IMacroMachineData, bool>> PrintSectionCodeAction => VisitAll;

		private void PrintMacro(IMacroMachineData macroMachineData, IMacroInstruction macro)
		{
			AddParametersToTargetBlock(macroMachineData, macro);
			ApplyMacroCode(macro, macroMachineData.Brivobex);
		}

		private void AddParametersToTargetBlock(IMacroMachineData macroMachineData, IMacroInstruction macro)
		{
			// Parameters that have a value, or that are not data-type parameters, are skipped here
			// and handled only in the replacement map.
			foreach (var dataTypeParameter in macro.AllParameters.Where(t => !t.HasValue).OfType<IDataTypeParameter>())
			{
				macroMachineData.InterfaceCandidates.Add(dataTypeParameter);
			}
		}

		private void ApplyMacroCode(IMacroInstruction instruction, System.Text.StringBuilder target)
		{
			var parameters = ReplaceParameters(instruction);
			instruction.Macro.CompiledMacro.Print(target, parameters);
		}

		private IDictionary<string, string> ReplaceParameters(IMacroInstruction instruction)
		{
			// Dictionary.Add throws ArgumentException on a duplicate key, so two parameters that
			// map to the same macro parameter name make printing fail.
			var parameters = new Dictionary<string, string>(StringComparer.Ordinal);

			var parametersWithValue = instruction.AllParameters.Where(t => t.HasValue).ToList();
			// Get instructions per parameter context
			var parametersWithSignatureCorrectionParameter = parametersWithValue
				.OfType<IBSignatureCorrectionParameter>()
				.Where(t => t.NeedsMacroMachineReplacement)
				.ToList();

			// Example: valued parameters P and Q, plus a signature-correction parameter S with a
			// non-default value whose InstructionParameter is P, and another, D, with a default
			// value. The map then gets name(P) mapped to the combined value of P and S, and
			// name(Q) mapped to Q's plain value. S and D get no key of their own, and D
			// contributes nothing at all.
			var parametersWithSwitchendOnMacroMachineReplacement = parametersWithSignatureCorrectionParameter
				.Where(t => !t.Value.IsDefault)
				.ToList();

			// Apply parameters that are switchted on for the replacement value
			foreach (var parameter in parametersWithSwitchendOnMacroMachineReplacement)
			{
				var instructionParameter = parameter.InstructionParameter;
				parameters.Add(m_MacroConvert.GetMacroParameterNameForCode(instructionParameter), m_MacroConvert.GetCombinedValue(instructionParameter, parameter));
			}

			// The switched-on parameters' InstructionParameter is excluded here so the key already
			// added above is not added twice.
			foreach (var parameter in GetParametersWithNormalReplacementMode(parametersWithValue, parametersWithSignatureCorrectionParameter, parametersWithSwitchendOnMacroMachineReplacement.Select(t => t.InstructionParameter)))
			{
				parameters.Add(m_MacroConvert.GetMacroParameterNameForCode(parameter), m_MacroConvert.GetValue(parameter, instruction));
			}

			return parameters;
		}

		/// <summary>
		/// The second argument receives every signature-correction parameter that needs
		/// replacement, not only the switched-on ones. That is why default-valued ones drop out of
		/// the normal mode too. Except uses default equality and also removes duplicates from the
		/// result.
		/// </summary>
		private IEnumerable<IInstructionParameter> GetParametersWithNormalReplacementMode(IEnumerable<IInstructionParameter> allParameters, IEnumerable<IBSignatureCorrectionParameter> parametersWithSwitchendOnMacroMachineReplacement, IEnumerable<IInstructionParameter> interfaceParametersWhichNeedSpecialReplacement)
		{
			var parameterWhichAreHandledSpecial = parametersWithSwitchendOnMacroMachineReplacement.Concat(interfaceParametersWhichNeedSpecialReplacement);

			return allParameters.Except(parameterWhichAreHandledSpecial);
		}

		/// <summary>
		/// Serves both blocks and sections through their common composite interface; children are
		/// visited in the order Instructions yields them, and an empty composite writes nothing.
		/// </summary>
		private void VisitAll(IMacroMachineData macroMachineData, IInstructionComposite composite, IInstructionVisitor<IMacroMachineData, bool> visitor)
		{
			foreach (var instruction in composite.Instructions)
			{
				instruction.Visit(visitor, macroMachineData);
			}
		}
	}
}
