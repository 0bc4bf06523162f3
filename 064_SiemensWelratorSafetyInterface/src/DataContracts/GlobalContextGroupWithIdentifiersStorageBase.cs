/*
 * Shared base for the cut point, call, correction and jump label groups. It holds the group type,
 * a list of identifiers and a list of context elements, and leaves Accept abstract for each
 * subclass. The protected constructor runs before every subclass constructor body and copies both
 * sequences, so every group built in code starts with non-null lists.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "GlobalContextGroupWithIdentifiers")]
    [KnownType(typeof(GlobalContextCutPointGroupStorage))]
    [KnownType(typeof(GlobalContextCallContextGroupStorage))]
    [KnownType(typeof(GlobalContextCorrectionContextGroupStorage))]
    [KnownType(typeof(GlobalContextJumpLabelContextGroupStorage))]
    public abstract class GlobalContextGroupWithIdentifiersStorageBase : GlobalContextGroupStorageBase
    {
        [System.Runtime.Serialization.DataMember(Name = "ContextGroupType")]
        private readonly GlobalContextGroupType m_ContextGroupType;

        [System.Runtime.Serialization.DataMember(Name = "Identifiers")]
        private readonly List<GlobalContextGroupIdentifierStorageBase> m_Identifiers;

        [System.Runtime.Serialization.DataMember(Name = "ContextNode")]
        private readonly List<GlobalContextElementStorageBase> m_ContextNode;

        public GlobalContextGroupType ContextGroupType
        {
            get
            {
                return this.m_ContextGroupType;
            }
        }

        public IEnumerable<GlobalContextGroupIdentifierStorageBase> Identifiers
        {
            get
            {
                return this.m_Identifiers.AsReadOnly();
            }
        }

        public IEnumerable<GlobalContextElementStorageBase> ContextNode
        {
            get
            {
                return this.m_ContextNode.AsReadOnly();
            }
        }

        /// <summary>
        /// Both sequences must be non-null but may be empty. identifiers is checked before
        /// contextnode, so if both are null the exception names identifiers.
        /// </summary>
        protected GlobalContextGroupWithIdentifiersStorageBase(GlobalContextGroupType contextgrouptype, IEnumerable<GlobalContextGroupIdentifierStorageBase> identifiers, IEnumerable<GlobalContextElementStorageBase> contextnode)
        {
            if (identifiers == null)
            {
                throw new ArgumentNullException("identifiers");
            }
            if (contextnode == null)
            {
                throw new ArgumentNullException("contextnode");
            }
            this.m_ContextGroupType = contextgrouptype;
            this.m_Identifiers = identifiers.ToList();
            this.m_ContextNode = contextnode.ToList();
        }
    }
}
