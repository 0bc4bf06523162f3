using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Compiler
{
	/// <summary>
	/// Generates plus statements for instructions.
	/// </summary>
	[PublicUse]
	public interface IInstructionCompiler
	{
		/// <summary>
		/// Initializes the instruction compiler.
		/// </summary>
		/// <param name="compileUnit">The compile unit.</param>
		void Init(ICompileUnit compileUnit);

		/// <summary>
		/// Initializes the instruction compiler.
		/// </summary>
		/// <param name="compileUnit">The compile unit.</param>
		/// <param name="debugRequestOptimizer">The debug request optimizer.</param>
		/// <param name="plusStatementsGenerator">The plus statements generator.</param>
		void Init(ICompileUnit compileUnit, IDebugRequestOptimizer debugRequestOptimizer, IPlusStatementsGeneratorBase plusStatementsGenerator);

		/// <summary>
		/// Appends the statements of an instruction to the statement list.
		/// </summary>
		void Append(IList<IPlusStatement> statementList, IReference instructionReference, bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent, IReference instance, IList<int> formalUIds, IList<IReference> actualValues, int elementId, int templateValueUId, int templateValueNetId);

		/// <summary>
		/// Appends the statements of an instruction to the statement list.
		/// </summary>
		void Append(IList<IPlusStatement> statementList, IReference instructionReference, bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent, IReference instance, IList<IReference> actualValues, int elementId, int templateValueUId, int templateValueNetId);

		/// <summary>
		/// Appends the statements of an instruction to the statement list.
		/// </summary>
		void Append(IList<IPlusStatement> statementList, IReference instructionReference, bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent, IReference instance, IList<IReference> actualValues, int elementId, int templateValueUId);

		/// <summary>
		/// Appends the statements of an instruction to the statement list.
		/// </summary>
		[Obsolete("Use Append(... ITemplateValuesForInstructionCompiler templateValues ...) instead.", true)]
		void Append(IList<IPlusStatement> statementList, InstructionEnum instruction, bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent, IReference instance, IDictionary<string, object> templateValues, IList<IReference> actualValues, int elementId);

		/// <summary>
		/// Appends the statements of an instruction to the statement list.
		/// </summary>
		void Append(IList<IPlusStatement> statementList, InstructionEnum instruction, bool generateEn, IReference enIdent, bool generateEno, IReference enoIdent, IReference instance, ITemplateValuesForInstructionCompiler templateValues, IList<IReference> actualValues, int elementId);

		/// <summary>
		/// Gets a new instance for template values.
		/// </summary>
		/// <returns>The new template values instance.</returns>
		ITemplateValuesForInstructionCompiler GetNewInstanceForTemplateValues();
	}
}
