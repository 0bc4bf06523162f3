/*
 * After a project conversion, lets every selected tag handle the conversion itself. Repair returns
 * at once unless wasConverted is set, then gets the tag manager and loads a dynamic collection
 * chosen by Selector.Create. It calls HandleProjectConverted through IHmiTagInternal on each
 * HmiTag before disposing the collection. Chain does nothing.
 */
using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.TypeConverters;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    public class RepairHmiTagFlags : IProjectRepairService
    {
        /// <summary>
        /// Standard constructor
        /// </summary>
        public RepairHmiTagFlags()
        {
        }

        /// <summary>
        /// Implementation of the IProjectRepairService interface
        /// </summary>
        /// <param name="context"></param>
        /// <param name="wasConverted"></param>
        public void Repair(IContext context, bool wasConverted, IList conversionInfo, IList openInfo)
        {
            // Projects opened without conversion need no flag repair, so no tags are loaded at
            // all.
            if (!wasConverted)
                return;

            IHmiObjectCollection tagCollection = null;
            IHmiObjectManagerCollections hmiTagManagerCollections = null;

            IManagerHost managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
            if (managerHost != null)
                hmiTagManagerCollections = managerHost[TypeResolver.Tag] as IHmiObjectManagerCollections;
            // Without a manager host or tag manager there is nothing to repair.
            if (hmiTagManagerCollections == null)
                return;

            MemberSelector selector = Selector.Create(true, false, false, null, null);

            tagCollection = hmiTagManagerCollections.GetDynamicCollection(null, selector, true);
            if (null != tagCollection)
            {
                if (0 < tagCollection.Count)
                {
                    foreach (IHmiObject tag in tagCollection)
                    {
                        // Objects that are not HmiTag are skipped.
                        if (tag is HmiTag)
                            ((IHmiTagInternal)tag).HandleProjectConverted();
                    }
                }

                // Disposed even when the collection is empty.
                tagCollection.Dispose();
                tagCollection = null;
            }
        }

        public void Chain(IContext context, IList actTypes)
        {
        }
    }
}
