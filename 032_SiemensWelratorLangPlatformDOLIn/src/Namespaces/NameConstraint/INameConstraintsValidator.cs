using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint
{
	/// <summary>
	/// Lookups that ignore case and those that respect it are separate methods, so choose the
	/// method by the comparison needed.
	/// </summary>
	public interface INameConstraintsValidator
	{
		/// <summary>
		/// Checks if a namespace definition is valid. Unique constraints are not checked here, because
		/// 'Testcase' and 'TestCase' cannot both be defined as a namespace (unlike for entity names)
		/// </summary>
		INameConstraintValidationResult ValidateNamespace(string namespaceToValidate);

		/// <summary>
		/// Checks if a given namespace is valid. If there already exists such a namespace, the validation
		/// is only positive if it's supposed to exist (e.g. the entity is supposed to be added to an existing namespace.
		/// The other case is that there does not exist such a namespace but it should (e.g. namespace name changes <=> rename)
		/// </summary>
		INameConstraintValidationResult ValidateNamespace(string entityNamespaceToValidate, string entityName, IUniquenessValidator uniquenessValidator);

		/// <summary>
		/// Checks if a given entity name is valid in a certain namespace; without a uniqueness validator the name's
		/// uniqueness is not checked.
		/// </summary>
		INameConstraintValidationResult ValidateEntityNameInNamespace(string entityNameToValidate, string namespaceValue, IUniquenessValidator uniquenessValidator = null);

		/// <summary>
		/// Checks if an entity with a certain namespace and name is ok and does not conflict with other entities
		/// in the Document and name must be unique.
		/// </summary>
		INameConstraintValidationResult ValidateEntityNameWithNamespace(string entityNameToValidate, string entityNamespaceToValidate, ISemanticTree semanticTree);

		/// <summary>
		/// Checks if an entity with a certain namespace and name is ok and does not conflict with other entities
		/// in the Document when ignoring case sensitivity.
		/// </summary>
		INameConstraintValidationResult ValidateFullyQualifiedNameForAmbiguity(string entityNamespaceToValidate, string entityName, ISemanticTree semanticTree);

		/// <summary>
		/// Checks if an entity name is valid (incl. uniqueness).
		/// </summary>
		INameConstraintValidationResult ValidateEntityName(string entityNameToValidate);

		/// <summary>
		/// Checks if a member name is valid.
		/// </summary>
		INameConstraintValidationResult ValidateMemberName(string entityNameToValidate);
	}
}
