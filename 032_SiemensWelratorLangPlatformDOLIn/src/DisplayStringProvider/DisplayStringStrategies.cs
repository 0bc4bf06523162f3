namespace Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider
{
	public enum DisplayStringStrategies
	{
		/// <summary>
		/// Zero, so an uninitialized strategy reads as Undef.
		/// </summary>
		Undef = 0,
		// example: Name
		Legacy,
		// example: Global.TypeNamespaceScope.A.Type
		FullyQualified,
		// example: TypeNamespaceScope.A.Type
		Relative,
		// example: TypeNamespaceScope.A
		RelativeForNamespaces,
		// example: Global.TypeNamespaceScope.A
		FullyQualifiedForNamespaces,
		// example: TypeNamespaceScope.A.Type
		FullyQualifiedWithoutScopeIdentifier,
	}
}
