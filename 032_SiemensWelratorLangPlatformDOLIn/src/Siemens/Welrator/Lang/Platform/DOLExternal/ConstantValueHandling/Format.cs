namespace Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling
{
	/// <summary>
	/// The format a constant is written in (base, type prefix or literal kind); stored by name with
	/// the constant.
	/// </summary>
	public enum Format
	{
		AUTO = 0,
		FMT_DEFAULT,
		DEC,
		DEC_US,
		DECIMAL,
		DECIMALSEQUENCE,
		UNSIGNED,
		INT,
		HEX,
		HEX_PTR,
		HEXB_D_S7,
		SFIXHEX64,
		UFIXHEX64,
		BINARY,
		BIT_B_S7,
		OCTAL,
		BCD8,
		BCD16,
		REAL,
		FLOAT,
		FLOAT_D_S7,
		CHAR,
		CHARACTER,
		WCHAR,
		STRING,
		STRING_S7,
		WSTRING,
		FORMAT_W_STRING,
		TIME,
		S5TIME,
		DATE,
		TOD,
		DT,
		DDTT_D_S7,
		D_XX,
		DC,
		COUNTER,
		P,
		ANY,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Automatic = 39,
		ConstantValueFormatUndefined = 40,
		FracMsecs = 41,
		SignedIntegerDecimalFormat = 42,
	}
}
