/*
 * Extends the member-and-restrictions element with one more data member reference, the additional
 * value. Every other argument goes to the base constructor, which checks member and
 * instancebsignatures.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "GlobalContextElementWithMemberAndRestrictionsV15")]
    public class GlobalContextElementWithMemberAndRestrictionsV15Storage : GlobalContextElementWithMemberAndRestrictionsStorage
    {
        [System.Runtime.Serialization.DataMember(Name = "AdditionalValue")]
        private readonly DataMemberReferenceStorageBase m_AdditionalValue;

        public DataMemberReferenceStorageBase AdditionalValue
        {
            get
            {
                return this.m_AdditionalValue;
            }
        }

        internal GlobalContextElementWithMemberAndRestrictionsV15Storage(GlobalContextNodeType nodetype, GlobalContextDirectionType directiontype, int position, DataMemberReferenceStorageBase member, WiringRestrictionsEnum restrictions, int bsignaturevalue, long macroid, string bsignaturedebug, IEnumerable<int> instancebsignatures, DataMemberReferenceStorageBase additionalvalue) : base(nodetype, directiontype, position, member, restrictions, bsignaturevalue, macroid, bsignaturedebug, instancebsignatures)
        {
            // additionalvalue is not null-checked, so this element may carry no additional value.
            this.m_AdditionalValue = additionalvalue;
        }

        public override TOut Accept<TIn, TOut>(IGlobalContextElementDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            // This override is what makes the dispatcher's Visit overload for the V15 type run.
            // The inherited Accept would pass this object as its base type instead.
            return dispatcher.Visit(this, data);
        }
    }
}
