/*
 * Collects the constant tags attached to the process events of a device item and of its direct
 * child device items. GetSystemTags adds the object's own tags when it is a DeviceItemBaseData.
 * Then, unless the object is a subnet, it walks one level of its DeviceItems and repeats the
 * lookup for each child. GetProcessEventConstantTag follows the process-event relation, then each
 * event's ConstantTag link, and keeps only tags that still exist and convert to a business-logic
 * tag.
 */
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid.Controller
{
    
    /// <summary>
    /// Retrieves system constants from ProcessEventTag
    /// </summary>
    internal class ProcessEventTagsProvider : ITagsProvider
    {
        IEnumerable<IBLTag> ITagsProvider.GetSystemTags(ICoreObject module)
        {
            List<IBLTag> ConstTagDataList = new List<IBLTag>();
            if (module.IsTypeOf(DeviceItemBaseData.FullName))
            {
                ConstTagDataList.AddRange(GetProcessEventConstantTag(module));

            }
            // Children are read only one level deep, and a subnet skips this step entirely.
            // Example: a non-subnet device item with two children, each with one live process
            // event tag, yields up to three tags, in parent-then-child order with no
            // de-duplication.
            if (!module.IsTypeOf(SubnetData.FullName))
            {
                using (ICoreObjectCollection coreObjectCollection = module.GetLinkedObjects(DeviceItemData.DeviceItems))

                {

                    // A null child collection returns whatever the object's own lookup has already
                    // added.
                    if (coreObjectCollection == null)

                    {

                        return ConstTagDataList;



                    }
                    foreach (ICoreObject deviceItem in coreObjectCollection)
                    {
                        ConstTagDataList.AddRange(GetProcessEventConstantTag(deviceItem));
                    }
                }
            }
            return ConstTagDataList;
        }

        /// <summary>
        /// Get Process Event Constant Tag
        /// </summary>
        /// <param name="deviceItem"></param>
        /// <returns></returns>
        private IEnumerable<IBLTag> GetProcessEventConstantTag(ICoreObject deviceItem)
        {
            List<IBLTag> procEventConstTagDataList = new List<IBLTag>();            
            // The process-event relation is addressed by a numeric id through GeneratedCodeHelper.
            RelationId processEventComposition = GeneratedCodeHelper.CreateRelationId(1056860);
            using (ICoreObjectCollection procEventCompositionCollection = deviceItem.

            GetLinkedObjects(processEventComposition))

            {

                if (procEventCompositionCollection == null)

                {

                    return procEventConstTagDataList;



                }

                foreach (ICoreObject procEventComposition in procEventCompositionCollection)
                {
                    if (procEventComposition != null)
                    {
                        ICoreObject procEventBack = procEventComposition;
                        var linkedObject = procEventBack.GetLinkedObject(

                                        (RelationId)HwProcessEvent.ConstantTag.Id);


                        // Tags that are deleted or being deleted are skipped, as are tags that
                        // SystemTagHelper cannot turn into an IBLTag, so the result holds only
                        // live tags.
                        if (linkedObject != null && !linkedObject.IsDeleted && !linkedObject.IsDeleting)
                        {
                            IBLTag procEventTagBlObject = SystemTagHelper.GetBlTag(linkedObject);
                            if (procEventTagBlObject != null)
                                procEventConstTagDataList.Add(procEventTagBlObject);
                        }
                    }
                }
            }
            return procEventConstTagDataList;
        }


    }
}
