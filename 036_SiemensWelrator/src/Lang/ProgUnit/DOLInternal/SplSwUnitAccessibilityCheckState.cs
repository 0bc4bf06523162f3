namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
	/// <summary>
	/// Results of an accessibility check. Accessible is 0 and therefore the default value.
	/// </summary>
	public enum SplSwUnitAccessibilityCheckState
	{
		Accessible = 0,

		/// <summary>
		///     The accessibility-check reflect a non-published ISplBlockOfConsumerUnit
		///     in a consuming SW-Unit/Program.
		/// </summary>
		Unpublished,

		/// <summary>
		///     If a ISplBlockOfConsumerUnit are existing in a referenced SW-Unit,
		///     but this SW-Unit are no longer be referenced by the SW-Unit/Program
		/// </summary>
		MissingReference,

		/// <summary>
		///     If ISplUserDefinedTypeOfConsumerUnit (IDb) are using non
		///     published target-system-interface members.
		/// </summary>
		UnpublishedTypeOfIDb,

		/// <summary>
		///     The combination of the ISplBlockOfConsumerUnit and the hosting
		///     SW-Unit/Program are impossible to access.
		/// </summary>
		Impossible,
		// Members the PLC languages name that this copy lacked: a found relation (Ok, RelationExistAndValid) is Accessible,
		// the no-error default the check interface names, and the missing unit reference is MissingReference; the others
		// follow the last one.
		MismatchingUnitAccessModifier = 5,
		MismatchingUnitAccessQualifier = 6,
		MissingUnitReference = MissingReference,
		NotAccessible = 8,
		NotCallable = 9,
		NotOverlappingAddressRange = 10,
		NotWritable = 11,
		Ok = Accessible,
		RelationExistAndValid = Accessible,
		Undefined = 14,
		Unspecific = 15,
	}
}
