/*
 * Reader variant that takes its ids from an IUsedObjectsCollector. ReadIds runs the collector,
 * copies its object ids and type ids into this reader's sets, and then adds the CPU-linked objects
 * of the V0 collectable types. The collector's other result sets are not copied.
 */
using System;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener
{
    internal class UsedObjectsReaderV0 : UsedObjectsReaderBase
    {
        private readonly IUsedObjectsCollector m_Collector;

        public UsedObjectsReaderV0(ICoreContext coreContext, IFCpu cpu, IUsedObjectsCollector collector)
            : base(coreContext, cpu)
        {
            if (collector == null)
            {
                throw new ArgumentNullException(nameof(collector));
            }
            m_Collector = collector;
        }

        protected override void ReadIds()
        {
            AddCollectedIds();
            CollectByTypeId(EventListener.RelevantObjectChanges.CollectableTypeIds_V0);
        }
        /// <summary>
        /// Collect runs on every read, so the copied ids reflect the collector's current scan; each
        /// id and type id is then added to this reader's own set.
        /// </summary>
        private void AddCollectedIds()
        {
            m_Collector.Collect();
            m_Collector.UsedObjectIds.ForEach(new Action<ObjectId>[1] { delegate (ObjectId t)
            {
                m_UsedObjectIds.Add(t);
            } });
            m_Collector.UsedTypeIds.ForEach(new Action<TypeId>[1] { delegate (TypeId t)
            {
                m_UsedTypeIds.Add(t);
            } });
        }
    }
}
