/*
 * Emits two statements that share one native temporary of the SrcType template type.
 * FloatNaturalLogarithm writes that temporary from actual value 0. FloatDivide then writes actual
 * value 1 from the temporary and a real constant. Both statements carry the same Cond, Eno and
 * SrcType settings.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	/// <summary>
	/// Computes the natural log of the input into a temporary, then divides it by the real
	/// constant ln(10). For example, with a constant of 2.302585092994046, ln(100) / ln(10) = 4.605 / 2.303 =
	/// 2.
	/// </summary>
	internal class Log : BaseInstruction
	{
		internal Log(BaseInstructionDependency dependency) : base(dependency)
		{
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			// Requires exactly one template value with a SrcType entry; otherwise it throws before
			// any statement is added.
			if (base.InstructionTemplates.TemplateValueCount != 1 || !base.InstructionTemplates.OperandTypeDict.ContainsKey("SrcType"))
			{
				throw new InvalidOperationException("Incorrect template parameters");
			}
			INativeIdent nativeIdent = this.CompilerTempIdentProvider.GetNativeIdent(base.InstructionTemplates.OperandTypeDict["SrcType"]);
			IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.FloatNaturalLogarithm);
			instructionCompilerStatement.Cond = (base.GenerateEn);
			instructionCompilerStatement.Eno = (base.GenerateEno || base.AutomaticalENOGeneration);
			instructionCompilerStatement.Types = new TypeClass[]
			{
				base.InstructionTemplates.OperandTypeDict["SrcType"]
			};
			// The temporary is wrapped with actual value 0's UId here and with actual value 1's
			// UId in the divide, but both wrappers hold the same native ident.
			instructionCompilerStatement.AddReference(new InstructionCompilerReference(base.ActualValues[0].UId, nativeIdent));
			instructionCompilerStatement.AddReference(base.ActualValues[0]);
			instructionCompilerStatementList.Add(instructionCompilerStatement);
			// Appended second, after the statement that fills the temporary.
			instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.FloatDivide);
			instructionCompilerStatement.Cond = (base.GenerateEn);
			instructionCompilerStatement.Eno = (base.GenerateEno || base.AutomaticalENOGeneration);
			instructionCompilerStatement.Types = new TypeClass[]
			{
				base.InstructionTemplates.OperandTypeDict["SrcType"]
			};
			instructionCompilerStatement.AddReference(base.ActualValues[1]);
			instructionCompilerStatement.AddReference(new InstructionCompilerReference(base.ActualValues[1].UId, nativeIdent));
			// The constant is created with type class 48, independent of SrcType.
			instructionCompilerStatement.AddReference(new InstructionCompilerReference(base.ActualValues[1].UId, this.CreateTempConstantForReal(2.302585092994046, (TypeClass)48)));
			instructionCompilerStatementList.Add(instructionCompilerStatement);
		}
	}
}
