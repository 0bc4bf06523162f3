/*
 * Base for readers that rebuild, for one CPU, the sets of used object ids, block-number-related
 * ids, type ids, library GUIDs and named value type ids. Read empties all five sets and then calls
 * the subclass's ReadIds, which fills them directly through the protected fields or through
 * CollectByTypeId. CollectByTypeId queries objects of the given types that are linked to the CPU
 * and records each object's id and type id. The public properties return the fields themselves, so
 * callers see later Read calls change their contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener
{
    internal abstract class UsedObjectsReaderBase : IUsedObjectsReader
    {
        protected readonly ICoreContext m_CoreContext;
        protected readonly IFCpu m_Cpu;

        /// <summary>
        /// Protected so subclasses can fill the sets directly; HashSet drops duplicate ids, so
        /// adding one object twice leaves a single entry.
        /// </summary>
        protected readonly HashSet<ObjectId> m_UsedObjectIds = new HashSet<ObjectId>();
        protected readonly HashSet<ObjectId> m_UsedObjectIdsBlockNumberRelated = new HashSet<ObjectId>();
        protected readonly HashSet<TypeId> m_UsedTypeIds = new HashSet<TypeId>();
        protected readonly Dictionary<Guid, HashSet<Guid>> m_UsedLibraryGuids = new Dictionary<Guid, HashSet<Guid>>();
        protected readonly HashSet<string> m_UsedNvtIds = new HashSet<string>();

        protected UsedObjectsReaderBase(ICoreContext coreContext, IFCpu cpu)
        {
            m_CoreContext = coreContext ?? throw new ArgumentNullException(nameof(coreContext));
            m_Cpu = cpu ?? throw new ArgumentNullException(nameof(cpu));
        }

        public HashSet<TypeId> UsedTypeIds => m_UsedTypeIds;

        public HashSet<ObjectId> UsedObjectIdsBlockNumberRelated => m_UsedObjectIdsBlockNumberRelated;

        public HashSet<ObjectId> UsedObjectIds => m_UsedObjectIds;

        public Dictionary<Guid, HashSet<Guid>> UsedLibraryGuids => m_UsedLibraryGuids;

        public HashSet<string> UsedNvtIds => m_UsedNvtIds;

        /// <summary>
        /// Clearing every set before ReadIds keeps ids from a previous read out of the new result.
        /// </summary>
        public void Read()
        {
            m_UsedObjectIds.Clear();
            m_UsedObjectIdsBlockNumberRelated.Clear();
            m_UsedTypeIds.Clear();
            m_UsedLibraryGuids.Clear();
            m_UsedNvtIds.Clear();
            ReadIds();
        }
        /// <summary>
        /// Resolves each TypeId through Meta, queries the objects of those types that are linked to
        /// the CPU and records each one through AddRelevantObject.
        /// </summary>
        protected void CollectByTypeId(IEnumerable<TypeId> collectTypeIds)
        {
            ICoreObject cpuCore = ((IFObject)m_Cpu).ExtractEncapsulatedCoreObject();
            TypeIterator from = new TypeIterator((from id in collectTypeIds
                                                  select m_CoreContext.Meta.GetObjectType(id)).ToArray(), false, false);
            ObjectReferenceExpression roperand = new ObjectReferenceExpression(from);
            FunctionExpression isLinkedToCpuFunctionExpression = GetIsLinkedToCpuFunctionExpression(from, cpuCore);
            FilterCondition rightOperand = new FilterCondition(m_CoreContext, isLinkedToCpuFunctionExpression);
            IQueryExpression queryExpression = m_CoreContext.CreateObjectQuery(roperand, from, rightOperand, null);
            ICoreObjectCollection coreObjectCollection = m_CoreContext.GetCoreObjectCollection(queryExpression, (CollectionFlag)0);
            foreach (ICoreObject item in coreObjectCollection)
            {
                AddRelevantObject(item);
            }
        }
        private FunctionExpression GetIsLinkedToCpuFunctionExpression(TypeIterator from, ICoreObject cpuCore)
        {
            return FunctionExpression.Create("ISLINKED", new FilterExpression[] { new ObjectReferenceExpression(from), new ConstantExpression(CoreObject.Target), new ConstantExpression(cpuCore) });
        }
        /// <summary>
        /// Records the object's id and also its type id, so UsedTypeIds holds the type of every
        /// object added here.
        /// </summary>
        private void AddRelevantObject(ICoreObject co)
        {
            m_UsedObjectIds.Add(co.Id);
            m_UsedTypeIds.Add(co.GetObjectType().Id);
        }
        /// <summary>
        /// Called by Read with all five sets empty; implementations decide which ids go in.
        /// </summary>
        protected abstract void ReadIds();
    }
}
