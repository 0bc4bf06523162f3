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
		Impossible
	}
}
