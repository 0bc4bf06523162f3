// Stands in for the host framework's Siemens.Automation.DomainServices interface IBLTag, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IBLTag
    {
        /// <summary>Whether the tag's data type has members (a structure, an array, a data block).</summary>
        bool IsStructured { get; }
        string Name { get; set; }
        string Value { get; set; }
        Siemens.Automation.ObjectFrame.ICoreObject TagTable { get; }
        /// <summary>The kind of CPU the tag belongs to (e.g. "S71500").</summary>
        string Scope { get; }
        /// <summary>The tag's object in the project; null for a tag that is none.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject CoreObject { get; }
        string DataTypeName { get; }
        /// <summary>Whether the tag has the attribute of the id (e.g. "NamePath").</summary>
        bool IsAttributeSupported(string attributeId);
        IBLDataType DataType { get; }
        IAddressDescriptor LogicalAddressDescriptor { get; set; }
        /// <summary>The address as text (e.g. "%I0.0"); null for a tag without address.</summary>
        string LogicalAddress { get; set; }
        /// <summary>The tag's comment in the editing language; set by the safety program on its tags.</summary>
        string Comment { get; set; }
        /// <summary>Whether the system created the tag (system and clock memory, hardware identifiers ...).</summary>
        bool IsSystemDefined { get; set; }
        /// <summary>The name as shown (quoted where needed).</summary>
        string DisplayName { get; }
        /// <summary>The local ids from the tag table down to the tag.</summary>
        uint[] LocalIdentifierPath { get; }
        /// <summary>The checksum over the local ids of the tag path.</summary>
        uint LocalIdentifierCrc { get; }
        /// <summary>Whether the tag is addressed by its logical address or by its symbol only.</summary>
        Siemens.Automation.DomainModel.TagAddressMode AddressMode { get; }
        /// <summary>How the tag's address is found (as the PLC's address model names it).</summary>
        string AddressStrategy { get; }
        /// <summary>Whether the tag can be addressed by a byte offset (a classic address).</summary>
        bool SupportsAddressingByOffset { get; set; }
        /// <summary>The value of the tag's attribute of that name; null where it has none.</summary>
        object GetAttribute(string attributeName);
        /// <summary>The service of the tag of that type (its property container ...); null where it has none.</summary>
        T GetService<T>() where T : class;

        /// <summary>The object type the tag stands for (e.g. "SimaticConstantTagData" for a constant).</summary>
        string Target { get; }
        uint LocalIdentifier { get; set; }
        bool LocalIdentifierIsValid { get; set; }
        /// <summary>The runtime id of the data the tag addresses (a data block's).</summary>
        uint RuntimeIdentifier { get; set; }
        /// <summary>Whether the tag has been given a runtime id.</summary>
        bool RuntimeIdentifierIsValid { get; }
        /// <summary>The tag's offset in the structure that holds it.</summary>
        int AddressOffset { get; set; }
        System.DateTime LoadRelevantModifiedTime { get; set; }

        /// <summary>When the tag was last changed.</summary>
        System.DateTime ModifiedTime { get; }
        Siemens.Automation.ObjectFrame.CoreTextAttribute CommentObject { get; }
        bool HmiVisible { get; set; }
        bool HmiStructureTypeRelevant { get; set; }
        bool HmiReadOnly { get; set; }
        bool IsRetained { get; set; }
        /// <summary>The tag that holds this one as a member; null for a tag of a table.</summary>
        IBLTag Parent { get; }
        /// <summary>The outermost tag this one is a member of; the tag itself for a tag of a table.</summary>
        IBLTag Root { get; }
        /// <summary>The state of the tag's attribute of that name (0: the attribute holds a valid value).</summary>
        long GetAttributeState(string attributeName);
        /// <summary>Deletes the tag from its tag table.</summary>
        void Delete();
    }
}
