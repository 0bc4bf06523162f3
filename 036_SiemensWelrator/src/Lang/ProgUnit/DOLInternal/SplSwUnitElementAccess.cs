namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
	/// <summary>
	/// Values are ordered by visibility, from Internal through Public to Global. Undefined is 0 and
	/// is also the default.
	/// </summary>
	public enum SplSwUnitElementAccess
	{
		Undefined = 0,
		Internal = 1,
		Public = 2,
		Global = 3,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		ReadAccess = 4,
		Write = 5,
	}
}
