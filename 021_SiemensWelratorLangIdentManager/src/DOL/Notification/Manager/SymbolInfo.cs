/*
 * Immutable pair of an entity name and a namespace; the constructor stores both values as given,
 * null included.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    internal struct SymbolInfo
    {
        public SymbolInfo(string entityName, string namespaceValue) : this()
        {
            EntityName = entityName;
            Namespace = namespaceValue;
        }

        public string EntityName { get; }
        public string Namespace { get; }
    }
}
