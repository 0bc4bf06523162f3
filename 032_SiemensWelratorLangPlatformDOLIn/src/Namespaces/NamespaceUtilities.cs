using System;
using System.Linq;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces
{
	public static class NamespaceUtilities
	{
		/// <summary>
		/// Constant for name part connector.
		/// </summary>

		public const char NamePartConnector = '.';

		/// <summary>
		/// Constant for global scope prefix
		/// </summary>
		public const string GlobalScopeIdentifier = "_.";

		/// <summary>
		/// Gets the fully qualified name, by combining the given <paramref name="entityName"/> and the <paramref name="namespaceValue"/>.
		/// </summary>
		/// <param name="entityName">The simple name of the entity.</param>
		/// <param name="namespaceValue">The namespace in which the entity resides.</param>
		/// <returns>The fully qualified name of the entity, in the form of 'Namespace.EntityName'.</returns>
		/// <exception cref="System.ArgumentNullException">
		/// <para><paramref name="entityName"/> is null</para>
		/// or
		/// <para><paramref name="namespaceValue"/> is null</para>
		/// </exception>
		/// <exception cref="System.ArgumentException">
		/// <para><paramref name="entityName"/> is an empty string</para>
		/// </exception>
		public static string GetFullyQualifiedName(string entityName, string namespaceValue)
		{
			// The null case is checked first so it yields ArgumentNullException and not the
			// empty-string ArgumentException.
			if (entityName == null)
			{
				throw new ArgumentNullException(nameof(entityName));
			}

			// At this point only the empty case can still match.
			if (String.IsNullOrEmpty(entityName))
			{
				throw new ArgumentException($"parameter {nameof(entityName)} must not be empty string", nameof(entityName));
			}

			// A null namespace is an error, while an empty one is allowed and means no namespace.
			if (namespaceValue == null)
			{
				throw new ArgumentNullException(nameof(namespaceValue));
			}

			// For example "A.B" and "X" give "A.B.X"; an empty namespace returns "X" alone.
			if (!String.IsNullOrEmpty(namespaceValue))
			{
				return namespaceValue + NamePartConnector + entityName;
			}

			return entityName;
		}

		/// <summary>
		/// Splits a fully qualified name into its two components: the entity name and the name of the scope/namespace.
		/// </summary>
		/// <param name="fullyQualifiedName">The fully qualified name.</param>
		/// <param name="entityName">Name of the entity part: <c>'NamespaceName.<b>EntityName</b>'</c></param>
		/// <param name="namespaceValue">Name of the namespace/scope part: <c>'<b>NamespaceName.</b>EntityName'</c></param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="fullyQualifiedName"/> is null</para>
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <para><paramref name="fullyQualifiedName"/> is an empty string</para>
		/// </exception>
		public static void GetEntityNameAndNamespaceFromFullyQualifiedName(string fullyQualifiedName, out string entityName, out string namespaceValue)
		{
			// Null is checked before the empty case so each gets its own exception type.
			if (fullyQualifiedName == null)
			{
				throw new ArgumentNullException(nameof(fullyQualifiedName));
			}

			if (String.IsNullOrEmpty(fullyQualifiedName))
			{
				throw new ArgumentException($"parameter {nameof(fullyQualifiedName)} must not be empty string", nameof(fullyQualifiedName));
			}

			// "X" splits into one part, so the entity is "X" and the namespace is empty.
			string[] fullyQualifiedNameParts = fullyQualifiedName.Split(NamePartConnector);
			if (fullyQualifiedNameParts.Length < 2)
			{
				entityName = fullyQualifiedNameParts.First();
				namespaceValue = String.Empty;
			}
			else
			{
				// For "A.B.X" the entity is "X"; the last match of ".X" is at index 3, and
				// removing from there leaves "A.B".
				entityName = fullyQualifiedNameParts.Last();
				// The last occurrence is searched so that an entity name that also appears
				// earlier, as in "X.X", still cuts at the final connector.
				int lastIndex = fullyQualifiedName.LastIndexOf(NamePartConnector + entityName, StringComparison.InvariantCulture);
				// A trailing dot, as in "A.", gives an empty entity, and LastIndexOf then finds
				// the final dot and leaves "A".
				namespaceValue = fullyQualifiedName.Remove(lastIndex);
			}
		}

		/// <summary>
		/// Splits the name of a namespace into its namespace name parts.
		/// </summary>
		/// <param name="namespaceValue">The namespace to split.</param>
		/// <returns>An array of strings that represent namespace name parts.</returns>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="namespaceValue"/> is null</para>
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <para><paramref name="namespaceValue"/> is an empty string</para>
		/// </exception>
		public static string[] SplitNamespaceToParts(this string namespaceValue)
		{
			// Null is checked before the empty case so each gets its own exception type.
			if (namespaceValue == null)
			{
				throw new ArgumentNullException(nameof(namespaceValue));
			}

			if (String.IsNullOrEmpty(namespaceValue))
			{
				throw new ArgumentException($"parameter {nameof(namespaceValue)} must not be empty string", nameof(namespaceValue));
			}

			// Empty parts are kept, so "A..B" gives three parts, the middle one empty.
			return namespaceValue.Split(NamePartConnector);
		}

		/// <summary>
		/// Use only for non-scope-bounding entities
		/// </summary>
		public static string GetNameWithNamespacesInBracketsIfSet(string namespaceValue, string entityName)
		{
			// A null or empty namespace returns the bare entity name with no brackets.
			if (string.IsNullOrEmpty(namespaceValue))
				return entityName;
			return GetNameWithNamespacesInBrackets(namespaceValue, entityName);
		}

		public static string GetNameWithNamespacesInBrackets(string namespaceValue, string entityName)
		{
			// For example namespace "A.B" and entity "X" give "X [A.B]".
			var result = $"{entityName} [{namespaceValue}]";
			return result;
		}
	}
}
