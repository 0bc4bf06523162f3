/*
 * Checks names and namespaces of entities and reports the first rule broken as a result carrying a
 * failure kind, an error class and a message, while a passed check gives one shared success
 * result. The combined methods run the entity name check, the namespace check, then uniqueness or
 * ambiguity, and stop at the first failure. Uniqueness is judged only by the uniqueness validator
 * the caller passes, and ambiguity only by the declarations in the local scope of the program's
 * root declaration; without either, those checks pass.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;

namespace Siemens.Welrator.Lang.Infrastructure.DI.LanguageSupport
{
    /// <summary>
    /// Builds the name constraint factory. Its validators check that an entity name is not empty and
    /// holds no quote character, that each part of a namespace is an identifier (after
    /// <see cref="NamingConstraintRegexDefinitions"/>), that a fully qualified name is unique where
    /// a uniqueness validator is given, and that the first part of a fully qualified name names one
    /// declaration only in the program's scope (else the name is ambiguous). The length limits are
    /// the callers' own.
    /// </summary>
    internal class NameConstraintFactoryBootstrap
    {
        public INameConstraintFactory CreateNameConstraintFactory()
        {
            return new NameConstraintFactory();
        }

        private sealed class NameConstraintFactory : INameConstraintFactory
        {
            public INameConstraintsValidator CreateValidatorInstance()
            {
                return new NameConstraintsValidator();
            }
        }

        private sealed class ValidationResult : INameConstraintValidationResult
        {
            /// <summary>
            /// Shared by every passing check; its description is empty and its error class Normal.
            /// </summary>
            public static readonly ValidationResult Success = new ValidationResult(NameConstraintFailure.None, ErrorEnum.Normal, string.Empty);

            public ValidationResult(NameConstraintFailure failure, ErrorEnum errorEnum, string errorDescription)
            {
                Failure = failure;
                ErrorEnum = errorEnum;
                ErrorDescription = errorDescription;
            }

            public NameConstraintFailure Failure { get; }

            public ErrorEnum ErrorEnum { get; }

            public string ErrorDescription { get; }
        }

        private sealed class NameConstraintsValidator : INameConstraintsValidator
        {
            /// <summary>
            /// Built once for all validators from the allowed-character pattern; IsIdentifier uses
            /// IsMatch, so how much of a part must match rests on that pattern's own anchors.
            /// </summary>
            private static readonly Regex s_IdentifierRegex = new Regex(NamingConstraintRegexDefinitions.AllowedCharRegexString);

            public INameConstraintValidationResult ValidateNamespace(string namespaceToValidate)
            {
                // A null or empty namespace has no parts to check and passes.
                if (string.IsNullOrEmpty(namespaceToValidate))
                {
                    return ValidationResult.Success;
                }
                foreach (string part in NamespaceUtilities.SplitNamespaceToParts(namespaceToValidate))
                {
                    // The first part that fails ends the check, and the message names both the
                    // whole namespace and that part.
                    if (!IsIdentifier(part))
                    {
                        return new ValidationResult(NameConstraintFailure.InvalidCharacterInNameSpace, ErrorEnum.NamespaceViolation,
                                                    $"The namespace '{namespaceToValidate}' has a part that is no identifier: '{part}'.");
                    }
                }
                return ValidationResult.Success;
            }

            public INameConstraintValidationResult ValidateNamespace(string entityNamespaceToValidate, string entityName, IUniquenessValidator uniquenessValidator)
            {
                INameConstraintValidationResult result = ValidateNamespace(entityNamespaceToValidate);
                // Uniqueness is checked only when the namespace passes and an entity name is
                // given; with no name the namespace result alone comes back.
                if (result.Failure != NameConstraintFailure.None || string.IsNullOrEmpty(entityName))
                {
                    return result;
                }
                return ValidateUniqueness(entityName, entityNamespaceToValidate, uniquenessValidator);
            }

            public INameConstraintValidationResult ValidateEntityNameInNamespace(string entityNameToValidate, string namespaceValue, IUniquenessValidator uniquenessValidator)
            {
                // Only the entity name is checked before uniqueness; the namespace itself is not
                // validated here.
                INameConstraintValidationResult result = ValidateEntityName(entityNameToValidate);
                if (result.Failure != NameConstraintFailure.None)
                {
                    return result;
                }
                return ValidateUniqueness(entityNameToValidate, namespaceValue, uniquenessValidator);
            }

            public INameConstraintValidationResult ValidateEntityNameWithNamespace(string entityNameToValidate, string entityNamespaceToValidate, ISemanticTree semanticTree)
            {
                INameConstraintValidationResult result = ValidateEntityName(entityNameToValidate);
                // Each step runs only while the earlier ones passed, so the result is the first
                // failure in the order name, namespace, ambiguity, or success.
                if (result.Failure == NameConstraintFailure.None)
                {
                    result = ValidateNamespace(entityNamespaceToValidate);
                }
                if (result.Failure == NameConstraintFailure.None)
                {
                    result = ValidateFullyQualifiedNameForAmbiguity(entityNamespaceToValidate, entityNameToValidate, semanticTree);
                }
                return result;
            }

            /// <summary>
            /// A name is read from its first part on: when the program's scope holds more than one
            /// declaration of that name, the name may mean either.
            /// </summary>
            public INameConstraintValidationResult ValidateFullyQualifiedNameForAmbiguity(string entityNamespaceToValidate, string entityName, ISemanticTree semanticTree)
            {
                // A missing tree or a root that is not a program declaration gives no scope to
                // look in, and the name passes.
                IScope rootScope = (semanticTree?.RootDeclaration as IProgramDeclaration)?.LocalScope;
                if (rootScope == null)
                {
                    return ValidationResult.Success;
                }
                // With no namespace the entity name itself is the first part: a namespace whose
                // first part is A with entity X checks A, while an empty namespace with entity X
                // checks X.
                string firstPart = string.IsNullOrEmpty(entityNamespaceToValidate)
                    ? entityName
                    : NamespaceUtilities.SplitNamespaceToParts(entityNamespaceToValidate).First();
                // Only declarations of the root scope itself count; two or more give the Ambiguous
                // failure, which is reported as a warning, not an error.
                if (string.IsNullOrEmpty(firstPart) || rootScope.LookupDeclarations<IDeclaration>(firstPart, LookupStrategy.Local).Count() <= 1)
                {
                    return ValidationResult.Success;
                }
                return new ValidationResult(NameConstraintFailure.Ambiguous, ErrorEnum.Warning,
                                            $"The name '{firstPart}' stands for more than one declaration of the program.");
            }

            public INameConstraintValidationResult ValidateEntityName(string entityNameToValidate)
            {
                if (string.IsNullOrEmpty(entityNameToValidate))
                {
                    return new ValidationResult(NameConstraintFailure.Length, ErrorEnum.Error, "The name is empty.");
                }
                // A double quote anywhere in the name fails; no other character is checked here.
                if (entityNameToValidate.IndexOf('"') >= 0)
                {
                    return new ValidationResult(NameConstraintFailure.InvalidCharacterInEntityName, ErrorEnum.IllegalCharacterInName,
                                                $"The name '{entityNameToValidate}' holds a quote character.");
                }
                return ValidationResult.Success;
            }

            public INameConstraintValidationResult ValidateMemberName(string entityNameToValidate)
            {
                // Member names follow exactly the entity name rules.
                return ValidateEntityName(entityNameToValidate);
            }

            private static INameConstraintValidationResult ValidateUniqueness(string entityName, string namespaceValue, IUniquenessValidator uniquenessValidator)
            {
                // Entity and namespace are joined into one fully qualified name first, a null
                // namespace counting as empty, so the validator judges the full name.
                string fullyQualifiedName = NamespaceUtilities.GetFullyQualifiedName(entityName, namespaceValue ?? string.Empty);
                // Without a uniqueness validator every name counts as unique.
                if (uniquenessValidator == null || uniquenessValidator.IsUniqueFullyQualifiedName(fullyQualifiedName))
                {
                    return ValidationResult.Success;
                }
                return new ValidationResult(NameConstraintFailure.Uniqueness, ErrorEnum.Error,
                                            $"The name '{fullyQualifiedName}' is already in use.");
            }

            private static bool IsIdentifier(string part)
            {
                return s_IdentifierRegex.IsMatch(part);
            }
        }
    }
}
