/*
 * Adds the interface candidates gathered while macros were printed to the code block's compile
 * interface, choosing a section for each variable. At construction it reads the disable-FOB-split
 * developer setting. It also maps each coded protection id to INPUT, or to INOUT when the id ends
 * in "_T". Process records two facts about the current block: whether it is a FOB, and whether its
 * group is FOB. It then adds every candidate inside one edit session, disposed when the loop ends.
 * It sees only candidates already added to the machine data when it runs.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Flx.Compiler.Plus;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
	internal class BlockVariableProcessor : IBlockProcessor
	{
		private const string TempSuffix = "_T";
		private readonly bool m_IsFobSplitDisabled;
		/// <summary>
		/// Set fresh by each Process call and read by ResolveSection, so one instance holds the
		/// flags of the block processed last.
		/// </summary>
		private bool m_IsFob;
		private bool m_IsFobSplit;
		private readonly IDictionary<string, Section> m_CodedProtectionVariableMap = new Dictionary<string, Section>();

		public BlockVariableProcessor(IFailsafeDevSetting devSettings)
		{
			if (devSettings == null)
			{
				throw new ArgumentNullException("devSettings");
			}

			m_IsFobSplitDisabled = devSettings.IsDeveloperSettingActive(DevelopmentSettings.DisableFobSplit);

			InitializeCodedProtectionMap(CodedProtectionId.GetValues());
		}

		public void Process(IMacroMachineData machineData, IInstructionBlock instructionBlock)
		{
			m_IsFob = machineData.CodeBlock.IsFob;
			m_IsFobSplit = IsFobSplit(machineData.CodeBlock);
			AddInterfaceVariables(machineData);
		}

		private void InitializeCodedProtectionMap(IEnumerable<string> codedProtectionVariables)
		{
			foreach (string codedProtectionVariable in codedProtectionVariables)
			{
				// Add throws if the protection id list holds a duplicate.
				m_CodedProtectionVariableMap.Add(codedProtectionVariable, ResolveProtectionVariableSection(codedProtectionVariable));
			}
		}

		private Section ResolveProtectionVariableSection(string codedProtectionVariable)
		{
			if (!codedProtectionVariable.EndsWith(TempSuffix))
			{
				return Section.INPUT;
			}
			return Section.INOUT;
		}

		private void AddInterfaceVariables(IMacroMachineData macroMachineData)
		{
			using (var interfaceEditSession = macroMachineData.CodeBlock.CompileInterface.CreateEditSession())
			{
				foreach (var dataTypeParameter in macroMachineData.InterfaceCandidates)
				{
					AddToInterface(dataTypeParameter, interfaceEditSession);
				}
			}
		}

		private void AddToInterface(IInstructionParameter parameter, ICompileInterfaceEditSession interfaceEditSession)
		{
			var variableDefinition = GetVariableDefinition(parameter);

			interfaceEditSession.GetOrCreate(variableDefinition);
		}

		private IVariableDefinition GetVariableDefinition(IInstructionParameter parameter)
		{
			// Candidates come from the data-type-parameter filter in the macro printing step; any
			// other parameter type would fail this cast.
			DataType dataType = ((IDataTypeParameter)parameter).DataType;
			IVariableDefinition variableDefinition;
			if (dataType.IsArray)
			{
				variableDefinition = VariableDefinition.CreateArray(parameter.Name, dataType.OperandType, dataType.ArrayBounds, ResolveSection(parameter.Name), VariableSettings.None);
			}
			else
			{
				variableDefinition = VariableDefinition.Create(parameter.Name, dataType.OperandType, ResolveSection(parameter.Name), VariableSettings.None);
			}

			return variableDefinition;
		}

		private Section ResolveSection(string parameterName)
		{
			Section section;
			// Example: a protection id "X_T" in a block whose group is FOB, with splitting
			// enabled, gives TEMP. In a block of another group it gives INOUT, its mapped section,
			// and a plain "X" there gives INPUT. A FOB block with splitting disabled gets INOUT
			// for every protection id. Any name that is not a protection id is INOUT.
			if (m_CodedProtectionVariableMap.TryGetValue(parameterName, out section))
			{
				if (m_IsFob && m_IsFobSplitDisabled)
				{
					return Section.INOUT;
				}

				if (!m_IsFobSplit)
				{
					return section;
				}

				return Section.TEMP;
			}
			return Section.INOUT;
		}

		private bool IsFobSplit(IFBlock fBlock)
		{
			// This is the group check, separate from the block's own IsFob flag used above.
			return fBlock.FBlockExtension.Group == BlockGroup.FOB;
		}
	}
}
