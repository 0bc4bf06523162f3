/*
 * Wraps an IStructureItem so that OPC export works on a tree of wrappers. Children and the data
 * type are re-wrapped as OpcUaStructureItemWrapper and OpcUaDataTypeWrapper, and most other values
 * are read from the wrapped item once and cached. Parent is the wrapper that created the child, so
 * it follows the wrapper tree. Addressing members and GetService cast the wrapped item and forward
 * each call uncached. Access returns this wrapper, whose indexer caches accessibility for OPC UA
 * clients and HMI devices and reports Invisible for any other consumer.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;

namespace Siemens.Welrator.OPC
{
    internal class OpcUaStructureItemWrapper : IStructureItem, IServiceProvider, IRelativeAddress, IStructureItemIndexed, IAccessiblity
    {
        private IAbsoluteAddress m_AbsoluteAddress;
        private IReadOnlyList<IStructureItem> m_Children;
        private IMLString m_Comment;
        private IDataType m_DataType;
        private string m_Name;
        private IEnumerable<string> m_NamePath;
        private IStructureItem m_Parent;
        private string m_QuotedNamePath;

        private IStructureRoot m_Root;

        /// <summary>
        /// Null when the wrapped item is not indexed; Indices then returns null.
        /// </summary>
        private IStructureItemIndexed m_StructureItemIndexed;
        private IReadOnlyList<int> m_Indices;
        private Accessiblity? m_OpcAccessibility;
        private Accessiblity? m_HMIAccessibility;

        private int m_ComplexType;

        private bool m_Skipped;

        /// <summary>
        /// The item all reads are delegated to, fixed by the constructor.
        /// </summary>
        protected IStructureItem WrappedItem { get; private set; }

        /// <summary>
        /// A root wrapper has no parent, so its Parent is null even when the wrapped item has one.
        /// </summary>
        public OpcUaStructureItemWrapper(IStructureItem item, OpcUaStructureItemWrapper parent = null)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            WrappedItem = item;
            m_StructureItemIndexed = item as IStructureItemIndexed;
            m_Parent = parent;
        }

        public IAbsoluteAddress AbsoluteAddress
        {
            get
            {
                if (m_AbsoluteAddress == null)
                {
                    m_AbsoluteAddress = WrappedItem.AbsoluteAddress;
                }

                return m_AbsoluteAddress;
            }
        }

        public IAccessiblity Access
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// The child wrappers are built once and the same instances are returned afterwards. Values
        /// set on them, such as IsSkipped or ComplexType, therefore persist between calls.
        /// </summary>
        public IReadOnlyList<IStructureItem> Children
        {
            get
            {
                if (m_Children == null)
                {
                    List<IStructureItem> children = new List<IStructureItem>();
                    foreach (IStructureItem structureItem in WrappedItem.Children)
                    {
                        children.Add(new OpcUaStructureItemWrapper(structureItem, this));
                    }

                    m_Children = children;
                }
                return m_Children;
            }
        }

        public IMLString Comment
        {
            get
            {
                if (m_Comment == null)
                {
                    m_Comment = WrappedItem.Comment;
                }
                return m_Comment;
            }
        }

        /// <summary>
        /// Created on first access. A null DataType on the wrapped item makes the
        /// OpcUaDataTypeWrapper constructor throw.
        /// </summary>
        public IDataType DataType
        {
            get
            {
                if (m_DataType == null)
                {
                    m_DataType = new OpcUaDataTypeWrapper(WrappedItem.DataType);
                }
                return m_DataType;
            }
        }

        public string Name
        {
            get
            {
                if (m_Name == null)
                {
                    m_Name = WrappedItem.Name;
                }
                return m_Name;
            }
        }

        /// <summary>
        /// Returns the wrapper passed to the constructor rather than the wrapped item's parent.
        /// </summary>
        public IStructureItem Parent
        {
            get
            {
                return m_Parent;
            }
        }

        public IStructureRoot Root
        {
            get
            {
                if (m_Root == null)
                {
                    m_Root = WrappedItem.Root;
                }

                return m_Root;
            }
        }

        /// <summary>
        /// The addressing members cast the wrapped item on every call, so it has to implement
        /// IRelativeAddress for them to work.
        /// </summary>
        public bool SupportsGenericAddressing
        {
            get { return ((IRelativeAddress)WrappedItem).SupportsGenericAddressing; }
        }

        public bool IsValidGenericAddress
        {
            get { return ((IRelativeAddress)WrappedItem).IsValidGenericAddress; }
        }

        public int ComplexType
        {
            get { return m_ComplexType; }
            set { m_ComplexType = value; }
        }

        /// <summary>
        /// Asks the identity service about the wrapped item, not the wrapper, on every call.
        /// </summary>
        public bool IsComplexType
        {
            get
            {
                return OpcUAKnownNodes.m_IdentityService.IsPotentialComplexType(WrappedItem, false);
            }
        }

        public bool IsSkipped
        {
            get { return m_Skipped; }
            set { m_Skipped = value; }
        }

        public uint GenericCumulatedOffset
        {
            get { return ((IRelativeAddress)WrappedItem).GenericCumulatedOffset; }
        }

        public bool SupportsTypeSafeAddressing
        {
            get { return ((IRelativeAddress)WrappedItem).SupportsTypeSafeAddressing; }
        }

        public bool IsValidTypeSafeAddress
        {
            get { return ((IRelativeAddress)WrappedItem).IsValidTypeSafeAddress; }
        }

        public IReadOnlyList<uint> TypeSafeCumulatedLidPath
        {
            get { return ((IRelativeAddress)WrappedItem).TypeSafeCumulatedLidPath; }
        }

        public IEnumerable<string> GetNamePath()
        {
            if (m_NamePath == null)
            {
                m_NamePath = WrappedItem.GetNamePath();
            }
            return m_NamePath;
        }

        public string GetQuotedNamePath()
        {
            if (m_QuotedNamePath == null)
            {
                m_QuotedNamePath = WrappedItem.GetQuotedNamePath();
            }
            return m_QuotedNamePath;
        }

        /// <summary>
        /// Also needs the wrapped item to implement IServiceProvider.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return ((IServiceProvider)WrappedItem).GetService(serviceType);
        }

        IReadOnlyList<int> IStructureItemIndexed.Indices
        {
            get
            {
                if (m_StructureItemIndexed == null)
                {
                    return null;
                }

                if (m_Indices == null)
                {
                    m_Indices = m_StructureItemIndexed.Indices;
                }
                return m_Indices;
            }
        }

        /// <summary>
        /// Only OpcUaClient and HMIDevice are read from the wrapped item, each cached separately.
        /// Every other consumer is reported as Invisible without asking the wrapped item.
        /// </summary>
        public Accessiblity this[Consumer consumer]
        {
            get
            {
                Accessiblity accessiblity;

                switch (consumer)
                {
                    case Consumer.OpcUaClient:
                        if (m_OpcAccessibility.HasValue == false)
                        {
                            m_OpcAccessibility = WrappedItem.Access[consumer];
                        }

                        accessiblity = m_OpcAccessibility.Value;
                        break;
                    case Consumer.HMIDevice:
                        if (m_HMIAccessibility.HasValue == false)
                        {
                            m_HMIAccessibility = WrappedItem.Access[consumer];
                        }

                        accessiblity = m_HMIAccessibility.Value;
                        break;
                    default:
                        accessiblity = Accessiblity.Invisible;
                        break;
                }
                return accessiblity;
            }
        }
    }
}
