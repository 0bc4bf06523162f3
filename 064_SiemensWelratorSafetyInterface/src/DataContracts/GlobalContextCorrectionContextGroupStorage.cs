/*
 * Describes a correction context group by adding a block-calls flag, a position and a correction
 * block number to the identifier-carrying base group. Everything is set once in the internal
 * constructor and read through getters.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "GlobalContextCorrectionContextGroup")]
    public class GlobalContextCorrectionContextGroupStorage : GlobalContextGroupWithIdentifiersStorageBase
    {
        [System.Runtime.Serialization.DataMember(Name = "ContainsBlockCalls")]
        private readonly bool m_ContainsBlockCalls;

        [System.Runtime.Serialization.DataMember(Name = "Position")]
        private readonly int m_Position;

        [System.Runtime.Serialization.DataMember(Name = "CorrectionBlockNumber")]
        private readonly uint m_CorrectionBlockNumber;

        public bool ContainsBlockCalls
        {
            get
            {
                return this.m_ContainsBlockCalls;
            }
        }

        public int Position
        {
            get
            {
                return this.m_Position;
            }
        }

        public uint CorrectionBlockNumber
        {
            get
            {
                return this.m_CorrectionBlockNumber;
            }
        }

        /// <summary>
        /// This body validates nothing itself. The base constructor has already rejected null
        /// identifiers or context elements, and the three added values are stored unchecked.
        /// </summary>
        internal GlobalContextCorrectionContextGroupStorage(GlobalContextGroupType contextgrouptype, IEnumerable<GlobalContextGroupIdentifierStorageBase> identifiers, IEnumerable<GlobalContextElementStorageBase> contextnode, bool containsblockcalls, int position, uint correctionblocknumber) : base(contextgrouptype, identifiers, contextnode)
        {
            this.m_ContainsBlockCalls = containsblockcalls;
            this.m_Position = position;
            this.m_CorrectionBlockNumber = correctionblocknumber;
        }

        public override TOut Accept<TIn, TOut>(IGlobalContextGroupDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            // Returns whatever the correction-group Visit overload yields, so the dispatcher alone
            // decides the TOut value.
            return dispatcher.Visit(this, data);
        }
    }
}
