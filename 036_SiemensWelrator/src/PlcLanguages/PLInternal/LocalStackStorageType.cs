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
		L_64bit
	}
}
