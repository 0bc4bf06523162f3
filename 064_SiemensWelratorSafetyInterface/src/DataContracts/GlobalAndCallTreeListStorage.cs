namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Tree made of an ordered list of block context groups. An empty list is allowed.
    /// </summary>
    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "GlobalEvtaLinndCallTreeList")]
    public class GlobalAndCallTreeListStorage : GlobalAndCallTreeStorageBase
    {
        [System.Runtime.Serialization.DataMember(Name = "ContextGroups")]
        private readonly List<BlockContextGroupStorageBase> m_ContextGroups;

        /// <summary>
        /// Hands out a read-only wrapper so callers cannot change the stored list. The wrapper
        /// still reflects the same list.
        /// </summary>
        public IEnumerable<BlockContextGroupStorageBase> ContextGroups
        {
            get
            {
                return this.m_ContextGroups.AsReadOnly();
            }
        }

        /// <summary>
        /// Copies the sequence with ToList, so later changes to the caller's collection do not
        /// affect this record. A null sequence throws.
        /// </summary>
        internal GlobalAndCallTreeListStorage(IEnumerable<BlockContextGroupStorageBase> contextgroups)
        {
            if (contextgroups == null)
            {
                throw new ArgumentNullException("contextgroups");
            }
            this.m_ContextGroups = contextgroups.ToList();
        }

        /// <summary>
        /// Double dispatch to the list overload of the tree visitor.
        /// </summary>
        public override TOut Accept<TIn, TOut>(IGlobalAndCallTreeDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            return dispatcher.Visit(this, data);
        }
    }
}
