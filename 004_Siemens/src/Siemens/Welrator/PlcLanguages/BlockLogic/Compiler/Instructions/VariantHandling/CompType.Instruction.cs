using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.VariantHandling
{
	internal class CompType : BaseInstruction
	{
		private const string typeOldOldKey = "src_type";
		private const string typeOldNewKey = "SrcType";
		private const string operationKey = "relation";

		///<summary>
		/// Constructor
		///</summary>
		///<param name="dependency">Instruction dependencies</param>
		public CompType(BaseInstructionDependency dependency):base(dependency)
		{}

		/// <summary>
		/// Translates the type comparison into an Eq or Ne instruction once the templates are
		/// rewritten to the key names those instructions expect.
		/// </summary>
		internal override void Append(IList<IPlusStatement> statementList, int elementId)
		{
			// Exactly two template values are required, along with the old-style source-type key
			// and the relation; anything else is rejected before the templates are changed.
			if (InstructionTemplates.TemplateValueCount != 2 ||
				!InstructionTemplates.OperandTypeDict.ContainsKey(typeOldOldKey) ||
				!InstructionTemplates.OperationDict.ContainsKey(operationKey))
			{
				throw new InvalidOperationException("Incorrect template parameters");
			}

			// Order matters: the key is renamed and the relation read before it is removed, and
			// only after that is the implementing instruction built on the changed templates.
			ReplaceTypeKey();
			Condition conditionOperationValue = InstructionTemplates.OperationDict[operationKey];
			DeleteOperationValue();

			BaseInstruction implementingInstruction = GetImplementingInstruction(conditionOperationValue);
			implementingInstruction.Append(statementList, elementId);

			// Temps are released as of the last emitted statement; an empty list leaves them
			// allocated.
			FreeAllTemps(statementList, implementingInstruction);
		}

		private BaseInstruction GetImplementingInstruction(Condition operationValue)
		{
			BaseInstruction instruction = null;
			switch (operationValue)
			{
				// U gives equality and UN gives inequality; any other relation throws.
				case Condition.U:
					instruction = new Eq(Dependency);
					break;
				case Condition.UN:
					instruction = new Ne(Dependency);
					break;
				default:
					throw new NotImplementedException(string.Format("CompType can not handle operation '{0}'.", operationValue));
			}
			return instruction;
		}

		/// <summary>
		/// Removes previously added src type operand from operand type collection, 
		/// because it is included in the instruction templates.
		/// Must be called before GetImplementingInstruction.
		/// </summary>
		private void DeleteOperationValue()
		{
			InstructionTemplates.OperationDict.Remove(operationKey);
		}

		/// <summary>
		/// Replaces previously added src type operand key with correct key,
		/// so instruction template can find the correct key;
		/// When key is not present in dictionary, nothing will be done.
		/// Must be called before GetImplementingInstruction. 
		/// </summary>
		private void ReplaceTypeKey()
		{
			if (InstructionTemplates.OperandTypeDict.ContainsKey(typeOldOldKey))
			{
				// Both the type dictionary and the software-type dictionary are moved to the new
				// key, so they stay in step.
				InstructionTemplates.OperandTypeDict[typeOldNewKey] = InstructionTemplates.OperandTypeDict[typeOldOldKey];
				InstructionTemplates.OperandSoftwareTypeDict[typeOldNewKey] = InstructionTemplates.OperandSoftwareTypeDict[typeOldOldKey];
				InstructionTemplates.OperandTypeDict.Remove(typeOldOldKey);
				InstructionTemplates.OperandSoftwareTypeDict.Remove(typeOldOldKey);
			} 
		}

		/// <summary>
		/// Left empty on purpose: Append hands code generation to Eq or Ne.
		/// </summary>
		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
		}

		private static void FreeAllTemps(IList<IPlusStatement> statementList, BaseInstruction baseInstruction)
		{
			if (statementList.Count > 0)
			{
				IPlusStatement lastStatement = statementList[statementList.Count-1];
				baseInstruction.CompilerTempIdentProvider.FreeUsedNatives(lastStatement);
			}
		}
	}
}
