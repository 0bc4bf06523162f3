namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// this enumeration is used by the ValidateChangesxx methods in order to identify the
	/// reason why the strings given as parameters to these methods are not valid.
	/// </summary>
	public enum ReasonId
	{
		/// <summary>
		/// Zero means valid; every other value names why a language change was refused.
		/// </summary>
		None                            = 0,	// no reason
		MaximumLanguagesCreated 	= 1,	// not valid because of maximum language count reached
		DeleteNotPossible		= 2,	// not valid because deletiing not possible
		CreateNotPossible		= 3,	// not valid because creation not possible
		/// <summary>
		/// Used when changing a language setting is refused.
		/// </summary>
		LanguageSettingChangeNotPossible= 4	// not valid because language setting change not possible
		}
}
