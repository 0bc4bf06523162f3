#region Using Directives
using System;
using System.Collections.Generic;
using PlusOp = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.MC7plus.Internal;
using Siemens.Welrator.PlcLanguages.CrossReference.DOLExternal.Interfaces.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.Diagnostics.Compiler;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	/// <summary>
	/// This class generates the commands for the LEFT instruction on Wstring type
	/// </summary>
	internal class Variant_Get_WString_Left : VariantInstruction
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Variant_Get_WString_Left"/> class.
		/// </summary>
		/// <param name="dependency">The Dependency</param>
		internal Variant_Get_WString_Left(BaseInstructionDependency dependency)
            : base(dependency)
		{
		}

		/// <summary>
		/// Does the actual generation of the statements for an MC7P device.
		/// </summary>
		/// <param name="instructionCompilerStatementList">the list, which contains all commands for the compilation</param>
		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			IInstructionCompilerStatement icarus = null;
			TypeClass typeOutData = (ActualValues[1].Operand as Lang.IdentManager.DOLExternal.Ident.IOperand).Type.TypeClass;
			TypeClass typeLengthData = (ActualValues[2].Operand as Lang.IdentManager.DOLExternal.Ident.IOperand).Type.TypeClass;

			// A single XCHG_LEN_L statement takes the left part; the operand types go in the order
			// length, then output.
			icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOp.XCHG_LEN_L);
			icarus.Types = new TypeClass[] { typeLengthData, typeOutData };
			icarus.Eno = this.GenerateEno || this.AutomaticalENOGeneration;
            // The statement is marked non-interruptible so it runs as one step.
            icarus.NoInterrupt = true;
            icarus.AddReference(ActualValues[2]);
			// Parameter 0 is read through a native indirect pointer at offset 0.
			icarus.AddReference(VariantOrPointerToNativeIndirect(ActualValues[0], 0, true));
			icarus.AddReference(ActualValues[1]);
			instructionCompilerStatementList.Add(icarus);
		}
	}
}
