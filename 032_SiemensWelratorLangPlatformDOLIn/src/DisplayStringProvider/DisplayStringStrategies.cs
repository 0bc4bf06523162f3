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
		// Members the PLC languages name that this copy lacked (values follow the last one).
		AttachConversionSuffixToName = 7,
		ContextSpecificName = 8,
		// No forced strategy: the ident factory tests the unset (zero) feature toggle against Default.
		Default = Undef,
		DefaultValueAsTypedConstant = 10,
		DisplayFullStandardVariableName = 11,
		External = 12,
		FullyQualifiedWithoutStructureInfo = 13,
		LocalName = 14,
		NamedValueConstant = 15,
		OriginalName = 16,
		PrefixNotInUserVisibleResults = 17,
		RelativeFullyQualified = 18,
		SplVisu = 19,
		// Names the platform's display-string provider gives.
		None = Undef
	}
}
