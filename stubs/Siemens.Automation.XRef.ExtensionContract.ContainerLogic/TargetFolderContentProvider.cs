// Stand-in for the host framework: the resolver behind CommonQueryableContainerResolver - a folder of a device, queried
// through one object of the folder's kind in the device's scope; its elements are the objects the folder relates to.
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Utilities;
using Siemens.Automation.XRef.Data;

namespace Siemens.Automation.XRef.ExtensionContract.ContainerLogic
{
    internal sealed class TargetFolderContentProvider : RelatedObjectsContainerResolver, IQueryableContainerResolver
    {
        private readonly XRefObjectType m_FolderObjectType;

        public TargetFolderContentProvider(XRefObjectType folderObjectType)
        {
            m_FolderObjectType = folderObjectType;
        }

        public IXRefHierarchyObject GetQueryObject(IBrowsable browsable)
        {
            var folder = (browsable as System.IServiceProvider)?.GetService(typeof(ICoreObject)) as ICoreObject ?? browsable as ICoreObject;
            return new PlainHierarchyObject(m_FolderObjectType, folder?.GetTarget(), folder, Binary.Empty, Binary.Empty, Binary.Empty);
        }
    }
}
