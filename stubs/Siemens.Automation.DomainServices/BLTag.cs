// Stands in for the host framework's tag service: a PLC tag of a tag table, the business logic
// ("Siemens.Automation.DomainServices.TagService") of the tag's object and its structure item. It holds the name,
// logical address, data type, local id and HMI access it is given; a tag without a local id has no valid
// type-safe address, and the error state of its last check (a tag at the root of its table). It has no members and no
// generic (data block) address.
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Automation.DomainServices
{
    public sealed class BLTag : IBLRootTag, IStructureItem, IAbsoluteAddress, IAddressTypeSafe, IAccessiblity, IBusinessLogicObject
    {
        readonly Accessiblity m_HmiAccess;

        public BLTag(string name, string logicalAddress, BLDataType dataType, uint localIdentifier, Accessiblity hmiAccess)
        {
            Name = name;
            LogicalAddress = logicalAddress;
            DataType = dataType;
            LocalIdentifier = localIdentifier;
            m_HmiAccess = hmiAccess;
        }

        public ICoreObject CoreObject { get; set; }

        /// <summary>The error state of the tag's last check (0: none; the low eight bits are hints).</summary>
        public long ErrorState { get; set; }

        public long RetrieveErrorState() => ErrorState;

        public string Name { get; set; }

        public string DisplayName => "\"" + Name + "\"";

        public string LogicalAddress { get; set; }

        /// <summary>The parts of the logical address by category (as the address service gives them); null where none was given.</summary>
        public IAddressDescriptor LogicalAddressDescriptor { get; set; }

        public BLDataType DataType { get; }

        IBLDataType IBLTag.DataType => DataType;

        IDataType IStructureItem.DataType => DataType;

        public string DataTypeName => DataType?.Name;

        public uint LocalIdentifier { get; set; }

        public bool LocalIdentifierIsValid { get => LocalIdentifier != 0; set { } }

        public uint[] LocalIdentifierPath => LocalIdentifierIsValid ? new[] { LocalIdentifier } : new uint[0];

        public uint LocalIdentifierCrc => 0;

        public uint RuntimeIdentifier { get; set; }

        public bool RuntimeIdentifierIsValid => RuntimeIdentifier != 0;

        public ICoreObject TagTable => CoreObject?.GetParent();

        public TagAddressMode AddressMode => TagAddressMode.NotApplicable;

        public string AddressStrategy => null;

        public bool SupportsAddressingByOffset { get; set; }

        public string Scope => null;

        public string Target => null;

        public bool HmiVisible { get => m_HmiAccess.HasFlag(Accessiblity.HmiVisible); set { } }

        public bool HmiReadOnly { get => m_HmiAccess.HasFlag(Accessiblity.HmiReadOnly); set { } }

        public bool HmiStructureTypeRelevant { get; set; }

        public string Value { get; set; }

        // Structure item: a tag is the root of its structure and has no members.
        IStructureItem IStructureItem.Parent => null;

        public IReadOnlyList<IStructureItem> Children { get; } = new IStructureItem[0];

        IStructureRoot IStructureItem.Root => null;

        IMLString IStructureItem.Comment => null;

        public IAccessiblity Access => this;

        public Accessiblity this[Consumer consumer] => consumer == Consumer.HMIDevice ? m_HmiAccess : Accessiblity.None;

        public IAbsoluteAddress AbsoluteAddress => this;

        public string GetQuotedNamePath() => DisplayName;

        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;

        public T GetService<T>() where T : class => this as T;

        // Address: type-safe by the local id; no generic address.
        public bool SupportsGenericAddressing => false;

        public bool SupportsTypeSafeAddressing => true;

        public IAddressTypeSafe TypeSafeAddress => LocalIdentifierIsValid ? this : null;

        public bool IsValidGenericAddress => false;

        public bool IsValidTypeSafeAddress => LocalIdentifierIsValid;

        public IAddressGeneric GenericAddress => null;

        public IReadOnlyList<uint> LidPath => LocalIdentifierPath;

        public uint Rid => RuntimeIdentifier;

        public uint CRC => LocalIdentifierCrc;

        // Members of the tag that the callers here don't read.
        public bool IsStructured => false;
        public bool IsAttributeSupported(string attributeId) => throw new NotSupportedException();
        /// <summary>The comment it is given; null until then.</summary>
        public string Comment { get; set; }
        public bool IsSystemDefined { get => false; set => throw new NotSupportedException(); }
        public object GetAttribute(string attributeName) => throw new NotSupportedException();
        public int AddressOffset { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public DateTime LoadRelevantModifiedTime { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public DateTime ModifiedTime => throw new NotSupportedException();
        public CoreTextAttribute CommentObject => null;
        public bool IsRetained { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        IBLTag IBLTag.Parent => null;
        public IBLTag Root => this;
        public long GetAttributeState(string attributeName) => throw new NotSupportedException();
        public void Delete() => throw new NotSupportedException();
    }
}
