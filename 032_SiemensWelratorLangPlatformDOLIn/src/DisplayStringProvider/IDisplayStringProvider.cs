/*
 * Builds an entity's display text from its name, its namespace and the host namespace.
 */
namespace Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider
{
	public interface IDisplayStringProvider
	{
		string ComputeDisplayOfNamespaceEntity(string hostNamespace, string entityNamespace, string entityName);
	}
}
