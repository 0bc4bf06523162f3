namespace Siemens.Welrator.PlcLanguages.PLInternal
{
	/// <summary>
	/// Defines the storage location of data in the L-stack.
	/// </summary>
	public enum LocalStackStorageType : byte
	{
		/// <summary>
		/// Selects the default memory type.
		/// </summary>
		Default = 0,
		/// <summary>
		/// Use memory in the standard area of the L-Stack.
		/// </summary>
		Standard = 1,
		/// <summary>
		/// Use memory in the optimized area of the L-Stack.
		/// </summary>
		Optimized = 2,
		NotDefined,
		Automatic,
		Temporary,
		InLocalStack,
		L_64bit,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Classic = 8,
		Indirect = 9,
		L = 10,
		MC7LOCAL = 11,
		NotPaged = 12,
		OPERANDLOCAL = 13,
		PoolVarMemCstRam = 14,
		SymbolicBytesRestOfBitAddressed = 15,
		TypeSafe = 16,
		Unknown = 17,
		// A bit of the L-stack, as the FLD diagrams' temporary idents (020) name it.
		Bit = 18,
		// The local stack of the statements' temporary slots (TSL), as the virtual-to-TSL pass places them.
		TSL = 19,
	}
}
