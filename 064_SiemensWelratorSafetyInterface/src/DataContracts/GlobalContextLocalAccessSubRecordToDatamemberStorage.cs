/*
 * Pairs a local access sub-item type, stored by the base class, with a reference to a data member.
 * The reference is required and fixed at construction.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "GlobalContextLocalAccessSubRecordToDatamember")]
    public class GlobalContextLocalAccessSubRecordToDatamemberStorage : GlobalContextAccessSubRecordWithTypeStorageBase
    {
        [System.Runtime.Serialization.DataMember(Name = "DataMember")]
        private readonly DataMemberReferenceStorageBase m_DataMember;
        public DataMemberReferenceStorageBase DataMember { get { return this.m_DataMember; } }

        /// <summary>
        /// Only datamember is checked here. itemtype goes to the base constructor, which runs
        /// before this check.
        /// </summary>
        internal GlobalContextLocalAccessSubRecordToDatamemberStorage(GlobalContextLocalAccessSubItemType itemtype, DataMemberReferenceStorageBase datamember) : base(itemtype)
        {
            if (datamember == null)
            {
                throw new ArgumentNullException("datamember");
            }
            this.m_DataMember = datamember;
        }

        public override TOut Accept<TIn, TOut>(IAccessSubRecordDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            // Visits through IAccessSubRecordDispatcher, the same interface the item-data
            // sub-record uses, with this type choosing the overload.
            return dispatcher.Visit(this, data);
        }
    }
}
