using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Implements the storage contract for data on plain global access with type and usages
    /// </summary>
    [DataContract(Name = "PlainGlobalAccessWithTypeAndUsages", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
    [KnownType(typeof(PlainBlockAccessStorage))]
    [KnownType(typeof(PlainMemoryAccessStorage))]
    [KnownType(typeof(PlainPeripheryAccessStorage))]
    public abstract class PlainGlobalAccessWithTypeAndUsagesStorageBase : PlainGlobalAccessStorageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlainGlobalAccessWithTypeAndUsagesStorageBase"/> class.
        /// </summary>
        /// <param name="accesstype">the access type.</param>
        /// <param name="blockusages">the list of block usages.</param>
        protected PlainGlobalAccessWithTypeAndUsagesStorageBase(AccessType accesstype, IEnumerable<PlainBlockUsageStorageBase> blockusages)
        {
            // The access type is a value type and needs no check. Only the usage list can be null
            // here.
            if (blockusages == null)
            {
                throw new ArgumentNullException("blockusages");
            }

            m_AccessType = accesstype;
            // The list is copied, so the derived access records keep their own snapshot of the
            // usages. An empty list is allowed.
            m_BlockUsages = blockusages.ToList();
        }

        /// <summary>
        /// Gets the access type.
        /// </summary>
        /// <value>The access type.</value>
        public AccessType AccessType
        {
            get
            {
                return m_AccessType;
            }
        }

        /// <summary>
        /// Gets the list of block usages.
        /// </summary>
        /// <value>The list of block usages.</value>
        public IEnumerable<PlainBlockUsageStorageBase> BlockUsages
        {
            get
            {
                // The list is exposed read-only so that the serialized BlockUsages member cannot
                // be changed through this property.
                return m_BlockUsages.AsReadOnly();
            }
        }

        /// <summary>
        /// The access type.
        /// </summary>
        [DataMember(Name="AccessType")]
        private readonly AccessType m_AccessType;

        /// <summary>
        /// The list of block usages.
        /// </summary>
        [DataMember(Name="BlockUsages")]
        private readonly List<PlainBlockUsageStorageBase> m_BlockUsages;
    }
}
