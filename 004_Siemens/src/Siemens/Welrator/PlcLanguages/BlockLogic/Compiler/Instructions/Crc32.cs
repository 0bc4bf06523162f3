/*
 * Compiles a CALC_CRC32 block call into a single MC7+ statement that has the same shape as the
 * CRC16 and CRC24 statements. GenerateMC7p reads the types of actual values 2 and 3 and has
 * CompilerUtility.GetAutoModeType reduce them to one output type. It then fills a CALC_CRC32
 * statement with that type, the EN condition, the ENO flag and the four actual values. The
 * finished statement is appended to the caller's list.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	using System;
	using System.Collections.Generic;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

	/// <summary>
	/// Compiler-instruction of "instanced" CALC_CRC32
	/// </summary>
	internal class Crc32 : Crc
	{
		/// <summary>
		/// Initializes a new instance of the Crc32 class
		/// </summary>
		/// <param name="dependency">Instruction dependency</param>
		internal Crc32(BaseInstructionDependency dependency) : base(dependency)
		{
		}

		/// <summary>
		/// Instruction specific MC7+ compilation
		/// </summary>
		/// <param name="instructionCompilerStatementList">MC7p statement list</param>
		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			// MC7+:
			//  om[ALLOW_AUTO_MODE]
			//  CALC_CRC32 RET_VAL, #WIDTH, #SEED, VAL

			Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass outputType = TypeClass.VOID;
			// This step needs IOperand operands at ActualValues[2] and [3]. A non-IOperand turns
			// the as-cast into null, and reading Type then throws a NullReferenceException.
			Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandInput1 = (ActualValues[2].Operand as IOperand).Type.TypeClass;
			Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandInput2 = (ActualValues[3].Operand as IOperand).Type.TypeClass;

			List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass> operandTypes = new List<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass>();
			operandTypes.Add(operandInput1);
			operandTypes.Add(operandInput2);
			// Only these two types, index 2 first, feed the choice of output type.
			outputType = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.CompilerUtility.GetAutoModeType(operandTypes);

			IInstructionCompilerStatement calc = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CALC_CRC32);
			calc.Cond = this.GenerateEn;
			// ENO is requested when GenerateEno is set or when automatic ENO generation is active.
			calc.Eno = this.GenerateEno || this.AutomaticalENOGeneration;
			calc.Types = new TypeClass[] { outputType };
			// The references are added as indices 0, 1, 2 and 3, following the operand order in
			// the MC7+ sketch above.
			calc.AddReference(this.ActualValues[0]);
			calc.AddReference(this.ActualValues[1]);
			calc.AddReference(this.ActualValues[2]);
			calc.AddReference(this.ActualValues[3]);
			instructionCompilerStatementList.Add(calc);
		}
	}
}
