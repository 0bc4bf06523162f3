// Stands in for the host framework's business logic of a PLC tag of a tag table (the IBLRootTag a tag's core object
// serves): it holds the tag's name, address text, data type name, error state of its last check and HMI flags as they
// are set. It has no address descriptor and no data type object (the framework's address service and type system are
// not here): callers take the address text and the type name, as they do without them. Members nobody calls throw.
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Automation.DomainServices
{
    public class BLRootTag : IBLRootTag, IBusinessLogicObject
    {
        public BLRootTag(string name, string logicalAddress, string dataTypeName, long errorState)
        {
            Name = name;
            LogicalAddress = logicalAddress;
            DataTypeName = dataTypeName;
            ErrorState = errorState;
        }

        /// <summary>The error state of the tag's last check (0: none; the low eight bits are hints).</summary>
        public long ErrorState { get; set; }

        public long RetrieveErrorState() => ErrorState;

        public ICoreObject CoreObject { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public string LogicalAddress { get; set; }

        public string DataTypeName { get; }

        /// <summary>No data type object: the type system is not here.</summary>
        public IBLDataType DataType => null;

        /// <summary>No address descriptor: the address service is not here.</summary>
        public IAddressDescriptor LogicalAddressDescriptor { get => null; set => throw new NotSupportedException(); }

        public bool IsSystemDefined { get; set; }

        public bool HmiVisible { get; set; }

        public bool HmiStructureTypeRelevant { get; set; }

        public bool HmiReadOnly { get; set; }

        /// <summary>No comment text was given.</summary>
        public CoreTextAttribute CommentObject => null;

        public uint RuntimeIdentifier { get; set; }

        /// <summary>A tag of a new table has been given no runtime id yet.</summary>
        public bool RuntimeIdentifierIsValid => false;

        public uint LocalIdentifier { get; set; }

        public bool LocalIdentifierIsValid { get; set; }

        public uint[] LocalIdentifierPath => new[] { LocalIdentifier };

        public uint LocalIdentifierCrc => 0;

        public ICoreObject TagTable => CoreObject?.GetParent();

        public IBLTag Parent => null;

        public IBLTag Root => this;

        public bool IsStructured => throw new NotSupportedException();
        public string Scope => throw new NotSupportedException();
        public bool IsAttributeSupported(string attributeId) => throw new NotSupportedException();
        public string Comment => throw new NotSupportedException();
        public string DisplayName => throw new NotSupportedException();
        public Siemens.Automation.DomainModel.TagAddressMode AddressMode => throw new NotSupportedException();
        public string AddressStrategy => throw new NotSupportedException();
        public bool SupportsAddressingByOffset { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public object GetAttribute(string attributeName) => throw new NotSupportedException();
        public T GetService<T>() where T : class => throw new NotSupportedException();
        public string Target => throw new NotSupportedException();
        public int AddressOffset { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public DateTime LoadRelevantModifiedTime { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public DateTime ModifiedTime => throw new NotSupportedException();
        public bool IsRetained { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public long GetAttributeState(string attributeName) => throw new NotSupportedException();
        public void Delete() => throw new NotSupportedException();
    }
}
