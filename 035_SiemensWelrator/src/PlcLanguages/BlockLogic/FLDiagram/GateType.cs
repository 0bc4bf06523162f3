using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram
{
	/// <summary>This enumerator defines the gate types that occur in the FLGateBlock, and which are identical to the 
	///          predefined blocks in IEC 1131-3 plus some additional gate types (e.g. the labels of OB jump functions 
	///          have their own gate type LABEL). The table below represents the FLGateBlock document in complete detail:
/////////////////////////////////////////////////////////////
//   .--------------------------------------------------------------------------.
//   |          | Feature                                                       |
//   | Gate     +-----------------------------+----------------------+----------+
//   | type     |Execution                    | Enables              | Outputs  |
//   +----------+-----------------------------+----------------------+----------+
//   | A        | And                         | -                    | -        |
//   | O        | Or                          | -                    | -        |
//   | X        | Exclusive Or                | -                    | -        |
//   | NOT      | Not                         | -                    | -        |
//   | RS       | Reset dominant SR Flipflop  | -                    | Q1       |
//   | SR       | Set dominant SR Flipflop    | -                    | Q1       |
//   | CUD      | Count up,down with Up/Down  | Q_UP,Q_DOWN          | CV       |
//   | CU       | Count up with Up count      | Q_UP                 | CV       |
//   | CD       | Count down with Down count  | Q_DOWN               | CV       |
//   | MOVE     | Move source to destination  | variants Move_Type   | MOVE_OUT1|
//   | NEG      | Negate operand (two's compl)| variants Neg_Type    | -        |
//   | INV      | Invert operand              | variants Inv_Type    | -        |
//   | SIN/COS/ | Trigonometric functions     | variants Kiner_Type  | -        |
//   | TAN/ASIN |(Sine,Cosine,..,Arc-Tangens) |                      |          |
//   | ABS      | Absolute value              | variants Abs_Type    | -        |
//   | SQR/SQRT | Square, Square root         | variants Kiner_Type  | -        |
//   | LN/EXP   | Logarithm, Exponential      | variants Kiner_Type  | -        |
//   | ANINPUTS | Concatenate in./out. values | variants AnInput_Type| AnInput_Out|
//   | ADD      | Addition                    | variants Arith_Type  | Arith_Out|
//   | SUB      | Subtraction                 | variants Arith_Type  | Arith_Out|
//   | MUL      | Multiplication              | variants Arith_Type  | Arith_Out|
//   | DIV      | Division                    | variants Arith_Type  | Arith_Out|
//   | MOD      | Modulo                      | variants Arith_Type  | Arith_Out|
//   | EXPT     | Power / Exponent            | variants Arith_Type  | Arith_Out|
//   | RL/RR    | Rotate left/Rotate right    | variants Arith_Type  | Arith_Out|
//   | SHL/SHR  | Shift left/Shift right      | variants Arith_Type  | Arith_Out|
//   | AND      | Logic AND                   | variants Arith_Type  | Arith_Out|
//   | OR       | Logic OR                    | variants Arith_Type  | Arith_Out|
//   | XOR      | Logic exclusiveOR           | variants Arith_Type  | Arith_Out|
//   | MIN/MAX  | Minimum, Maximum            | variants Arith_Type  | Arith_Out|
//   | CONCAT   | Concatenate in.strings      | variants AnInput_Type| AnInput_Out|
//   | EQ       | Comparison: IN1 =  IN2      | variants Compare_Type| -        |
//   | NE       | Comparison: IN1 <> IN2      | variants Compare_Type| -        |
//   | GT       | Comparison: IN1 >  IN2      | variants Compare_Type| -        |
//   | LT       | Comparison: IN1 <  IN2      | variants Compare_Type| -        |
//   | GE       | Comparison: IN1 >= IN2      | variants Compare_Type| -        |
//   | LE       | Comparison: IN1 <= IN2      | variants Compare_Type| -        |
//   | C        | Coil                        | -                    | -        |
//   | NC       | Coil, negated               | -                    | -        |
//   | R        | Reset operand (to 0)        | -                    | -        |
//   | S        | Set operand (to 1)          | -                    | -        |
//   | SCRn     | Set counter                 | 1-8                  | -        |
//   | TPn      | Pulse timer                 | 1, 3-7               | -        |
//   | TONn     | On-delay timer              | 1-7                  | -        |
//   | TOFn     | Off-delay timer             | 1, 3-7               | -        |
//   | TONRn    | Retentive on-delay timer    | 1-7                  | -        |
//   | SAVENAME | Save NAME and FC no. in RD 0| -                    | -        |
//   | JUMP     | Jump                        | -                    | -        |
//   | JUMPN    | Jump if operand is negative | -                    | -        |
//   | SAVE     | Save RLO in RLO memory      | -                    | -        |
//   | ILLOP    | Jump on illegal operation   | -                    | -        |
//   | OPEN     | Open network branch (from SAVE)| -                 | -        |
//   | LABEL    | OB jump function label      | -                    | -        |
//   | AS       | Transfer of values to OB80  | -                    | -        |
//   | MCRA     | Master Control Relay Active | -                    | -        |
//   | MCRD     | Master Control Relay Deactive| -                   | -        |
//   | MCR(     | Open master control relay area| -                  | -        |
//   | MCR)     | Close master control relay area| -                 | -        |
//   |          |                             |                      |          |
//   .--------------------------------------------------------------------------.
/////////////////////////////////////////////////////////////
	/// </summary>

	[PublicUse]
    public enum GateType
    {
		/// <summary> AND </summary>
		A,

		/// <summary> OR </summary>
		O,

		/// <summary> eXclusive OR </summary>
		X,

		/// <summary> NOT </summary>
		Not,

		/// <summary></summary>
		Sr,
		
		/// <summary> </summary>
		Rs,
		
		/// <summary> </summary>
		Sp,
		
		/// <summary> </summary>
		Se,
		
		/// <summary> </summary>
		Sd,
		
		/// <summary> </summary>
		Ss,
		
		/// <summary> </summary>
		Sf,
		
		/// <summary> Count up/down</summary>
		Cud,

		/// <summary> Count up/down</summary>
		Cu,

		/// <summary> Count up/down</summary>
		Cd,

		/// <summary> Move </summary>
		Move,

		/// <summary> MoveBox with DO-PLUS </summary>
		S_Move,

		/// <summary> Negate </summary>
		Neg,

		/// <summary> Invert </summary>
		Inv,

		/// <summary> Trigonometric functions (sine) </summary>
		Sin,

		/// <summary> Trigonometric functions (cosine) </summary>
		Cos,

		/// <summary> Trigonometric functions (tangens) </summary>
		Tan,

		/// <summary> Trigonometric functions, inverse (Arc-sine) </summary>
		Asin,

		/// <summary> Trigonometric functions, inverse (Arc-cosine) </summary>
		Acos,

		/// <summary> Trigonometric functions, inverse (Arc-tangens) </summary>
		Atan,

		/// <summary> Absolute value </summary>
		Abs,

		/// <summary> Square </summary>
		Sqr,

		/// <summary> Square root </summary>
		Sqrt,

		/// <summary> Logarithm </summary>
		Ln,

		/// <summary> Exponentiation </summary>
		Exp,

		/// <summary> Get Fraction </summary>
		Frac,

		/// <summary> Byte order conversion </summary>
		Swap,

		/// <summary> Integer to BCD </summary>
		Convert,

		/// <summary> Get the next higher absolute integer value (is the D-PLUS (general) instruction to convert a Real to a word) </summary>
		Ceil,

		/// <summary> Get the next smaller absolute integer value (is the D-PLUS (general) instruction to convert a Real to a word) </summary>
		Floor,

		/// <summary> round mathematical (towards 0)</summary>
		Round,
	
		/// <summary> Get integer part (Truncate towards zero) (is the S-PLUS instruction to convert a Real to a word) </summary>
		Trunc,
		
		/// <summary> TIME-CONVERT-function </summary>
		T_CONV,

		/// <summary> Convert (to) STRING function </summary>
		StringConvert,

		/// <summary> Unify the operands (plus/minus) </summary>
		Add,

		/// <summary> </summary>
		Sub,

		/// <summary> </summary>
		Mul,

		/// <summary> </summary>
		Div,

		/// <summary> Modulo : After the operation only the remainder of the division is in ACCU 1-L. Applies for integers only. </summary>
		Mod,

		/// <summary> exponentiation: ACCU2 Am ACCU1 </summary>
		Expt,		

		/// <summary> Rotate left </summary>
		Rl,

		/// <summary> Rotate right </summary>
		Rr,
        
		/// <summary> Rotate left under ACCU 1 </summary>
		Rla,

		/// <summary> Rotate right under ACCU 1 </summary>
		Rra,
        
		/// <summary> Shift left </summary>
		Shl,
        
		/// <summary> Shift right</summary>
		Shr,

		/// <summary> </summary>
        And,
		
		/// <summary> </summary>
        Or,
		
		/// <summary> </summary>
        Xor,
		
		/// <summary> </summary>
        Min,
        
		/// <summary> </summary>
		Max,

		/// <summary> </summary>
		Concat,

		/// <summary> </summary>
		Find,

		/// <summary> </summary>
		Left,

		/// <summary> LSTRING-function </summary>
		Right,

		/// <summary> Equal </summary>
        Eq,
		
		/// <summary> Not equal</summary>
        Ne,
		
		/// <summary> Greater than</summary>
        Gt,
		
		///<summary>Less than</summary>
        Lt,
		
		///<summary>Greater than or equal</summary>
        Ge,
		
		///<summary>Less Than or equal</summary>
		Le,

		/// <summary>the emitter of a floating path contact</summary>
		PContact,

		/// <summary>the emitter of a falling path contact</summary>
		NContact,

		/// <summary>the emitter of a rising function block contact</summary>
		PBox,

		/// <summary>the emitter of a falling function block contact</summary>
		NBox,

		/// <summary>output of a rising path coil</summary>
		PCoil,

		/// <summary>output of a falling path coil</summary>
		NCoil,

		/// <summary>combination gate for a contact: emitter + wire </summary>
		Contact,

		/// <summary>coil</summary>
		Coil,

		/// <summary>SCOIL</summary>
		SCoil,

		/// <summary>RCOIL</summary>
		RCoil,

		/// <summary>ResetIECTimerCoil</summary>
		ResetIECTimerCoil,

		/// <summary>TP</summary>
		CoilTP,

		/// <summary>TimerOnDelayCoil</summary>
		CoilTON,
		
		/// <summary>TimerOffDelayCoil</summary>
		CoilTOF,
		
		/// <summary>TimerOnDelayRetentive</summary>
		CoilTONR,
		
		/// <summary> CUCOIL</summary>
		CuCoil,
		
		/// <summary> CDCOIL</summary>
		CdCoil,

		/// <summary> SPCOIL</summary>
		SpCoil,

		/// <summary> SECOIL</summary>
		SeCoil,

		/// <summary> SDCOIL</summary>
		SdCoil,

		/// <summary> SSCOIL</summary>
		SsCoil,

		/// <summary> SFCOIL</summary>
		SfCoil,

		/// <summary> SETSIN_SC_CYC5MS_ACTCYC2MS</summary>
		ScCoil,

		/// <summary> PSC</summary>
		PtCoil,

		/// <summary> SAV </summary>
		Save,

		/// <summary> </summary>
		Jump,

		/// <summary> </summary>
		JumpNot,

		/// <summary> Save FlowControl coil</summary>
		SvCoil,

		/// <summary> </summary>
		IlCoil,

		/// <summary> </summary>
		TrCoil,

		/// <summary> </summary>
		WCoil,

		/// <summary> </summary>
		Return,

		/// <summary> return 0 </summary>
		ReturnFalse,

		/// <summary> return 1 </summary>
		ReturnTrue,

		/// <summary> return a value to caller</summary>
		ReturnValue,

		/// <summary> </summary>
		McrOpen,

		/// <summary> </summary>
		McrClose,

		/// <summary> </summary>
		Mcra,

		/// <summary> </summary>
		Mcrd,

		/// <summary> brach </summary>
		Openbranch,

		/// <summary> Provisional data block opening </summary>
		OpenDB,

		/// <summary> Provisional data image area opening </summary>
		OpenDI,

		/// <summary> fault indicator </summary>
		FcCoil,

		/// <summary> a dynamic call a function block or a function </summary>
		CallBox,

		/// <summary> </summary>
		Limit,

		/// <summary> </summary>
		Sel,

		/// <summary> </summary>
		Mux,

		/// <summary> </summary>
		Demux,

		/// <summary> assignment of the result of a comparison in case of equality</summary>
		EqFlag,

		/// <summary> assignment of the result of a comparison in case of inequality</summary>
		NeFlag,

		/// <summary> assignment of the result of a comparison if greater</summary>
		GtFlag,

		/// <summary> assignment of the result of a comparison if lower</summary>
		LtFlag,

		/// <summary> assignment of the result of a comparison if greater or equal</summary>
		GeFlag,

		/// <summary> assignment of the result of a comparison if lower or equal</summary>
		LeFlag,

		/// <summary> assignment of the unordered flag (used for floating point comparison)</summary>
		UoFlag,

		/// <summary> </summary>
		BrFlag,
      
		/// <summary> assigment of the result of the instruction flags to a bool variable</summary>
		OvFlag,

		/// <summary> assigment of the result of the instruction flags to a bool variable</summary>
		OsFlag,

		/// <summary> Limit check</summary>
		InRange,

		/// <summary> </summary>
		FieldRead,

		/// <summary> </summary>
		FieldWrite,

		/// <summary> </summary>
		Scale,

		/// <summary> </summary>
		Normalize,

		/// <summary> </summary>
		Mid,

		/// <summary> </summary>
		Replace,

		/// <summary> </summary>
		Delete,

		/// <summary> </summary>
		Insert,

		/// <summary> </summary>
		OK,

		/// <summary> </summary>
		NOT_OK,

		/// <summary> </summary>
		Inc,

		/// <summary> </summary>
		Dec,

		/// <summary> </summary>
		MoveBlockI,

		/// <summary> </summary>
		MoveBlockU,

		/// <summary> </summary>
		FillBlockI,

		/// <summary> </summary>
		FillBlockU,

		/// <summary> </summary>
		Calc,

		/// <summary></summary>
		SwitchGate,

		/// <summary></summary>
		JmpList,

		/// <summary>Checks whether an integer is outside a specified range i.e. if the integer is lower than the specified lower limit or greater than the upper limit.</summary>
		OutRange,

		/// <summary>allows to set a specific bit in an bit field</summary>
		SBitfield,

		/// <summary>allows to reset a specific bit in an bit field</summary>
		RBitfield,

		/// <summary>TP-Timer </summary>
		TP,

		/// <summary>TON-Timer</summary>
        TON,

		/// <summary>TOF-Timer</summary>
		TOF,

		/// <summary>TONR-Timer</summary>
		TONR,

		/// <summary>CTU-Counter</summary>
        CTU,

		/// <summary>CTD-Counter</summary>
        CTD,

		/// <summary>CTUD-Counter</summary>
		CTUD,

		/// <summary> </summary>
		Enco,

		/// <summary> </summary>
		Deco,
		
		/// <summary>LengthBox</summary>
		Len,
		
		/// <summary>Convert (from) STRING function </summary>
		S_Conv,

		/// <summary>TimeSub (subtract a time value from a time value)</summary>
		T_Sub,

		/// <summary>TimeAdd (add a time value to a time value)</summary>
		T_Add,

		/// <summary>Calculates the difference between two dates or date and time values.</summary>
		T_Diff,

		/// <summary>Create a DT value from a Date and a Time of Day</summary>
        T_Combine,

		/// <summary>LADTabClause</summary>
		Tab,
		
		/// <summary> </summary>
		TabOperand,

		/// <summary> </summary>
		TabOpenbranch,
		
		/// <summary></summary>
		Nop,
		
		/// <summary>signal flow</summary>
		Wire,

		/// <summary> </summary>
		GetError,

		/// <summary> </summary>
		GetErrorID,

		/// <summary> </summary>
		ConvertRoot,

		/// <summary>LoopRefGate</summary>
        LREFGate,
        
		/// <summary>typesafe and polymorphic function box call</summary>
        PolymorphicCallBoxGate,
        
		/// <summary>polymorphic function box call without ENO</summary>
        PolymorphicNoENOCallBoxGate,

		/// <summary>returns the result of comparison of two strings</summary>
		S_Comp,

		/// <summary>returns the result of comparison of two timer values</summary>
		T_Comp,

		/// <summary>returns the maximum size</summary>
		MAX_LEN,
		
		/// <summary> returns the runtime in a timer value</summary>
		Runtime,

		/// <summary> returns the block name of a parameter</summary>
		GetBlockName,		

		/// <summary> is_array</summary>
		IS_ARRAY, 

		/// <summary> is_null</summary>
		IS_NULL, 

		/// <summary> not_null</summary>
		NOT_NULL, 

		/// <summary> eq_type</summary>
		EQ_Type, 

		/// <summary> eq_typeofdb</summary>
		EQ_TypeOfDB, 

		/// <summary> eq_elemtype</summary>
		EQ_ElemType, 

		/// <summary></summary>
		NE_Type, 

		/// <summary></summary>
		NE_TypeOfDB, 

		/// <summary></summary>
		NE_ElemType, 

		/// <summary></summary>
		CountOfElements,		

		/// <summary> variantget</summary>
		VariantGet, 

		/// <summary> variantput</summary>
		VariantPut,

		/// <summary> assignment_attempt</summary>
		AssignmentAttempt,
		
		/// <summary></summary>
		Joker,

		/// <summary> lower bound of element/array</summary>
		Lower_Bound,

		/// <summary> upper bound of element/array</summary>
		Upper_Bound,

		/// <summary> scatter</summary>
		Scatter,

        /// <summary> scatter_blk</summary>
        Scatter_Blk,
             
        /// <summary> gather</summary>
        Gather,

        /// <summary> gather_blk</summary>
        Gather_Blk,

		/// <summary>Undefined</summary>
		Undef,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		BE = 198,
		NegConnection = 199,
		e_Scale = 200,
		// Members the safety parts (050, 053-055, 060, 064, 073) name, from the gate sets of their versions (classic
		// trees, F-know-how, signature, editors); free values after the last one.
		ADK = 201, AND = 202, AssignLogicalOperation = 203, AssignReset = 204, AssignSet = 205, BinaryInputMasked = 206,
		BlockEnd = 207, BooleanFunction = 208, CALL = 209, CALLGET = 210, CG_COIL = 211, CG_IDENTLABEL = 212,
		CG_JMP = 213, CG_JMPC = 214, CG_JMPCN = 215, CG_TAB = 216, CG_TABOUT = 217, CMP_EQ = 218,
		CMP_GE = 219, CMP_GT = 220, CMP_LE = 221, CMP_LT = 222, CMP_NE = 223, CNOT = 224,
		COIL_RES = 225, COIL_SET = 226, CONV = 227, CONVERT = 228, CWSTR = 229, Call = 230,
		CallBoxFC = 231, CallFB4d = 232, CallFC = 233, CallMacroOperator = 234, CallNodeType = 235, CallOne = 236,
		Cast = 237, CastFromBool = 238, Comment = 239, CommentInputMasked = 240, CommentOr = 241, ComparatorOperator = 242,
		CompilerMacro = 243, Conditional = 244, Connector = 245, ConnectorInput = 246, Conv = 247, Conversion = 248,
		ConvertBCD = 249, ConvertFixPoint = 250, Converter = 251, Cycle = 252, Cycle_Ext = 253, Differentiate = 254,
		Differentiate_Ext = 255, ENO = 256, EN_CHK = 257, EN_ENO = 258, EdgeAccessN = 259, EdgeAccessP = 260,
		F2F = 261, FHWS = 262, F_GATE_OFFSET_OVERFLOW = 263, FallingEdge = 264, FieldAccess = 265, FillBlk = 266,
		FunctionCall = 267, GateA = 268, GateC = 269, GateFL_Call = 270, GateFL_Jump = 271, GateFL_SetLabel = 272,
		GateJC = 273, GateJMP = 274, GateJR = 275, GateLibOpStart = 276, GateLibOpStop = 277, GateTabOp = 278,
		GateTabStart = 279, Gate_FL_CallExternalBlock = 280, Gatein = 281, GenericInterface = 282, IEC_CONVERSION_REAL_TO_INT = 283, INLINE = 284,
		INP_CHARS_TO_STRING = 285, INTERF = 286, INVALID = 287, IfNodeType = 288, ImplicitConversion = 289, InputOutput = 290,
		Integrate = 291, Integrate_Ext = 292, Invert = 293, JUMPIF = 294, Jmp = 295, JmpN = 296,
		JmpW = 297, Jmpn = 298, Jpn = 299, JumpN = 300, Jump_Ext = 301, L = 302,
		LABEL = 303, LADRestore = 304, Label = 305, LabelPeabDestination = 306, LabelPeabLabel = 307, Leave = 308,
		LibCallBlock = 309, LogicOperation = 310, LogicRLAB = 311, LogicRLABN = 312, LogicRLTAB = 313, LogicRLTEI = 314,
		LogicRLotov = 315, LogicRLotunn = 316, Loop = 317, MACRO = 318, MOVE = 319, MOVER = 320,
		MarkerInstruction = 321, Merge = 322, MoveBlk = 323, MoveBlkVariant = 324, Multiroot = 325, NEGTRC = 326,
		NEW = 327, NEWES = 328, NegCoil = 329, NegEdge = 330, NegEdge2 = 331, NegatedAnd = 332,
		NegatedAssignLogicalOperation = 333, NegatedAssignReset = 334, NegatedAssignSet = 335, NegatedConnector = 336, NegatedConversion = 337, NegatedFallingEdge = 338,
		NegatedOr = 339, NegatedOutputValve = 340, NegatedRisingEdge = 341, NegatedRsTrigReset = 342, NegatedRsTrigSet = 343, NegatedSrTrigReset = 344,
		NegatedSrTrigSet = 345, NegatedTransfer = 346, NegatedTransferContainer = 347, NegatedXor = 348, Negative = 349, None = 350,
		OPERAND = 351, OR = 352, OUT_STRING_TO_CHARS = 353, Operation = 354, OperationsNodeType = 355, OrByte = 356,
		Other = 357, OutputValve = 358, OvBit = 359, POSTRC = 360, Pcall = 361, PointExtendedOutput = 362,
		PointInput = 363, PointOutput = 364, PosEdge = 365, PosEdge2 = 366, QuantityAccess = 367, QuantityAccessInvert = 368,
		REQG = 369, RESET = 370, RS = 371, RSFlipFlop = 372, RSTrigReset = 373, RSTrigSet = 374,
		RT = 375, RTB = 376, RTC = 377, RTU = 378, Rcoil = 379, Reset = 380,
		Ret = 381, RisingEdge = 382, SET = 383, SPA = 384, SPB = 385, SR = 386,
		SRFlipFlop = 387, SRTrigReset = 388, SRTrigSet = 389, Scoil = 390, Set = 391, SetLabelsJump = 392,
		SetLabelsJumpN = 393, SetR1 = 394, SetRClkF = 395, SetRClkR = 396, SetS1 = 397, SetSClkF = 398,
		SetSClkR = 399, TAB = 400, TAB_INPUT = 401, TAB_OPERAND = 402, TConstantBool = 403, TFlipFlopR = 404,
		TFlipFlopS = 405, TMoveOperand = 406, TNegOperand = 407, TRC = 408, TREE_ADD_INT = 409, TREE_AND = 410,
		TREE_BOX_CALL = 411, TREE_COIL = 412, TREE_COIL_CALL = 413, TREE_COIL_R = 414, TREE_COIL_RET = 415, TREE_COIL_S = 416,
		TREE_CONTACT = 417, TREE_CONVERT = 418, TREE_DIV_INT = 419, TREE_EQ_INT = 420, TREE_GE_INT = 421, TREE_GT_INT = 422,
		TREE_INV_INT = 423, TREE_JMP = 424, TREE_JMPN = 425, TREE_LE_INT = 426, TREE_LT_INT = 427, TREE_MOV = 428,
		TREE_MULT_INT = 429, TREE_NEG_INT = 430, TREE_NE_INT = 431, TREE_OPEN_DB = 432, TREE_OR = 433, TREE_OVL_FLAG = 434,
		TREE_RLO_NEG = 435, TREE_RLO_POS = 436, TREE_RS = 437, TREE_SR = 438, TREE_SUB_INT = 439, TREE_TAB = 440,
		TREE_TRIG_NEG = 441, TREE_TRIG_POS = 442, TREE_WAND_WORD = 443, TREE_WOR_WORD = 444, TREE_WXOR_WORD = 445, TREE_XOR = 446,
		TStaticInput = 447, TTempInput = 448, TestConnector = 449, Transfer = 450, TransferContainer = 451, TypeFunction = 452,
		TypeFunctionCall = 453, UNKNOWN = 454, UNKNOWN_TREE = 455, UserCallBlock = 456, WW = 457, XOR = 458,
		convert = 459, not = 460, pccCall = 461, pcclContact = 462, pcclPart = 463, rlo = 464,
		// The gate a masked single-input logic operation (an implicit name operand) stands on, as the signature's coded parser (054) names it.
		ImplicitOperand = 465,
		// The gates the F-compiler's (050) DB access check names (values after the highest: the enum has no aliases, so the
		// names printed for the existing values stay).
		PDBGATE = 466,
		RETURNGATE = 467,
    }
}
