namespace Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint
{
	/// <summary>
	/// Zero is Undefined, so a default value names no failure.
	/// </summary>
	public enum NameConstraintFailure
	{
		Undefined = 0,
		Length,
		Uniqueness,
		InvalidCharacterInEntityName,
		InvalidCharacterInNameSpace,
		Ambiguous
	}
}
