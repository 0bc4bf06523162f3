namespace Siemens.Welrator.PlcLanguages.PLInternal
{
	/// <summary>
	/// Defines the Library instance DB state.
	/// </summary>
	public enum LibraryInstanceDBData
	{
		/// <summary>
		/// No valid state.
		/// </summary>
		Undef = 0,

		/// <summary>
		/// FB has no instance DB assigned. The FB should be handled as a function.
		/// </summary>
		None = 1,

		/// <summary>
		/// A specific global DB is assigned.
		/// </summary>
		InstanceDB = 2,

		/// <summary>
		/// The block interface SDT is assigned (multi-instances).
		/// </summary>
		Block_SDT = 3,

		/// <summary>
		/// A user data type (UDT) is assigned.
		/// </summary>
		Block_UDT = 4,

		/// <summary>
		/// FBT reference is assigned (template).
		/// </summary>
		FBTRef = 5,
	}
}
