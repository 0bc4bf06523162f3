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
		// Members the PLC languages name that this copy lacked (values follow the last one).
		INVALID = 8,
		Ieclevel_1 = 9,
		Ieclevel_11 = 10,
		Ieclevel_111 = 11,
		Ieclevel_1111 = 12,
		Ieclevel_11111 = 13,
		Ieclevel_111111 = 14,
		InlineST = 15,
		LL1 = 16,
		LNG_DB = 17,
		LNG_FB = 18,
		SetPlcr_v13 = 19,
		Unknown = 20,
		V1 = 21,
		V11 = 22,
		V17 = 23,
		V4 = 24,
		V4E1 = 25,
		V6 = 26,
		ll3_0_0 = 27,
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		CODE_LEVEL = 28,
		SW_LEVEL = 29,
		PlcLanguageLevel_0 = 30,
		PlcLanguageLevel_3 = 31,
		V2_R1 = 32,
		None = 33,
		// The level the type instructions (Eq_Type, Variant_Put, Move_Index ...) require for the STEP 7 V16 features.
		STEP7_V16 = Level6,
		// The level a block's protected (closed) immediate long table raises it to; the two compilers name it so (value after the highest).
		ll1_2_0 = 34,
		V12 = ll1_2_0,
	}
}
