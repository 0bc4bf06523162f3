/*
 * Holds the code generator for the one-operand float instructions. Sin, Cos, Tan, Asin, Acos,
 * Atan, Frac, Sqr, Sqrt, Exp and Ln each inherit GenerateMC7p unchanged, and it maps the runtime
 * type of this to a PlusOperator. It emits one statement whose only type is the template's
 * value_type. Cond follows GenerateEn, and Eno is set when GenerateEno or AutomaticalENOGeneration
 * is on. Actual value 1 is added before actual value 0.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	internal class FloatInstruction : BaseInstruction
	{
		internal FloatInstruction(BaseInstructionDependency dependency) : base(dependency)
		{
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			// A template with zero or two values, or without a value_type entry, throws before any
			// statement is added.
			if (base.InstructionTemplates.TemplateValueCount != 1 || !base.InstructionTemplates.OperandTypeDict.ContainsKey("value_type"))
			{
				throw new InvalidOperationException("Incorrect template parameters");
			}
			PlusOperator plusOperator;
			if (this is Sin)
			{
				plusOperator = PlusOperator.FloatSin;
			}
			else if (this is Cos)
			{
				plusOperator = PlusOperator.FloatCos;
			}
			else if (this is Tan)
			{
				plusOperator = PlusOperator.FloatTan;
			}
			else if (this is Asin)
			{
				plusOperator = PlusOperator.FloatArcsin;
			}
			else if (this is Acos)
			{
				plusOperator = PlusOperator.FloatArccos;
			}
			else if (this is Atan)
			{
				plusOperator = PlusOperator.FloatArctan;
			}
			else if (this is Frac)
			{
				plusOperator = PlusOperator.FloatFractional;
			}
			else if (this is Sqr)
			{
				plusOperator = PlusOperator.FloatSquare;
			}
			else if (this is Sqrt)
			{
				plusOperator = PlusOperator.FloatSquareroot;
			}
			else if (this is Exp)
			{
				plusOperator = PlusOperator.FloatExponent;
			}
			else
			{
				// Reached for any other runtime type, including a plain FloatInstruction, so a new
				// subclass needs its own branch in this chain.
				if (!(this is Ln))
				{
					throw new InvalidOperationException("Unknown float instruction");
				}
				plusOperator = PlusOperator.FloatNaturalLogarithm;
			}
			IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(plusOperator);
			instructionCompilerStatement.Cond = (base.GenerateEn);
			instructionCompilerStatement.Eno = (base.GenerateEno || base.AutomaticalENOGeneration);
			instructionCompilerStatement.Types = new TypeClass[]
			{
				base.InstructionTemplates.OperandTypeDict["value_type"]
			};
			instructionCompilerStatement.AddReference(base.ActualValues[1]);
			instructionCompilerStatement.AddReference(base.ActualValues[0]);
			instructionCompilerStatementList.Add(instructionCompilerStatement);
		}
	}
}
