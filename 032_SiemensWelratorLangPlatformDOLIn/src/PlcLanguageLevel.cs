namespace Siemens.Welrator.Lang.Platform.DOLInternal
{
	/// <summary>
	/// Plc Language Level
	/// </summary>
	public enum PlcLanguageLevel : byte
	{
		/// <summary>
		/// Undefinied Language level
		/// </summary>
		Undef = 0x00,

		/// <summary>
		/// WELRATOR Language Level 1
		/// </summary>
		Level1 = 0x01,

		/// <summary>
		/// WELRATOR Language Level 2
		/// </summary>
		Level2 = 0x02,

		/// <summary>
		/// WELRATOR Language Level 3
		/// </summary>
		Level3 = 0x03,

		/// <summary>
		/// Reserved for WELRATOR language level 4
		/// </summary>
		ReservedLevel4 = 0x04,

		/// <summary>
		/// WELRATOR Language Level 5
		/// </summary>
		Level5 = 0x05,

		/// <summary>
		/// WELRATOR Language Level 6
		/// </summary>
		Level6 = 0x06,

		/// <summary>
		/// WELRATOR SAT-Level 
		/// </summary>
		Level7 = 0x07,
		// Members the PLC languages name that this copy lacked: the levels the callers compare them with (V4E1 as the
		// level from which SimplifiedArrayRIdAllocation holds, like PlcLanguageLevel_3; None/INVALID/Unknown as no level),
		// else values after the last one.
		INVALID = None,
		Ieclevel_1 = 9,
		Ieclevel_11 = 10,
		Ieclevel_111 = 11,
		Ieclevel_1111 = 12,
		Ieclevel_11111 = 13,
		Ieclevel_111111 = 14,
		InlineST = 15,
		LL1 = Level1,
		LNG_DB = 17,
		LNG_FB = 18,
		SetPlcr_v13 = 19,
		Unknown = Undef,
		V1 = Level1,
		V11 = ll3_0_0,
		V17 = 23,
		V4 = Level2,
		V4E1 = Level3,
		V6 = Level6,
		ll3_0_0 = Level3,
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		CODE_LEVEL = 28,
		SW_LEVEL = 29,
		PlcLanguageLevel_0 = Undef,
		PlcLanguageLevel_3 = Level3,
		V2_R1 = 32,
		None = Undef,
		// The level the type instructions (Eq_Type, Variant_Put, Move_Index ...) require for the STEP 7 V16 features.
		STEP7_V16 = Level6,
		// The level a block's protected (closed) immediate long table raises it to; the two compilers name it so (value after the highest).
		ll1_2_0 = 34,
		V12 = ll1_2_0,
	}
}
