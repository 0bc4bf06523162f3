namespace Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling
{
	/// <summary>
	/// Options for reading and writing a constant value (type prefix or qualification, numeral type,
	/// raw value, 32-bit real ...); they combine, and every "none" spelling is zero.
	/// </summary>
	[System.Flags]
	public enum FormatFlags
	{
		None = 0,
		NoFormatOptionSet = 0,
		NoFlags = 0,
		NoFlag = 0,
		NoneSpecified = 0,
		Null = 0,
		Empty = 0,
		NoError = 0,
		Default = 0,
		NumeralType = 1 << 0,
		CreateStorageNo = 1 << 1,
		RawValue = 1 << 2,
		WithTypePrefix = 1 << 3,
		LIMITED_STRING = 1 << 4,
		WithTypeQualification = 1 << 5,
		Real32Format = 1 << 6,
		ForceExactType = 1 << 7,
		PARTIAL_INITIALIZABLE_OPERAND = 1 << 8,
		ThousandsSeparator = 1 << 9,
		StringIsAddressSymbolDeclaration = 1 << 10,
		IecNotation = 1 << 11,
		PrefixedType = 1 << 12,
		DontForceNegativeInterpretation = 1 << 13,
		ShowTypeReference = 1 << 14,
		ExplicitType = 1 << 15,
		GlobalConstant = 1 << 16,
		TypeQualified = 1 << 17,
		// The literal is written as a bit string (e.g. 16#..., 2#...).
		BIT_STRING = 1 << 18,
		// Members the callers name that this copy lacked.
		DefaultFormatFlags = 0x80000,
		IsNotArray = 0x100000,
		TypedConstant = 1 << 21,
		IECType = 1 << 22,
		// Flags 020's pin type checks test on a constant's value.
		StringParseErrorsDefaulted = 1 << 23,
		Literal = 1 << 24,
		// The flag 020's net tree sets on a copied constant it cleans up.
		deprecatedCleanup = 1 << 25,
		// The name 020's constant type update sets on a constant it qualifies with its type.
		TYPE_QUALIFIED = TypeQualified,
		// The name 020's type converters test for a constant written with a type prefix.
		Prefixed = PrefixedType,
		// Bits the block logic's parser and syntax check test (free bits of their own): a number written in a typed
		// literal, an index literal to extend, a constant that keeps its radix.
		NUMBER_IN_TYPED_LITERAL = 1 << 26,
		ImfExtendLiteral = 1 << 27,
		KeepRadix = 1 << 28,
		// The bit the block interface's start values test before retyping a REAL literal of an ANY_REAL member (a free
		// bit of its own).
		AnyReal = 1 << 29,
		// The F-compiler's (050) flag for a constant written with its format's name (a free bit of its own).
		FormatName = 1 << 30,
	}
}
