using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.SplTagService
{
    /// <summary>
    /// A tag or global constant read from a device (upload, online tag tables) that is not an object of the project: its name, value, local identifier, tag table, data type, address, comments and HMI settings.
    /// </summary>
    public class SplTagInfo : IBLTag
    {
        /// <summary>The object type the tag stands for (e.g. a constant or a PLC tag).</summary>
        public string Target { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public uint LocalIdentifier { get; set; }

        public bool LocalIdentifierIsValid { get; set; }

        public bool RuntimeIdentifierIsValid { get; set; }

        public string TagTableName { get; set; }

        /// <summary>The offline tag table of that name, or null.</summary>
        public ICoreObject TagTable { get; set; }

        public string Scope { get; set; }

        /// <summary>None: the tag is read from a device, not an object of the project.</summary>
        public ICoreObject CoreObject
        {
            get { return null; }
        }

        public string DataTypeName { get; set; }

        /// <summary>Whether the tag holds the attribute of the id as one of its properties (it has no other).</summary>
        public bool IsAttributeSupported(string attributeId)
        {
            return attributeId != null && GetType().GetProperty(attributeId) != null;
        }

        public IBLDataType DataType { get; set; }

        public bool IsStructured { get; set; }

        public IAddressDescriptor LogicalAddressDescriptor { get; set; }

        public DateTime LoadRelevantModifiedTime { get; set; }

        public DateTime ModifiedTime { get; set; }

        public CoreTextAttribute CommentObject { get; set; }

        public IDictionary<CultureInfo, string> MultiLanguageComments { get; set; }

        public bool HmiVisible { get; set; }

        public bool HmiStructureTypeRelevant { get; set; }

        public bool HmiReadOnly { get; set; }

        public string LogicalAddress { get; set; }

        public string Comment { get; set; }

        public bool IsSystemDefined { get; set; }

        /// <summary>The value of the property of that name; null where there is none.</summary>
        public object GetAttribute(string attributeName)
        {
            return GetType().GetProperty(attributeName)?.GetValue(this);
        }

        public T GetService<T>() where T : class
        {
            return this as T;
        }

        public uint RuntimeIdentifier { get; set; }

        public string DisplayName { get; set; }

        public uint[] LocalIdentifierPath { get; set; }

        public uint LocalIdentifierCrc { get; set; }

        public Siemens.Automation.DomainModel.TagAddressMode AddressMode { get; set; }

        public string AddressStrategy { get; set; }

        public bool SupportsAddressingByOffset { get; set; }

        public int AddressOffset { get; set; }

        public bool IsRetained { get; set; }

        /// <summary>The tag that holds this one as a member; null for a tag of a table.</summary>
        public IBLTag Parent { get; set; }

        public IBLTag Root => Parent == null ? this : Parent.Root;

        /// <summary>0 for every attribute: the tag is read from a device, and only objects of the project carry attribute states.</summary>
        public long GetAttributeState(string attributeName)
        {
            return 0L;
        }

        /// <summary>Nothing to delete: the tag is no object of the project (it has no core object).</summary>
        public void Delete()
        {
        }
    }
}
