namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration
{
	/// <summary>
	/// The kind of a declaration of the semantic model; the intellisense filters and the restricted
	/// symbol checks select declarations by it.
	/// </summary>
	public enum DeclarationKind
	{
		None = 0,
		Undefined,
		Namespace,
		ObNamespace,
		Block,
		CodeBlock,
		OrganizationBlock,
		Function,
		FunctionBlock,
		FUNCTION_BLOCK,
		DataBlock,
		IDataBlock,
		SourceDataBlock,
		DB_SOURCE_ENTITY,
		ModuleBlock,
		ModuleDrvDefBlock,
		SwBlockTypeDeclaration,
		FunctionDeclaration,
		EntityOrganizationBlock,
		EntityFunction,
		EntityFunctionBlock,
		EntityDataBlock,
		EntityClass,
		EntityInterface,
		Type,
		DataType,
		Udt,
		USER_DATA_TYPE,
		Sdt,
		Enum,
		Enumerator,
		NamedValueType,
		NamedValue,
		Constant,
		StructuredConstant,
		Tag,
		TagSlot,
		DataSource,
		SourceContent,
		Section,
		Member,
		Variable,
		VariableDeclaration,
		ParameterInput,
		ParameterOutput,
		ParameterInOut,
		ParameterReturn,
		Label
	}
}
