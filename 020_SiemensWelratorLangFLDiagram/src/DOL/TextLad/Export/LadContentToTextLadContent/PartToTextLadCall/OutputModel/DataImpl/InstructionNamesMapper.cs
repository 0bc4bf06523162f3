/*
 * Translates instruction names in both directions between two naming schemes through two fixed
 * lookup tables. A name with no entry comes back unchanged, so callers can pass any name through.
 * The forward table compares keys case-sensitively and the reverse table ignores case. The reverse
 * table is not an exact inverse of the forward one, so a round trip does not always return the
 * starting name.
 */
using System;
using System.Collections.Generic;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl
{
	static class InstructionNamesMapper
	{
		/// <summary>
		/// Keys are case-sensitive and must be unique. A duplicate key makes the initializer throw
		/// when the type is first used. Several keys share one value: "PTrig" and "PBox" both give
		/// "P_Trig", and "RtCoil" and "ResetIECTimerCoil" both give "RT_Coil".
		/// </summary>
		private static readonly Dictionary<string, string> instructionNamesMap = new Dictionary<string, string>
		{
			{ "PContact", "P_Contact" },
			{ "NContact", "N_Contact" },
			{ "RCoil", "R_Coil" },
			{ "SCoil", "S_Coil" },
			{ "PCoil", "P_Coil" },
			{ "NCoil", "N_Coil" },
			{ "Sr", "S_SR" },
			{ "Rs", "S_RS" },
			{ "BrFlagContact", "BR_FlagContact" },
			{ "OsFlagContact", "OS_FlagContact" },
			{ "OvFlagContact", "OV_FlagContact" },
			{ "UoFlagContact", "UO_FlagContact" },
			{ "EqFlagsContact", "EQ_FlagsContact" },
			{ "NeFlagsContact", "NE_FlagsContact" },
			{ "GeFlagsContact", "GE_FlagsContact" },
			{ "LeFlagsContact", "LE_FlagsContact" },
			{ "GtFlagsContact", "GT_FlagsContact" },
			{ "LtFlagsContact", "LT_FlagsContact" },
			{ "BrIFlagContract", "BR_I_Flag_Contract" },
			{ "OsIFlagContract", "OS_I_Flag_Contract" },
			{ "OvIFlagContract", "OV_I_Flag_Contract" },
			{ "UoIFlagContract", "UO_I_Flag_Contract" },
			{ "EqIFlagsContract", "EQ_I_Flags_Contract" },
			{ "NeIFlagsContract", "NE_I_Flags_Contract" },
			{ "GeIFlagsContract", "GE_I_Flags_Contract" },
			{ "LeIFlagsContract", "LE_I_Flags_Contract" },
			{ "GtIFlagsContract", "GT_I_Flags_Contract" },
			{ "LtIFlagsContract", "LT_I_Flags_Contract" },
			{ "RBitfield", "R_BitfieldCoil" },
			{ "SBitfield", "S_BitfieldCoil" },
			{ "PTrig", "P_Trig" },
			{ "PBox", "P_Trig" },
			{ "NTrig", "N_Trig" },
			{ "NBox", "N_Trig" },
			{ "RTrig", "R_Trig" },
			{ "FTrig", "F_Trig" },
			{ "RtCoil", "RT_Coil" },
			{ "PtCoil", "PT_Coil" },
			{ "ResetIECTimerCoil", "RT_Coil" },
			{ "SpCoil", "SP_Coil" },
			{ "SeCoil", "SE_Coil" },
			{ "SdCoil", "SD_Coil" },
			{ "SsCoil", "SS_Coil" },
			{ "SfCoil", "SF_Coil" },
			{ "SPulse", "S_Pulse" },
			{ "SPulseExt", "S_PulseExt" },
			{ "SOnDelay", "S_OnDelay" },
			{ "SOnDelayStay", "S_OnDelayStay" },
			{ "SOffDelay", "S_OffDelay" },
			{ "ScCoil", "SC_Coil" },
			{ "CuCoil", "CU_Coil" },
			{ "CdCoil", "CD_Coil" },
			
			{ "Eq", "EQ_Contact" },
			{ "Ne", "NE_Contact" },
			{ "Lt", "LT_Contact" },
			{ "Gt", "GT_Contact" },
			{ "Le", "LE_Contact" },
			{ "Ge", "GE_Contact" },
			{ "EQ_Type", "EQ_TypeContact" },
			{ "NE_Type", "NE_TypeContact" },
			{ "EQ_ElemType", "EQ_ElemTypeContact" },
			{ "NE_ElemType", "NE_ElemTypeContact" },
			{ "TypeOfDB", "TypeOfDB" },
			{ "EQ_TypeOfDB", "EQ_TypeOfDBContact" },
			{ "NE_TypeOfDB", "NE_TypeOfDBContact" },
			{ "UMoveBlock", "U_MoveBlock" },
			{ "UFillBlock", "U_FillBlock" },
			{ "TComp", "T_Comp" },
			{ "TConv", "T_Conv" },
			{ "TAdd", "T_Add" },
			{ "TSub", "T_Sub" },
			{ "TDiff", "T_Diff" },
			{ "TCombine", "T_Combine" },
			{ "SMove", "S_Move" },
			{ "SComp", "S_Comp" },
			{ "SConv", "S_Conv" },
			{ "Rr", "Ror" },
			{ "Rl", "Rol" },
			{ "Jump", "JumpCoil" },
			{ "JumpNot", "I_JumpCoil" },
			{ "JmpList", "JumpList" },
			{ "Calc", "Calculate" },
			{ "ReturnValue", "ReturnCoil" },
			{ "CoilTON", "TON_Coil" },
			{ "CoilTOF", "TOF_Coil" },
			{ "CoilTP", "TP_Coil" },
			{ "CoilTONR", "TONR_Coil" },
			{ "SCALE", "S_Scale" },
			{ "UNSCALE", "S_Normalize" },
			{ "Scale_X", "Scale" },
			{ "NORM_X", "Normalize" },
			{ "ATH", "AsciiToHex" },
			{ "HTA", "HexToAscii" },
			
			{ "UBLKMOV", "SU_BlockMove" },
			{ "FILL", "S_Fill" },
			{ "MOVE_BLK_VARIANT", "MoveBlockVariant" },
			{ "STRG_VAL", "StringToValue" },
			{ "VAL_STRG", "ValueToString" },
			{ "MAX_LEN", "MaxLen" },
			{ "BLKMOV", "S_BlockMove" },
			{ "LIMIT", "Limit" },
			{ "JOIN", "Join" },
			{ "SPLIT", "Split" },
			{ "GATHER_BLK", "GatherBlock" },
			{ "SCATTER_BLK", "ScatterBlock" },
			{ "AssignmentAttempt", "AssignAttempt" },
		};

		/// <summary>
		/// Keys are compared ignoring case, so two keys that differ only in case, such as "S_Fill"
		/// and "s_fill", would make the initializer throw. For values with several forward sources,
		/// only one is chosen here. "P_Trig" gives "PBox", not "PTrig", and "RT_Coil" gives
		/// "ResetIECTimerCoil". Some entries do not mirror the forward table: the forward "Scale_X"
		/// gives "Scale", but here the key is "Scale_X" and not "Scale". Edit both tables together.
		/// </summary>
		private static readonly Dictionary<string, string> instructionNamesMapReversed = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
		{
			{ "P_Contact", "PContact" },
			{ "N_Contact", "NContact" },
			{ "R_Coil", "RCoil" },
			{ "S_Coil", "SCoil" },
			{ "P_Coil", "PCoil" },
			{ "N_Coil", "NCoil" },
			{ "S_SR", "Sr" },
			{ "S_RS", "Rs" },
			{ "BR_FlagContact", "BrFlagContact" },
			{ "OS_FlagContact", "OsFlagContact" },
			{ "OV_FlagContact", "OvFlagContact" },
			{ "UO_FlagContact", "UoFlagContact" },
			{ "EQ_FlagsContact", "EqFlagsContact" },
			{ "NE_FlagsContact", "NeFlagsContact" },
			{ "GE_FlagsContact", "GeFlagsContact" },
			{ "LE_FlagsContact", "LeFlagsContact" },
			{ "GT_FlagsContact", "GtFlagsContact" },
			{ "LT_FlagsContact", "LtFlagsContact" },
			{ "BR_I_Flag_Contract", "BrIFlagContract" },
			{ "OS_I_Flag_Contract", "OsIFlagContract" },
			{ "OV_I_Flag_Contract", "OvIFlagContract" },
			{ "UO_I_Flag_Contract", "UoIFlagContract" },
			{ "EQ_I_Flags_Contract", "EqIFlagsContract" },
			{ "NE_I_Flags_Contract", "NeIFlagsContract" },
			{ "GE_I_Flags_Contract", "GeIFlagsContract" },
			{ "LE_I_Flags_Contract", "LeIFlagsContract" },
			{ "GT_I_Flags_Contract", "GtIFlagsContract" },
			{ "LT_I_Flags_Contract", "LtIFlagsContract" },
			{ "R_BitfieldCoil", "RBitfield" },
			{ "S_BitfieldCoil", "SBitfield" },
			{ "P_Trig", "PBox" },
			{ "N_Trig", "NBox" },
			{ "R_Trig", "RTrig" },
			{ "F_Trig", "FTrig" },
			{ "RT_Coil", "ResetIECTimerCoil" },
			{ "PT_Coil", "PtCoil" },
			{ "SP_Coil", "SpCoil" },
			{ "SE_Coil", "SeCoil" },
			{ "SD_Coil", "SdCoil" },
			{ "SS_Coil", "SsCoil" },
			{ "SF_Coil", "SfCoil" },
			{ "S_Pulse", "SPulse" },
			{ "S_PulseExt", "SPulseExt" },
			{ "S_OnDelay", "SOnDelay" },
			{ "S_OnDelayStay", "SOnDelayStay" },
			{ "S_OffDelay", "SOffDelay" },
			{ "SC_Coil", "ScCoil" },
			{ "CU_Coil", "CuCoil" },
			{ "CD_Coil", "CdCoil" },

			{ "EQ_Contact", "Eq" },
			{ "NE_Contact", "Ne" },
			{ "LT_Contact", "Lt" },
			{ "GT_Contact", "Gt" },
			{ "LE_Contact", "Le" },
			{ "GE_Contact", "Ge" },
			{ "EQ_TypeContact", "EQ_Type" },
			{ "NE_TypeContact", "NE_Type" },
			{ "EQ_ElemTypeContact", "EQ_ElemType" },
			{ "NE_ElemTypeContact", "NE_ElemType" },
			{ "TypeOfDB", "TypeOfDB" },
			{ "EQ_TypeOfDBContact", "EQ_TypeOfDB" },
			{ "NE_TypeOfDBContact", "NE_TypeOfDB" },
			{ "U_MoveBlock", "UMoveBlock" },
			{ "U_FillBlock", "UFillBlock" },
			{ "T_Comp", "TComp" },
			{ "T_Conv", "TConv" },
			{ "T_Add", "TAdd" },
			{ "T_Sub", "TSub" },
			{ "T_Diff", "TDiff" },
			{ "T_Combine", "TCombine" },
			{ "S_Move", "SMove" },
			{ "S_Comp", "SComp" },
			{ "S_Conv", "SConv" },
			{ "SU_BlockMove", "UBLKMOV" },
			{ "Ror", "Rr" },
			{ "Rol", "Rl" },
			{ "Scale_X", "Scale" },
			{ "Normalize", "NORM_X" },
			{ "JumpCoil", "Jump" },
			{ "I_JumpCoil", "JumpNot" },
			{ "JumpList", "JmpList" },
			{ "Calculate", "Calc" },
			{ "ReturnCoil", "ReturnValue" },
			{ "TON_Coil", "CoilTON" },
			{ "TOF_Coil", "CoilTOF" },
			{ "TP_Coil", "CoilTP" },
			{ "TONR_Coil", "CoilTONR" },
			{ "S_Scale", "SCALE" },
			{ "S_Normalize", "UNSCALE" },
			{ "AsciiToHex", "ATH" },
			{ "HexToAscii", "HTA" },
			{ "S_Fill", "FILL" },
			{ "MoveBlockVariant", "MOVE_BLK_VARIANT" },
			{ "StringToValue", "STRG_VAL" },
			{ "ValueToString", "VAL_STRG" },
			{ "MaxLen", "MAX_LEN" },
			{ "S_BlockMove", "BLKMOV" },
			{ "Limit", "LIMIT" },
			{ "Join", "JOIN" },
			{ "Split", "SPLIT" },
			{ "GatherBlock", "GATHER_BLK" },
			{ "ScatterBlock", "SCATTER_BLK" },
			{ "AssignAttempt", "AssignmentAttempt" },
		};

		/// <summary>
		/// Maps a name to the scheme on the right side of the forward table. For example, "Sr"
		/// gives "S_SR", and "sr" is left unchanged because this lookup is case-sensitive.
		/// </summary>
		public static string GetInstructionNewName(string input)
		{
			// Dictionary.TryGetValue throws ArgumentNullException for a null key, so callers must
			// not pass null.
			if (instructionNamesMap.TryGetValue(input, out var name))
			{
				return name;
			}
			// A name with no entry is returned as given, not as null, so unknown instructions pass
			// through untouched.
			return input;
		}

		/// <summary>
		/// Maps a name back through the reverse table, ignoring case. For example, "s_sr" gives
		/// "Sr", and a name with no entry is returned as given.
		/// </summary>
		public static string GetInstructionOldName(string input)
		{
			if (instructionNamesMapReversed.TryGetValue(input, out var name))
			{
				return name;
			}

			// As in the forward lookup, a miss returns the input itself, and a null input throws
			// in TryGetValue.
			return input;
		}
	}
}
