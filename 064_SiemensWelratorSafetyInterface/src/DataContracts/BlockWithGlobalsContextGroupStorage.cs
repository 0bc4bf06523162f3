/*
 * Holds one instruction block's name, two flags, an access record and the list of global context
 * groups that belong to it, all fixed once constructed. The internal constructor is the only
 * constructor declared; it rejects a null name, access record or group sequence and copies the
 * groups into a private list. Getters return the stored values, and the group list only as a
 * read-only view. Accept hands the object to the dispatcher's Visit overload for this exact type.
 */
namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "BlockWithGlobalsContextGroup")]
    public class BlockWithGlobalsContextGroupStorage : BlockContextGroupStorageBase
    {
        /// <summary>
        /// The DataMember names are the element names written to and read from serialized data, so
        /// renaming one breaks the match with data written under the old name.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "InstuctionBlockName")]
        private readonly string m_InstuctionBlockName;

        [System.Runtime.Serialization.DataMember(Name = "ContainsGlobalContext")]
        private readonly bool m_ContainsGlobalContext;

        [System.Runtime.Serialization.DataMember(Name = "ContainsPropagation")]
        private readonly bool m_ContainsPropagation;

        [System.Runtime.Serialization.DataMember(Name = "AccessRecord")]
        private readonly GlobalContextAccessRecordStorageBase m_AccessRecord;

        [System.Runtime.Serialization.DataMember(Name = "GlobalContextGroups")]
        private readonly List<GlobalContextGroupStorageBase> m_GlobalContextGroups;

        public string InstuctionBlockName
        {
            get
            {
                return this.m_InstuctionBlockName;
            }
        }

        public bool ContainsGlobalContext
        {
            get
            {
                return this.m_ContainsGlobalContext;
            }
        }

        public bool ContainsPropagation
        {
            get
            {
                return this.m_ContainsPropagation;
            }
        }

        public GlobalContextAccessRecordStorageBase AccessRecord
        {
            get
            {
                return this.m_AccessRecord;
            }
        }

        public IEnumerable<GlobalContextGroupStorageBase> GlobalContextGroups
        {
            get
            {
                // AsReadOnly wraps the private list without copying it, so callers can enumerate
                // the groups but cannot add, remove or replace any.
                return this.m_GlobalContextGroups.AsReadOnly();
            }
        }

        internal BlockWithGlobalsContextGroupStorage(string instuctionblockname, bool containsglobalcontext, bool containspropagation, GlobalContextAccessRecordStorageBase accessrecord, IEnumerable<GlobalContextGroupStorageBase> globalcontextgroups)
        {
            if (instuctionblockname == null)
            {
                throw new ArgumentNullException("instuctionblockname");
            }
            if (accessrecord == null)
            {
                throw new ArgumentNullException("accessrecord");
            }
            if (globalcontextgroups == null)
            {
                throw new ArgumentNullException("globalcontextgroups");
            }
            this.m_InstuctionBlockName = instuctionblockname;
            this.m_ContainsGlobalContext = containsglobalcontext;
            this.m_ContainsPropagation = containspropagation;
            this.m_AccessRecord = accessrecord;
            // ToList enumerates the sequence once and copies it. A lazily built sequence is
            // evaluated here, later changes to the caller's collection do not reach this object,
            // and an empty sequence gives an empty list.
            this.m_GlobalContextGroups = globalcontextgroups.ToList();
        }

        public override TOut Accept<TIn, TOut>(IBlockContextGroupDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }

            // The compile-time type of this selects the Visit overload for this class, and the
            // dispatcher's result is returned unchanged.
            return dispatcher.Visit(this, data);
        }
    }
}
