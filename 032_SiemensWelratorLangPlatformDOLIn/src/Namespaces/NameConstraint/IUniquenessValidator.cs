namespace Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint
{
	/// <summary>
	/// Accepts qualified as well as bare names.
	/// </summary>
	public interface IUniquenessValidator
	{
		/// <param name="fullyQualifiedName">
		/// A name consisting of namespace information as well as the actual entity name.
		/// Example: "MyNamespace.MyEntityName" ; "MyEntityName".
		/// </param>
		bool IsUniqueFullyQualifiedName(string fullyQualifiedName);
	}
}
