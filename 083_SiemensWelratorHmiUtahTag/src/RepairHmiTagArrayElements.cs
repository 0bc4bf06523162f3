/*
 * Repairs the array elements of every tag whose array count is greater than one. Repair asks the
 * tag manager for a dynamic collection filtered by array count, calls RepairArrayElements on each
 * HmiTag in it, and then disposes the collection. Chain does nothing.
 */
using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Modules.ScreenModules;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.TypeConverters;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    public class RepairHmiTagArrayElements : IProjectRepairService
    {
        /// <summary>
        /// Standard constructor
        /// </summary>
        public RepairHmiTagArrayElements()
        {
        }

        /// <summary>
        /// Implementation of the IProjectRepairService interface
        /// </summary>
        /// <param name="context"></param>
        /// <param name="wasConverted"></param>
        public void Repair(IContext context, bool wasConverted, IList conversionInfo, IList openInfo)
        {
            IHmiObjectCollection tagCollection = null;
            IHmiObjectManagerCollections hmiTagManagerCollections = null;

            // Unlike the structure repairs, no project target check is made, so this runs for
            // every target; without a manager host or tag manager it returns.
            IManagerHost managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
            if (managerHost != null)
                hmiTagManagerCollections = managerHost[TypeResolver.Tag] as IHmiObjectManagerCollections;
            if (hmiTagManagerCollections == null)
                return;

            // The ArrayCountFilter keeps only tags with an array count greater than 1, so
            // single-value tags are never loaded; the null third argument is passed through to
            // MemberSelector.
            MemberSelector selector = new MemberSelector(new ExcludeFilter(true, true, true),
                                                         new ArrayCountFilter(1, CompareOperator.GreaterThan),
                                                         null);

            tagCollection = hmiTagManagerCollections.GetDynamicCollection(null, selector, true);
            if (null != tagCollection)
            {
                if (0 < tagCollection.Count)
                {
                    foreach (IHmiObject tag in tagCollection)
                    {
                        // Objects in the collection that are not HmiTag are skipped.
                        if (tag is HmiTag)
                            ((HmiTag)tag).RepairArrayElements();
                    }
                }

                // The collection is disposed whether or not it held tags, and the local reference
                // is cleared afterwards.
                tagCollection.Dispose();
                tagCollection = null;
            }
        }

        public void Chain(IContext context, IList actTypes)
        {
        }
    }
}
