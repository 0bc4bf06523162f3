namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration
{
	/// <summary>
	/// A declaration of the semantic model (block, type, tag, member, named value ...), of one
	/// <see cref="DeclarationKind"/>. Implemented by the PLC languages.
	/// </summary>
	public interface IDeclaration
	{
		string Name { get; }

		string FullyQualifiedName { get; }

		/// <summary>The name without its namespace.</summary>
		string EntityName { get; }

		DeclarationKind Kind { get; }

		/// <summary>The id of the data provider the declaration comes from.</summary>
		System.Guid DeclarationDataProviderId { get; }

		/// <summary>Where the declaration stands: the formatted object id of the object that holds it.</summary>
		string Location { get; }

		/// <summary>The symbols that refer to the declaration.</summary>
		System.Collections.Generic.IEnumerable<ISymbol> ReferencedBy { get; }

		/// <summary>The scope the declaration stands in; null for the program's root declaration.</summary>
		IScope ParentScope { get; }
	}
}
