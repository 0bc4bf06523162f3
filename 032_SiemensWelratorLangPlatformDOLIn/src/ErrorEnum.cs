namespace Siemens.Welrator.Lang.Platform.DOLInternal
{
	/// <summary>
	/// Ordered by rising severity, so the numeric values can be compared.
	/// </summary>
	public enum ErrorEnum
	{
		/// <summary>
		/// Normal
		/// </summary>
		Normal = 0,
		/// <summary>
		/// Information
		/// </summary>
		Information = 1,
		/// <summary>
		/// Warning
		/// </summary>
		Warning = 2,
		/// <summary>
		/// Error
		/// </summary>
		Error = 3,
		/// <summary>
		/// Mandatory
		/// </summary>
		Mandatory = 4,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		IllegalCharacterInName = 5,
		InvalidInput = 6,
		NamespaceViolation = 7,
		OK = 8,
	}
}
