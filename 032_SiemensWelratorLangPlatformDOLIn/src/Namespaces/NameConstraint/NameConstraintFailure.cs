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
		Ambiguous,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		ImplicitRename = 6,
		InvalidName = 7,
		MaxLength = 8,
		// The other names of no failure, which Undefined (zero) names.
		NoFailure = Undefined,
		None = Undefined,
		OK = Undefined,
	}
}
