/*
 * Pairs a local access sub-item type, kept by the base class, with an integer length fixed at
 * construction.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "GlobalContextLocalAccessSubRecordToItemData")]
    public class GlobalContextLocalAccessSubRecordToItemDataStorage : GlobalContextAccessSubRecordWithTypeStorageBase
    {
        [System.Runtime.Serialization.DataMember(Name = "Length")]
        private readonly int m_Length;
        public int Length { get { return this.m_Length; } }

        /// <summary>
        /// The length is stored as given, so zero and negative values are not rejected.
        /// </summary>
        internal GlobalContextLocalAccessSubRecordToItemDataStorage(GlobalContextLocalAccessSubItemType itemtype, int length) : base(itemtype)
        {
            this.m_Length = length;
        }

        public override TOut Accept<TIn, TOut>(IAccessSubRecordDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            // The dispatcher's Visit overload for the item-data sub-record produces the result.
            return dispatcher.Visit(this, data);
        }
    }
}
