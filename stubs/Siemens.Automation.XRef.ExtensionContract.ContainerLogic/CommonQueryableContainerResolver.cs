// Stands in for the host framework's Siemens.Automation.XRef.ExtensionContract.ContainerLogic class
// CommonQueryableContainerResolver: resolvers of the folders of a device that the cross-reference queries as a whole.
using System;
using Siemens.Automation.XRef.Data;

namespace Siemens.Automation.XRef.ExtensionContract.ContainerLogic
{
    public static class CommonQueryableContainerResolver
    {
        /// <summary>A folder of a device (program blocks, technology objects ...), queried as the object kind given (an extension's own kind).</summary>
        public static IQueryableContainerResolver CreateTargetFolderContentProvider(Enum folderObjectType)
        {
            return new TargetFolderContentProvider((XRefObjectType)Convert.ToInt32(folderObjectType));
        }
    }
}
