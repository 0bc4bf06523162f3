/*
 * Exposes an entity name and a namespace, which one method sets together.
 */
namespace Siemens.Welrator.Lang.Blocks.DACPrivate.Namespaces
{
    internal interface INamespaceDataAccess
    {
        string EntityName { get; }
        string Namespace { get; }
        void SetFullyQualifiedName(string entityName, string namespaceName);
    }
}
