/*
 * Produces display strings for external types: it renders a dependency relative to a context
 * object, or splits a namespace object into a namespace name and an entity name.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Language.Entity;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
    internal interface IExternalTypeDisplayStringProvider
    {
        string GetDisplay(INamespaceInfo contextObject, INamespaceInfo dependency);
        (string namespaceName, string entityName) GetNamespaceAndEntityName(INamespaceInfo namespaceInfo);
    }
}
