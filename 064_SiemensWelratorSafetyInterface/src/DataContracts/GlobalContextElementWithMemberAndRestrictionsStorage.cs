/*
 * Records one global context element: its node type, direction, position, referenced data member,
 * wiring restrictions, a B signature value, a macro id, a B signature debug string and a list of
 * instance B signatures. The internal constructor requires the member and the signature sequence,
 * copies the sequence, and takes the rest as given. The class can be extended, and its KnownType
 * entry lets the serializer read the V15 subclass wherever this type is declared.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "GlobalContextElementWithMemberAndRestrictions")]
    [KnownType(typeof(GlobalContextElementWithMemberAndRestrictionsV15Storage))]
    public class GlobalContextElementWithMemberAndRestrictionsStorage : GlobalContextElementStorageBase
    {
        [System.Runtime.Serialization.DataMember(Name = "NodeType")]
        private readonly GlobalContextNodeType m_NodeType;

        [System.Runtime.Serialization.DataMember(Name = "DirectionType")]
        private readonly GlobalContextDirectionType m_DirectionType;

        [System.Runtime.Serialization.DataMember(Name = "Position")]
        private readonly int m_Position;

        [System.Runtime.Serialization.DataMember(Name = "Member")]
        private readonly DataMemberReferenceStorageBase m_Member;

        [System.Runtime.Serialization.DataMember(Name = "Restrictions")]
        private readonly WiringRestrictionsEnum m_Restrictions;

        [System.Runtime.Serialization.DataMember(Name = "BSignatureValue")]
        private readonly int m_BSignatureValue;

        [System.Runtime.Serialization.DataMember(Name = "MacroId")]
        private readonly long m_MacroId;

        [System.Runtime.Serialization.DataMember(Name = "BSignatureDebug")]
        private readonly string m_BSignatureDebug;

        /// <summary>
        /// Kept as a private List so the getter can offer a read-only view. Outside the constructor
        /// it is only read.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "InstanceBSignatures")]
        private readonly List<int> m_InstanceBSignatures;

        public GlobalContextNodeType NodeType
        {
            get
            {
                return this.m_NodeType;
            }
        }

        public GlobalContextDirectionType DirectionType
        {
            get
            {
                return this.m_DirectionType;
            }
        }

        public int Position
        {
            get
            {
                return this.m_Position;
            }
        }

        public DataMemberReferenceStorageBase Member
        {
            get
            {
                return this.m_Member;
            }
        }

        public WiringRestrictionsEnum Restrictions
        {
            get
            {
                return this.m_Restrictions;
            }
        }

        public int BSignatureValue
        {
            get
            {
                return this.m_BSignatureValue;
            }
        }

        public long MacroId
        {
            get
            {
                return this.m_MacroId;
            }
        }

        public string BSignatureDebug
        {
            get
            {
                return this.m_BSignatureDebug;
            }
        }

        public IEnumerable<int> InstanceBSignatures
        {
            get
            {
                // The view wraps the private list directly, so no copy is made on each call.
                return this.m_InstanceBSignatures.AsReadOnly();
            }
        }

        /// <summary>
        /// Only member and instancebsignatures are checked for null. A null bsignaturedebug is
        /// stored as null, and position, bsignaturevalue and macroid accept any value in their
        /// ranges.
        /// </summary>
        internal GlobalContextElementWithMemberAndRestrictionsStorage(GlobalContextNodeType nodetype, GlobalContextDirectionType directiontype, int position, DataMemberReferenceStorageBase member, WiringRestrictionsEnum restrictions, int bsignaturevalue, long macroid, string bsignaturedebug, IEnumerable<int> instancebsignatures)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }
            if (instancebsignatures == null)
            {
                throw new ArgumentNullException("instancebsignatures");
            }
            this.m_NodeType = nodetype;
            this.m_DirectionType = directiontype;
            this.m_Position = position;
            this.m_Member = member;
            this.m_Restrictions = restrictions;
            this.m_BSignatureValue = bsignaturevalue;
            this.m_MacroId = macroid;
            this.m_BSignatureDebug = bsignaturedebug;
            // Copying fixes the signatures at construction. For instance, if a caller's list holds
            // 3 values and later grows to 4, this object still holds 3.
            this.m_InstanceBSignatures = instancebsignatures.ToList();
        }

        public override TOut Accept<TIn, TOut>(IGlobalContextElementDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            // Subclasses override Accept so that the dispatcher sees their own type rather than
            // this one.
            return dispatcher.Visit(this, data);
        }
    }
}
