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
		Global = 3
	}
}
