using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags
{
    /// <summary>
    /// This class is a factory for BLTags of IImTag Tags.
    /// </summary>
    internal static class BlTagFactory
    {
        /// <summary>
        /// Gets the BLTag of an IImTag.
        /// </summary>
        /// <param name="imTag">The IImTag which represents a Tag.</param>
        /// <returns>The BLTag representing this Tag.</returns>
        public static IBLTag GetBLTagForImTag(IImTag imTag)
        {
            // This passes the storage object, which for ImTagUsingITag is the root tag's core
            // object, so a child tag yields the BLTag of its root.
            return GetBlTag(imTag.StorageObject);
        }

        private static IBLTag GetBlTag(ICoreObject tagObj)
        {
            // The result is null when the object is not a business logic connector or has no
            // TagService logic of type IBLTag.
            return (tagObj as IBusinessLogicConnector)?.GetBusinessLogic("Siemens.Automation.DomainServices.TagService") as IBLTag;
        }
    }
}
