using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Compiler
{
	/// <summary>
	/// Instructions from the parameter OP
	/// </summary>
	[PublicUse]
	public enum InstructionEnum
	{
		/// <summary>None.</summary>
		None,
		
		/// <summary>Move.</summary>
		Move,
		
		/// <summary>Move float.</summary>
		Move_F,
		
		/// <summary>Add.</summary>
		Add,
		
		/// <summary>Subtract.</summary>
		Sub,
		
		/// <summary>Multiply.</summary>
		Mul,
		
		/// <summary>Divide.</summary>
		Div,
		
		/// <summary>Greater than.</summary>
		Gt,
		
		/// <summary>Less than.</summary>
		Lt,
		
		/// <summary>Greater than or equal.</summary>
		Ge,
		
		/// <summary>Less than or equal.</summary>
		Le,
		
		/// <summary>Equal.</summary>
		Eq,
		
		/// <summary>Not equal.</summary>
		Ne,
		
		/// <summary>Two's complement negate instruction.</summary>
		Neg,
		
		/// <summary>Modulo division.</summary>
		Mod,
		
		/// <summary>Unary plus.</summary>
		UnaryPlus,
		
		/// <summary>Unary minus.</summary>
		UnaryMinus,
		
		/// <summary> One's complement negate instruction.</summary>
		UnaryNot,
		
		/// <summary>Or.</summary>
		Or,
		
		/// <summary> Exclusive or.</summary>
		Xor,
		
		/// <summary> And.</summary>
		And,
		
		/// <summary>Minimum function</summary>
		Min,
		
		/// <summary>Maximum function.</summary>
		Max,
		
		/// <summary>Limit function.</summary>
		Limit,
		
		/// <summary>Abs function.</summary>
		Abs,

		/// <summary>Sine function: The operand type of the REAL number (ANGLE) must be entered in radians.</summary>
		Sin,
		
		/// <summary>Cosine function: The operand type of the REAL number (ANGLE) must be entered in radians.</summary>
		Cos,
		
		/// <summary>Tangent function: The operand type of the REAL number (ANGLE) must be entered in radians.</summary>
		Tan,
		
		/// <summary>Arc sine function.</summary>
		Asin,
		
		/// <summary>Arc cosine function.</summary>
		Acos,
		
		/// <summary>Arc tangent function.</summary>
		Atan,

		/// <summary>Fraction function: Currently only used for floating point tests</summary>
		Frac,
		
		/// <summary>Sqr function.</summary>
		Sqr,
		
		/// <summary>Sqrt function.</summary>
		Sqrt,
		
		/// <summary>Exp function.</summary>
		Exp,
		
		/// <summary>Expt function.</summary>
		Expt,
		
		/// <summary>Ln function.</summary>
		Ln,
		
		/// <summary>Log function.</summary>
		Log,
		
		/// <summary>Normalize function.</summary>
		Norm_X,
		
		/// <summary>Scale function.</summary>
		Scale_X,
		
		/// <summary>Rotate left function.</summary>
		Rol,
		
		/// <summary>Rotate right function.</summary>
		Ror,
		
		/// <summary>Shift left function.</summary>
		Shl,
		
		/// <summary>Shift right function.</summary>
		Shr,

		/// <summary>Encode function.</summary>
		Enco,
		
		/// <summary>Decode function.</summary>
		Deco,
		
		/// <summary>Multiplexing function.</summary>
		Mux,
		
		/// <summary>Demultiplexing function.</summary>
		Demux,
		
		/// <summary>Select function.</summary>
		Sel,
		
		/// <summary>Convert function.</summary>
		Convert,
		
		/// <summary>Round function.</summary>
		Round,
		
		/// <summary>Trunc function.</summary>
		Trunc,
		
		/// <summary>Ceil function.</summary>
		Ceil,
		
		/// <summary>Floor function.</summary>
		Floor,
		
		/// <summary>Swap function.</summary>
		Swap,
		
		/// <summary>FillBlockI function.</summary>
		Fill_Blk,
		
		/// <summary>FillBlockU function.</summary>
		UFill_Blk,
		
		/// <summary>MoveBlockI function.</summary>
		Move_Blk,
		
		/// <summary>MoveBlockU function.</summary>
		UMove_Blk,
		
		/// <summary>TP-Timer function.</summary>
		Tp,

		/// <summary>TON-Timer function.</summary>
		Ton,

		/// <summary>TOF-Timer function</summary>
		Tof,

		/// <summary>TONR-Timer function.</summary>
		Tonr,

		/// <summary>Reset_Timer function.</summary>
		Reset_Timer,

		/// <summary>Preset_Timer function.</summary>
		Preset_Timer,

		/// <summary>Count up function.</summary>
		Ctu,

		/// <summary>Count down function.</summary>
		Ctd,
		
		/// <summary>Count up/down function.</summary>
		Ctud,

		/// <summary>function.</summary>
		S_Pulse,

		/// <summary>function.</summary>
		S_Pext,

		/// <summary>function.</summary>
		S_Odt,

		/// <summary>function.</summary>
		S_Odts,

		/// <summary>function.</summary>
		S_Offdt,

		/// <summary>function.</summary>
		S_G7_Td,

		/// <summary>function.</summary>
		S_G7_Tl,

		/// <summary>function.</summary>
		S_G7_Tr,

		/// <summary>function.</summary>
		S_G7_Tf,

		/// <summary>function.</summary>
		S_Cu,

		/// <summary>function.</summary>
		S_Cd,

		/// <summary>function.</summary>
		S_Cud,

		/// <summary>function.</summary>
		S_G7_Cs,

		/// <summary>function.</summary>
		S_G7_Cu,

		/// <summary>function.</summary>
		S_G7_Cd,

		/// <summary>function.</summary>
		S_G7_Cr,
		
		/// <summary>TIME-CONVERT-function</summary>
		T_Conv,
		
		/// <summary>TIME-ADD-function</summary>
		T_Add,
		
		/// <summary>TIME-SUB-function</summary>
		T_Sub,
		
		/// <summary>TIME-DIFF-function</summary>
		T_Diff,
		
		/// <summary>TIME-COMBINE-function</summary>
		T_Combine,
		
		/// <summary>TIME-COMP-function</summary>
		T_Comp,
		
		/// <summary>S-CONV-function</summary>
		S_Conv,
		
		/// <summary>String move</summary>
		S_Move,
		
		/// <summary>CONCAT-function</summary>
		Concat,
		
		/// <summary>DELETE-function</summary>
		Delete,
		
		/// <summary>FIND-function</summary>
		Find,
		
		/// <summary>INSERT-function</summary>
		Insert,
		
		/// <summary>LEFT-function</summary>
		Left,
		
		/// <summary>LEN-function</summary>
		Len,
		
		/// <summary>MID-function</summary>
		Mid,
		
		/// <summary>REPLACE-function</summary>
		Replace,
		
		/// <summary>RIGHT-function</summary>
		Right,

		/// <summary>MAX_LEN-function</summary>
		Max_Len,

		/// <summary>S_COMP-function</summary>
		S_Comp,

		/// <summary>GET_ERROR-function</summary>
		Get_Error,

		/// <summary>GET_ERR_ID-function</summary>
		Get_Err_Id,

		/// <summary>function.</summary>
		Peek,

		/// <summary>function.</summary>
		Poke,

		/// <summary>function.</summary>
		Poke_blk,

		/// <summary>function.</summary>
		Peek_bool,

		/// <summary>function.</summary>
		Poke_bool,

		/// <summary>function.</summary>
		CRC16,

		/// <summary>function.</summary>
		CRC24,

		/// <summary>function.</summary>
		CRC32,

		/// <summary> from SFC80. Deprecated.</summary>
		TYPEOF,

		/// <summary>Returns the ID for the PLC data type of a parameter.</summary>
		TYPE_OF,

		/// <summary>Returns true if the passen type is equal to the given splsw type</summary>
		IS_TYPE, 

		/// <summary></summary>
		NOT_TYPE, 

		/// <summary>Returns true if the passen type is equal to the given splsw type</summary>
		EQ_TYPE, 

		/// <summary></summary>
		NE_TYPE, 

		/// <summary>Returns true if the passed parameter has a NULL value at runtime.</summary>
		IS_NULL, 

		/// <summary>Returns true, if the passed parameter does not have a NULL value at runtime.</summary>
		NOT_NULL, 

		/// <summary>function. returns true, if the passed parameter is an array.</summary>
		IS_ARRAY,

		/// <summary>function. Internal function. Can only be/should only be called from turtle.drv.advangedFunctions.lib </summary>
		IS_ARRAY_INTERNAL, 

		/// <summary></summary>
		NOT_ARRAY, 

		/// <summary>Return the elementary data type of the parameter passed an ARRAY variable.</summary>
		TYPEOFELEMENTS,
		
		/// <summary>Alias for TYPEOFELEMENTS</summary>
		TYPE_OF_ELEMENTS, 

		/// <summary>Returns whether the parameter passed is an array containing a specific data type as the array elements.</summary>
		IS_ELEMENTS_TYPE, 

		/// <summary>Returns whether the parameter passed is NOT an array containing a specific data type as the array elements.</summary>
		NOT_ELEMENTS_TYPE, 

		/// <summary>Returns whether the parameter passed is an array containing a specific data type as the array elements.</summary>
		EQ_ELEMTYPE, 

		/// <summary>Returns whether the parameter passed is NOT an array containing a specific data type as the array elements.</summary>
		NE_ELEMTYPE, 

		/// <summary>Returns the number of elements in an ARRAY variable.</summary>
		COUNTOFELEMENTS,
		
		/// <summary>Alias for COUNTOFELEMENTS</summary>
		COUNT_OF_ELEMENTS, 

		/// <summary>Reads the value from a VARIANT in a DB.</summary>
		VARIANTGET,
		
		/// <summary>Alias for VARIANTGET.</summary>
		VARIANT_GET, 

		/// <summary>Writes the value to a VARIANT in a DB.</summary>
		VARIANTPUT,
		
		/// <summary>Alias for VariantPut</summary>
		VARIANT_PUT, 

		/// <summary>Initializes the Variant including the header.</summary>
		INIT_VARIANT, 

		/// <summary>Serialize data (without data type)</summary>
		SERIALIZE, 

		/// <summary>Deserialize data (without data type)</summary>
		DESERIALIZE, 

		/// <summary>Serialize data (without data type)</summary>
		SERIALIZE_INTERNAL, 

		/// <summary>Deserialize data (without data type)</summary>
		DESERIALIZE_INTERNAL, 

		/// <summary>Converts VARIANT to VAREF</summary>
		VARIANT_TO_VAREF, 

		/// <summary>Converts VAREF to VARIANT</summary>
		VAREF_TO_VARIANT, 

		/// <summary>Converts FBT to FBTREF</summary>
		FBT_TO_FBTREF, 

		/// <summary>Converts FBTREF to FBT</summary>
		FBTREF_TO_FBT, 

		/// <summary>Converts VARIANT to DB_ANY</summary>
		VARIANT_TO_DB_ANY, 

		/// <summary>Converts DB_ANY to VARIANT</summary>
		DB_ANY_TO_VARIANT,

		/// <summary>Returns true, if given DB_ANY can only be read.</summary>
		IS_READ_ONLY, 

		/// <summary>Returns true, if the DB_ANY is accessible</summary>
		IS_GRANTED, 

		/// <summary>Returns true, if the DB_ANY original block is a classic DB or ANY in global data context.</summary>
		IS_CLASSIC, 

		/// <summary>Returns true, if the DB_ANY original block has a section or an external DB</summary>
		IS_TYPED, 

		/// <summary></summary>
		MOVE_BLOCK_INTERNAL, 

		/// <summary></summary>
		MOVE_BLOCK_AT_INTERNAL, 

		/// <summary>The instruction RIDOF lets you read the relative ID of the block attribute when the instruction is called. When RIUPD is in use, this relative ID may be changed.</summary>
		RID_OF, 

		/// <summary></summary>
		VAREF_TO_VARIANT_READ, 

		/// <summary></summary>
		VARIANT_TYPE_INFO, 

		/// <summary></summary>
		VARIANT_GET_D, 

		/// <summary></summary>
		VARIANT_GET_STRING_LEFT, 

		/// <summary></summary>
		VARIANT_GET_STRING_RIGHT, 

		/// <summary></summary>
		READ_LITTLE, 

		/// <summary></summary>
		READ_BIG, 

		/// <summary></summary>
		WRITE_LITTLE, 

		/// <summary></summary>
		WRITE_BIG, 

		/// <summary>GetBlockName function.</summary>
       	GetBlockName, 

		/// <summary>Runtime function.</summary>
		Runtime, 

		/// <summary> Rotate left A1</summary>
		Rol_A1, 

		/// <summary> Rotate right A1</summary>
		Ror_A1,

		/// <summary>Dynamic data access.</summary>
		D, 

		/// <summary>Load the contents of the local bit memory as a DWORD to ACCU 1.</summary>
		L, 

		/// <summary> jump</summary>
		THROW, 

		/// <summary>double add: D = D + D</summary>
		F_ADD_D, 

		/// <summary>double add</summary>
		F_ADD_L, 

		/// <summary>And byte</summary>
		F_AND_B, 

		/// <summary>And double word</summary>
		F_AND_D, 

		/// <summary>Convert IEC integer data  x --> DIn</summary>
		F_CC_DIN_IN, 

		/// <summary>Convert double integer data  DIn --> DWo</summary>
		F_CC_DWO_DIN, 

		/// <summary>Convert IEC integer data  x --> DIn</summary>
		F_CC_IN_DIN,

		/// <summary>Convert IEC integer data  x --> Wo</summary>
		F_CC_IN_WO, 

		/// <summary>Convert IEC integer data  x --> Wo</summary>
		F_CC_WO_IN, 

		/// <summary>compare double word for equal</summary>
		F_CMP_EQ_D, 

		/// <summary>compare double word for equal</summary>
		F_CMP_EQ_L, 

		///<summary>compare double word: GE</summary>
		F_CMP_GE_D, 

		///<summary>compare double word: GE</summary>
		F_CMP_GE_L, 

		///<summary>compare double word: GT</summary>
		F_CMP_GT_D, 

		///<summary>compare double word: GT</summary>
		F_CMP_GT_L, 

		///<summary>compare double word: LE</summary>
		F_CMP_LE_D, 

		///<summary>compare double word: LE</summary>
		F_CMP_LE_L, 

		///<summary>compare double word: LT</summary>
		F_CMP_LT_D, 

		///<summary>compare double word: LT</summary>
		F_CMP_LT_L, 

		///<summary>compare double word: NE</summary>
		F_CMP_NE_D, 

		///<summary>compare double word: NE</summary>
		F_CMP_NE_L, 

		///<summary>V1-Compatibility: Encode block of bits</summary>
		F_ENCODE_BLOCK_B, 

		///<summary>V1-Compatibility: Encode block of bits (16Bit)</summary>
		F_ENCODE_BLOCK_B_16, 

		///<summary>V1-Compatibility: Encode block of bytes</summary>
		F_ENCODE_BLOCK_BY, 

		///<summary>V1-Compatibility: Encode block of bytes (16Bit)</summary>
		F_ENCODE_BLOCK_BY_16, 

		///<summary>V1-Compatibility: Encode block of double integers</summary>
		F_ENCODE_BLOCK_DI, 

		///<summary>V1-Compatibility: Encode block of double integers (16Bit)</summary>
		F_ENCODE_BLOCK_DI_16, 

		///<summary>V1-Compatibility: Encode block of double words</summary>
		F_ENCODE_BLOCK_DW, 

		///<summary>V1-Compatibility: Encode block of double words (16Bit)</summary>
		F_ENCODE_BLOCK_DW_16, 

		///<summary>V1-Compatibility: Encode block of integers</summary>
		F_ENCODE_BLOCK_I, 

		///<summary>V1-Compatibility: Encode block of integers (16Bit)</summary>
		F_ENCODE_BLOCK_I_16, 

		///<summary>V1-Compatibility: Encode block of words</summary>
		F_ENCODE_BLOCK_W, 

		///<summary>V1-Compatibility: Encode block of words (16Bit)</summary>
		F_ENCODE_BLOCK_W_16, 

		///<summary>V1-Compatibility: Encode DWORD</summary>
		F_ENCODE_D, 

		///<summary>V1-Compatibility: Encode LWORD</summary>
		F_ENCODE_L, 

		///<summary>V1-Compatibility: Gather bytes from LWORD</summary>
		F_GATHER_B, 

		///<summary>V1-Compatibility: Gather words from LWORD</summary>
		F_GATHER_W, 

		///<summary>function</summary>
		F_GET_D_SIGNATURE, 

		///<summary>double multiply: D = D + D</summary>
		F_MUL_D, 

		///<summary>double mull</summary>
		F_MUL_L, 

		///<summary>negate double word</summary>
		F_NEG_D, 

		///<summary>negate double long</summary>
		F_NEG_L, 

		///<summary>Or byte</summary>
		F_OR_B, 

		///<summary>Or double word</summary>
		F_OR_D, 

		///<summary>Propagate derived from a 8-Bit ANY pointer</summary>
		F_PROPAGATE_B, 

		///<summary>fPropagate derived from a 32-Bit ANY pointer</summary>
		F_PROPAGATE_D, 

		///<summary>Propagate derived from a 64-Bit ANY pointer</summary>
		F_PROPAGATE_L, 

		///<summary>V1-Compatibility: Scatter bytes from LWORD</summary>
		F_SCATTER_B, 

		///<summary>V1-Compatibility: Scatter words from LWORD</summary>
		F_SCATTER_W, 

		///<summary>function</summary>
		F_SET_D_SIGNATURE, 

		///<summary>double shift right: D_SIGNATURE = DWORD_TO_INT(D_AR1 >>DINT_TO_UDINT(D_AR2))</summary>
		F_SHR_D, 

		///<summary>shift double integer right</summary>
		F_SHR_L, 

		///<summary>double sub: D = D + D</summary>
		F_SUB_D, 

		///<summary>subtract double word from double word</summary>
		F_SUB_L, 

		///<summary>transfer block D</summary>
		F_TRMOVE_BLOCK_D, 

		///<summary>transfer block L</summary>
		F_TRMOVE_BLOCK_D_16, 

		///<summary>transfer block L</summary>
		F_TRMOVE_BLOCK_L, 

		///<summary>transfer block L</summary>
		F_TRMOVE_BLOCK_L_16, 

		///<summary>load double</summary>
		F_TRMOVE_D,

		///<summary>load double long</summary>
		F_TRMOVE_L, 

		///<summary>exclusive byte</summary>
		F_XOR_B, 

		///<summary>exclusive the double word in ACCU 1 and ACCU 2</summary>
		F_XOR_D, 

		///<summary>comp type</summary>
		CompType, 

		///<summary>Returns the lower bound of the array dimension.</summary>
		LOWER_BOUND, 

		///<summary>Returns the upper bound of the array dimension.</summary>
		UPPER_BOUND, 

		///<summary></summary>
		F_READ_GLOBAL_CONTEXT, 

		///<summary></summary>
		F_WRITE_GLOBAL_CONTEXT, 

		///<summary></summary>
		F_READ_GLOBAL_D, 

		///<summary></summary>
		F_READ_GLOBAL_L, 

		///<summary>function</summary>
		F_WRITE_FPI, 

		///<summary>function</summary>
		F_READ_FPI, 

		/// <summary>Indicates jump statements in FUP and KOP programs.</summary>
		JMP,

		/// <summary>Indicates the negated form of jump statements</summary>
		JMP_NEGATED,

		/// <summary>And not.</summary>
		AN_BOOL, 

		/// <summary>And.</summary>
		A_BOOL, 

		/// <summary>Resets the RLO to false.</summary>
		CLR_RLO, 

		/// <summary>Load.</summary>
		LD_BOOL, 

		/// <summary>Or not.</summary>
		ON_BOOL, 

		/// <summary>Or.</summary>
		O_BOOL, 

		/// <summary>Sets the specified operand to 1 (or, alternatively, to true).</summary>
		SET, 

		/// <summary>Sets the RLO to true</summary>
		SET_RLO, 

		/// <summary>Transfer.</summary>
		ST, 

		/// <summary>Load INTERBIT.</summary>
		LD_IN, 

		/// <summary>STEP-7 internal only jump statement.</summary>
		JMP_IN, 

		/// <summary>Instruction that represents a jump statement with variable operand. The value of the variable determines the target address.</summary>
		JMP_OUT, 

		/// <summary>Label.</summary>
		LABEL, 

		/// <summary>Switch on address map</summary>
		TCS, 

		/// <summary>Return.</summary>
		RET, 

		/// <summary>Negation return.</summary>
		RET_NEGATED,

		/// <summary>STEP-7 internal compare statement.</summary>
		A_CMP, 
       
		/// <summary>Call.</summary>
		CALL,

		/// <summary></summary>
       	STATION,
       
		/// <summary> jump list</summary>
       	JL,
       
		/// <summary> scatter</summary>
		SCATTER,

        /// <summary> scatter_blk</summary>
        SCATTER_BLK,
             
        /// <summary> gather</summary>
        GATHER,

        /// <summary> gather_blk</summary>
        GATHER_BLK,


		/// <summary> Exits the LAD/FBD network, the STL block section, or the block jump function and the selected jump function list. </summary>
		BREAK,


		/// <summary> Variant indexed memory access, read and write access. </summary>
		Move_Index,
		/// <summary> Assignment attempt. </summary>
		AssignmentAttempt,
		/// <summary> Returns whether the parameter passed is an array containing a specific data type and size as the array elements. (this is not used in our case the only interest is OTHER_BLOCK) </summary>
		EQ_TypeOfDB,
		/// <summary> Returns whether the parameter passed is NOT an array containing a specific data type and size as the array elements. - (this is not used in our case, the only interest is OTHER_BLOCK) </summary>
		NE_TypeOfDB,
		/// <summary> Compare for is (not) array of specific data type and size </summary>
		TypeOfDB,

	  /// <summary> Move_Index without ENO </summary>
	  Move_Index_IgnoreENO,

	  /// <summary> Move without Eno. </summary>
	  Move_IgnoreENO,
	  
	  /// <summary> Sub without Eno. </summary>
	  Sub_IgnoreENO,
		
		/// <summary> LoadIn without Eno. </summary>
		LD_IN_IgnoreENO,

		/// <summary>
		/// call a build in function to read data from variable
		/// </summary>
		MoveFromResolvedSymbol,

		/// <summary>
		/// call a build in function to modify data of variable
		/// </summary>
		MoveToResolvedSymbol,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		AddT = 279,
		Combine = 280,
		Diff = 281,
		EQTypeofDB = 282,
		FillBlockI = 283,
		FillBlockU = 284,
		Gather = 285,
		GatherBlk = 286,
		INVALID = 287,
		LowerBound = 288,
		MoveBlockI = 289,
		MoveBlockU = 290,
		NETypeofDB = 291,
		Norm = 292,
		Rl = 293,
		Rr = 294,
		Scale = 295,
		Scatter = 296,
		ScatterBlk = 297,
		SubT = 298,
		UpperBound = 299,


	}
}
