/*
 * Fills the base class's used-object and used-type id sets from two sources, in a fixed order.
 * First come the object ids recorded by the CPU's failsafe program at its last compile. Then come
 * the ids that the injected collector gathers when it runs. Type ids for the stored ids are found
 * by looking up each object in the core context.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener
{
    internal class UsedObjectsReaderV1 : UsedObjectsReaderBase
    {
        /// <summary>
        /// Required and checked for null; it supplies the ids added after the stored ones.
        /// </summary>
        private readonly IUsedObjectsCollector m_Collector;

        public UsedObjectsReaderV1(ICoreContext coreContext, IFCpu cpu, IUsedObjectsCollector collector)
            : base(coreContext, cpu)
        {
            if (collector == null)
            {
                throw new ArgumentNullException("collector");
            }
            m_Collector = collector;
        }

        /// <summary>
        /// Stored ids are appended before collected ones, so the sets receive last-compile data
        /// first.
        /// </summary>
        protected override void ReadIds()
        {
            AppendStoredIds();
            AddCollectedIds();
        }

        private void AddCollectedIds()
        {
            // Collect must run before UsedObjectIds and UsedTypeIds are read, so that both reflect
            // the current collection.
            m_Collector.Collect();
            BasicsExtensions.ForEach<ObjectId>(m_Collector.UsedObjectIds, t => m_UsedObjectIds.Add(t));
            BasicsExtensions.ForEach<TypeId>(m_Collector.UsedTypeIds, t => m_UsedTypeIds.Add(t));
        }

        private void AppendStoredIds()
        {
            foreach (var id in m_Cpu.FailsafeProgram.UsedObjectsFromLastCompile)
            {
                m_UsedObjectIds.Add(id);
                // An id whose instance cannot be found is still added to the object ids but adds
                // no type id.
                var o = m_CoreContext.LookupInstance(id);
                if (o != null)
                {
                    m_UsedTypeIds.Add(o.GetObjectType().Id);
                }
            }
        }
    }
}
