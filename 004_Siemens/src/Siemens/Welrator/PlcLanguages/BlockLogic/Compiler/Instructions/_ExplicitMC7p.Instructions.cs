/*
 * Defines instruction classes that each turn one call's actual values into a single MC7plus
 * compiler statement. Every GenerateMC7p asks PlusStatementsGenerator for a statement with one
 * PlusOperator, usually sets its operand Types, and adds references picked from ActualValues in a
 * fixed, class-specific order. That order decides which actual value fills which operand slot of
 * the statement. Classes that pass a contiguous run of actual values first gather that run into a
 * constant array through ConstArrayPointerReferenceCreator, and afterwards queue the array with
 * CompilerTempIdentProvider to be freed. Each method ends by appending AddSET_RLO and then the EN
 * jump-over sequence to the same list, after its own statement.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Dto;
using Siemens.Welrator.PlcLanguages.Common;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions {

	internal class F_ENCODE_BLOCK_DI : BaseInstruction {
		internal F_ENCODE_BLOCK_DI(BaseInstructionDependency dependency) : base(dependency) {
			// GenerateMC7p dereferences ConstArrayPointerReferenceCreator, so the constructor runs
			// the existence check for it before any code is generated.
			this.CheckConstArrayPointerReferenceCreatorExists();
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			// Takes the 128 values at indices 2 through 129; with index 130 read below, the call
			// needs at least 131 actual values, laid out as 0, 1, the block, then 130.
			IList<IReference> refDataList = ActualValues.GetRange(2, 128);
			// The array element type Lint must stay in step with the first entry of instr.Types
			// below.
			var constDataList = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.Lint, refDataList);
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Encode);
			// The first type matches the constant array's element type; the second is what varies
			// between the sibling classes (Dint here, Dword, Int or Word elsewhere).
			instr.Types = new[] { TypeClass.Lint, TypeClass.Dint};
			// References go in the order 1, constant array, 0, 130, not in index order; reordering
			// them changes which actual value fills each operand slot of the Encode statement.
			instr.AddReference(ActualValues[1]);
			instr.AddReference(new InstructionCompilerReference(0, constDataList));
			instr.AddReference(ActualValues[0]);
			// Index 130 is the first value past the block: 2 + 128 = 130.
			instr.AddReference(ActualValues[130]);
			// The statement is added before the two tail calls, so it precedes the SET_RLO
			// statement and the EN jump-over sequence in the list.
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
			// The constant array is queued for later release instead of being freed here, and only
			// after the statement that references it has been added to the list.
			CompilerTempIdentProvider.AddIdentToBeFreed(constDataList);
		}
	}

	/// <summary>
	/// Same as F_ENCODE_BLOCK_DI but with a 16-value block.
	/// </summary>
	internal class F_ENCODE_BLOCK_DI_16 : BaseInstruction {
		internal F_ENCODE_BLOCK_DI_16(BaseInstructionDependency dependency) : base(dependency) {
			this.CheckConstArrayPointerReferenceCreatorExists();
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			// The block covers indices 2 through 17 (2 + 16 = 18), so the value read after it is
			// index 18 and at least 19 actual values are needed.
			IList<IReference> refDataList = ActualValues.GetRange(2, 16);
			var constDataList = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.Lint, refDataList);
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Encode);
			instr.Types = new[] { TypeClass.Lint, TypeClass.Dint};
			instr.AddReference(ActualValues[1]);
			instr.AddReference(new InstructionCompilerReference(0, constDataList));
			instr.AddReference(ActualValues[0]);
			// Index 18 plays the role that index 130 plays in the 128-value classes.
			instr.AddReference(ActualValues[18]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
			CompilerTempIdentProvider.AddIdentToBeFreed(constDataList);
		}
	}

	/// <summary>
	/// Differs from F_ENCODE_BLOCK_DI only in the second type, Dword.
	/// </summary>
	internal class F_ENCODE_BLOCK_DW : BaseInstruction {
		internal F_ENCODE_BLOCK_DW(BaseInstructionDependency dependency) : base(dependency) {
			this.CheckConstArrayPointerReferenceCreatorExists();
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			IList<IReference> refDataList = ActualValues.GetRange(2, 128);
			var constDataList = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.Lint, refDataList);
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Encode);
			instr.Types = new[] { TypeClass.Lint, TypeClass.Dword};
			instr.AddReference(ActualValues[1]);
			instr.AddReference(new InstructionCompilerReference(0, constDataList));
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[130]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
			CompilerTempIdentProvider.AddIdentToBeFreed(constDataList);
		}
	}

	/// <summary>
	/// 16-value block with Lint elements and Dword as the second type; the trailing value is at
	/// index 18.
	/// </summary>
	internal class F_ENCODE_BLOCK_DW_16 : BaseInstruction {
		internal F_ENCODE_BLOCK_DW_16(BaseInstructionDependency dependency) : base(dependency) {
			this.CheckConstArrayPointerReferenceCreatorExists();
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			IList<IReference> refDataList = ActualValues.GetRange(2, 16);
			var constDataList = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.Lint, refDataList);
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Encode);
			instr.Types = new[] { TypeClass.Lint, TypeClass.Dword};
			instr.AddReference(ActualValues[1]);
			instr.AddReference(new InstructionCompilerReference(0, constDataList));
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[18]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
			CompilerTempIdentProvider.AddIdentToBeFreed(constDataList);
		}
	}

	/// <summary>
	/// Uses Dint array elements and Int as the second type, so the array creation and instr.Types
	/// change together.
	/// </summary>
	internal class F_ENCODE_BLOCK_I : BaseInstruction {
		internal F_ENCODE_BLOCK_I(BaseInstructionDependency dependency) : base(dependency) {
			this.CheckConstArrayPointerReferenceCreatorExists();
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			IList<IReference> refDataList = ActualValues.GetRange(2, 128);
			// Element type Dint must stay in step with the first entry of instr.Types.
			var constDataList = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.Dint, refDataList);
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Encode);
			instr.Types = new[] { TypeClass.Dint, TypeClass.Int};
			instr.AddReference(ActualValues[1]);
			instr.AddReference(new InstructionCompilerReference(0, constDataList));
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[130]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
			CompilerTempIdentProvider.AddIdentToBeFreed(constDataList);
		}
	}

	/// <summary>
	/// 16-value Dint/Int variant; the layout is 0, 1, indices 2 through 17, then 18.
	/// </summary>
	internal class F_ENCODE_BLOCK_I_16 : BaseInstruction {
		internal F_ENCODE_BLOCK_I_16(BaseInstructionDependency dependency) : base(dependency) {
			this.CheckConstArrayPointerReferenceCreatorExists();
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			IList<IReference> refDataList = ActualValues.GetRange(2, 16);
			var constDataList = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.Dint, refDataList);
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Encode);
			instr.Types = new[] { TypeClass.Dint, TypeClass.Int};
			instr.AddReference(ActualValues[1]);
			instr.AddReference(new InstructionCompilerReference(0, constDataList));
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[18]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
			CompilerTempIdentProvider.AddIdentToBeFreed(constDataList);
		}
	}

	/// <summary>
	/// Dint elements with Word as the second type over a 128-value block.
	/// </summary>
	internal class F_ENCODE_BLOCK_W : BaseInstruction {
		internal F_ENCODE_BLOCK_W(BaseInstructionDependency dependency) : base(dependency) {
			this.CheckConstArrayPointerReferenceCreatorExists();
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			IList<IReference> refDataList = ActualValues.GetRange(2, 128);
			var constDataList = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.Dint, refDataList);
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Encode);
			instr.Types = new[] { TypeClass.Dint, TypeClass.Word};
			instr.AddReference(ActualValues[1]);
			instr.AddReference(new InstructionCompilerReference(0, constDataList));
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[130]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
			CompilerTempIdentProvider.AddIdentToBeFreed(constDataList);
		}
	}

	/// <summary>
	/// Dint elements with Word as the second type over a 16-value block.
	/// </summary>
	internal class F_ENCODE_BLOCK_W_16 : BaseInstruction {
		internal F_ENCODE_BLOCK_W_16(BaseInstructionDependency dependency) : base(dependency) {
			this.CheckConstArrayPointerReferenceCreatorExists();
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			IList<IReference> refDataList = ActualValues.GetRange(2, 16);
			var constDataList = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.Dint, refDataList);
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Encode);
			instr.Types = new[] { TypeClass.Dint, TypeClass.Word};
			instr.AddReference(ActualValues[1]);
			instr.AddReference(new InstructionCompilerReference(0, constDataList));
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[18]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
			CompilerTempIdentProvider.AddIdentToBeFreed(constDataList);
		}
	}

	/// <summary>
	/// Emits EncodeOne with Dint as the first type and the second type taken from the operand of
	/// actual value 1.
	/// </summary>
	internal class F_ENCODE_D : BaseInstruction {
		internal F_ENCODE_D(BaseInstructionDependency dependency) : base(dependency) {
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			// Reads the type class from the operand of actual value 1, so the second type follows
			// whatever the caller passed in that position.
			var type = ActualValues[1].Operand.AsIOperand().Type.TypeClass;
			// A Time operand is encoded as Dint and every other type class passes through
			// unchanged; for example Time becomes Dint, while Dint or Word stay as they are.
			if (type == TypeClass.Time) {
				type = TypeClass.Dint;
			}
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.EncodeOne);
			instr.Types = new[] { TypeClass.Dint, type};
			// References go in the order 2, 0, 1; only three actual values are read and no
			// constant array is built.
			instr.AddReference(ActualValues[2]);
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[1]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
		}
	}

	/// <summary>
	/// Same as F_ENCODE_D but with Lint as the first type.
	/// </summary>
	internal class F_ENCODE_L : BaseInstruction {
		internal F_ENCODE_L(BaseInstructionDependency dependency) : base(dependency) {
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			var type = ActualValues[1].Operand.AsIOperand().Type.TypeClass;
			if (type == TypeClass.Time) {
				type = TypeClass.Dint;
			}
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.EncodeOne);
			// Only the first type differs from F_ENCODE_D; the Time-to-Dint mapping of the second
			// type is the same.
			instr.Types = new[] { TypeClass.Lint, type};
			instr.AddReference(ActualValues[2]);
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[1]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
		}
	}

	/// <summary>
	/// Emits GatherOne with the single type Byte and no constant array.
	/// </summary>
	internal class F_GATHER_B : BaseInstruction {
		internal F_GATHER_B(BaseInstructionDependency dependency) : base(dependency) {
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.GatherOne);
			instr.Types = new[] { TypeClass.Byte};
			// Uses the order 2, 0, 1, as in the EncodeOne classes.
			instr.AddReference(ActualValues[2]);
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[1]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
		}
	}

	/// <summary>
	/// Word counterpart of F_GATHER_B; only the type differs.
	/// </summary>
	internal class F_GATHER_W : BaseInstruction {
		internal F_GATHER_W(BaseInstructionDependency dependency) : base(dependency) {
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.GatherOne);
			instr.Types = new[] { TypeClass.Word};
			instr.AddReference(ActualValues[2]);
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[1]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
		}
	}

	/// <summary>
	/// Emits a VarLen statement that carries only actual value 0.
	/// </summary>
	internal class F_GET_D_SIGNATURE : BaseInstruction {
		internal F_GET_D_SIGNATURE(BaseInstructionDependency dependency) : base(dependency) {
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			// Types is left unassigned here, unlike most classes in this file.
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.VarLen);
			instr.AddReference(ActualValues[0]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
		}
	}

	/// <summary>
	/// Emits MulOverflow over Dint with four actual values packed into a constant array.
	/// </summary>
	internal class F_MUL_D : BaseInstruction {
		internal F_MUL_D(BaseInstructionDependency dependency) : base(dependency) {
			this.CheckConstArrayPointerReferenceCreatorExists();
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			// Indices 2 through 5 form the array (2 + 4 = 6), so index 6 is the next value and at
			// least 7 actual values are needed.
			IList<IReference> refDataList = ActualValues.GetRange(2, 4);
			var constDataList = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.Dint, refDataList);
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MulOverflow);
			instr.Types = new[] { TypeClass.Dint};
			// Index 6 is added first, then 0 and 1, and the constant array last.
			instr.AddReference(ActualValues[6]);
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[1]);
			instr.AddReference(new InstructionCompilerReference(0, constDataList));
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
			CompilerTempIdentProvider.AddIdentToBeFreed(constDataList);
		}
	}

	/// <summary>
	/// Lint counterpart of F_MUL_D; the array element type and instr.Types both change to Lint.
	/// </summary>
	internal class F_MUL_L : BaseInstruction {
		internal F_MUL_L(BaseInstructionDependency dependency) : base(dependency) {
			this.CheckConstArrayPointerReferenceCreatorExists();
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			IList<IReference> refDataList = ActualValues.GetRange(2, 4);
			var constDataList = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.Lint, refDataList);
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MulOverflow);
			instr.Types = new[] { TypeClass.Lint};
			instr.AddReference(ActualValues[6]);
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[1]);
			instr.AddReference(new InstructionCompilerReference(0, constDataList));
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
			CompilerTempIdentProvider.AddIdentToBeFreed(constDataList);
		}
	}

	/// <summary>
	/// Emits SubNoOverflow over Dint from four separate actual values, without a constant array.
	/// </summary>
	internal class F_NEG_D : BaseInstruction {
		internal F_NEG_D(BaseInstructionDependency dependency) : base(dependency) {
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SubNoOverflow);
			instr.Types = new[] { TypeClass.Dint};
			// The order is 3, 0, 1, 2: the last actual value goes first.
			instr.AddReference(ActualValues[3]);
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[1]);
			instr.AddReference(ActualValues[2]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
		}
	}

	/// <summary>
	/// Lint counterpart of F_NEG_D, with the same reference order.
	/// </summary>
	internal class F_NEG_L : BaseInstruction {
		internal F_NEG_L(BaseInstructionDependency dependency) : base(dependency) {
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SubNoOverflow);
			instr.Types = new[] { TypeClass.Lint};
			instr.AddReference(ActualValues[3]);
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[1]);
			instr.AddReference(ActualValues[2]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
		}
	}

	/// <summary>
	/// Emits OrMask without Types and without a constant array, in the order 3, 0, 1, 2.
	/// </summary>
	internal class F_OR_B : BaseInstruction {
		internal F_OR_B(BaseInstructionDependency dependency) : base(dependency) {
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.OrMask);
			instr.AddReference(ActualValues[3]);
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[1]);
			instr.AddReference(ActualValues[2]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
		}
	}

	/// <summary>
	/// OrMask over Dint with eight actual values packed into a constant array and six references in
	/// total.
	/// </summary>
	internal class F_OR_D : BaseInstruction {
		internal F_OR_D(BaseInstructionDependency dependency) : base(dependency) {
			this.CheckConstArrayPointerReferenceCreatorExists();
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			// Indices 3 through 10 form the array (3 + 8 = 11), leaving 11 and 12 after it, so at
			// least 13 actual values are needed.
			IList<IReference> refDataList = ActualValues.GetRange(3, 8);
			var constDataList = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.Dint, refDataList);
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.OrMask);
			instr.Types = new[] { TypeClass.Dint};
			// The order is 0, 12, 1, 2, constant array, 11; index 12 is placed second while 11
			// comes last.
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[12]);
			instr.AddReference(ActualValues[1]);
			instr.AddReference(ActualValues[2]);
			instr.AddReference(new InstructionCompilerReference(0, constDataList));
			instr.AddReference(ActualValues[11]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
			// Queued for release after the referencing statement is in the list, as in the block
			// encode classes.
			CompilerTempIdentProvider.AddIdentToBeFreed(constDataList);
		}
	}

	/// <summary>
	/// Emits Dup over Bool with actual values 0 through 4 added in plain index order.
	/// </summary>
	internal class F_PROPAGATE_B : BaseInstruction {
		internal F_PROPAGATE_B(BaseInstructionDependency dependency) : base(dependency) {
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
			var instr = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Dup);
			instr.Types = new[] { TypeClass.Bool};
			instr.AddReference(ActualValues[0]);
			instr.AddReference(ActualValues[1]);
			instr.AddReference(ActualValues[2]);
			instr.AddReference(ActualValues[3]);
			instr.AddReference(ActualValues[4]);
			instructionCompilerStatementList.Add(instr);
			this.AddSET_RLO(instructionCompilerStatementList);
			this.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
		}
	}
}
