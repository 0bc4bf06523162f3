namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter
{
    using System;
    using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.BlockInterface.ExportImport.ExportImportXmlConstants;
    using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    /// <summary>
    /// Writes a block interface in the official XML form: a Sections root holding one Section per
    /// interface section, a Member per line with its name, data type, remanence and accessibility,
    /// an AttributeList, a comment, start values and the children of structures. The subclasses
    /// choose per block family and dialect which attributes a member carries.
    /// </summary>
    internal abstract class OfficialExporterBase : BlockInterfaceExporter
    {
        protected OfficialExporterBase(IDeclaration blockDeclaration, XmlExportInfo exportInfo, OfficialXmlDialect dialect)
            : base(blockDeclaration, exportInfo)
        {
            Dialect = dialect;
        }

        protected OfficialXmlDialect Dialect { get; private set; }

        protected virtual string RootElementName
        {
            get { return OfficialElementNames.Sections; }
        }

        protected Core.Support.IExtensionManager ExtensionManager
        {
            get { return _blockInterface.GetExtensionManager(); }
        }

        /// <summary>
        /// The base interface first (if any), then the sections of the interface in their order.
        /// </summary>
        public override void Export()
        {
            WriteStartElement();
            WriteAttributeList(() => WriteGlobalAttributeList());
            foreach (IMember section in _BlockInterfaceStructureView.Children)
            {
                if (section.IsBase)
                {
                    ExportBase(section);
                }
                else if (section.IsSection)
                {
                    WalkSection(section, section.Name);
                }
            }
            _XW.WriteEndElement();
        }

        protected virtual void WriteStartElement()
        {
            _XW.WriteStartElement(RootElementName, OpennessXmlHandling.Instance.RootNamespace);
        }

        /// <summary>
        /// Writes an AttributeList element around what <paramref name="writeAttributes"/> writes.
        /// </summary>
        protected void WriteAttributeList(Action writeAttributes)
        {
            _XW.WriteStartElement(OfficialElementNames.AttributeList);
            writeAttributes();
            _XW.WriteEndElement();
        }

        protected virtual void WriteGlobalAttributeList()
        {
        }

        protected virtual void WriteGlobalSizeInformation()
        {
        }

        protected virtual void WriteDebugInfo()
        {
        }

        protected virtual void WriteGeneratedBlobInformation()
        {
        }

        protected virtual void ExportBase(IMember @base)
        {
        }

        /// <summary>
        /// Opens the Section element named None that data types and array data blocks use; the
        /// caller closes it.
        /// </summary>
        protected void WriteStartSectionNone()
        {
            _XW.WriteStartElement(OfficialElementNames.Section);
            _XW.WriteAttributeString(OfficialAttributeNames.Name, OfficialValueNames.None);
        }

        protected void WalkSection(IMemberContainer section, string name)
        {
            _XW.WriteStartElement(OfficialElementNames.Section);
            _XW.WriteAttributeString(OfficialAttributeNames.Name, name);
            foreach (IMember member in section)
            {
                WalkLine(member);
            }
            _XW.WriteEndElement();
        }

        /// <summary>
        /// Writes one member and, below it, its children: those of a multi-instance or of a data
        /// type through WriteChildren_Multiinstance / WriteChildren_Datatype, the others as
        /// Member elements of their own. A member the export options omit is left out.
        /// </summary>
        protected void WalkLine(IMember member)
        {
            AldeDorExportOptions exportOptions = GetSimaticExportOptions(member);
            if (MemberCanBeOmitted(member, exportOptions))
            {
                return;
            }

            _XW.WriteStartElement(OfficialElementNames.Member);
            WriteName(member);
            WriteTypedata(member);
            if (CanWriteRemanence(member))
            {
                WriteRemanence(member);
            }
            if (CanWriteAccessibility(member))
            {
                WriteAccessibility(member);
            }
            WriteAttributeList(() => WriteMemberAttributeListCore(member, exportOptions));
            WriteComments(member, exportOptions);

            ITypeData typeData = member.TypeData;
            if (typeData.IsMultiInstance)
            {
                WriteChildren_Multiinstance(member);
            }
            else if (typeData.IsType(TypeClass.UDT))
            {
                WriteChildren_Datatype(member);
            }
            else
            {
                foreach (IMember child in member)
                {
                    WalkLine(child);
                }
            }
            WriteValues(member, exportOptions, string.Empty, true);
            _XW.WriteEndElement();
        }

        protected virtual void WriteChildren_Multiinstance(IMember member)
        {
        }

        protected virtual void WriteChildren_Datatype(IMember member)
        {
        }

        protected virtual AldeDorExportOptions GetSimaticExportOptions(IMember member)
        {
            return ExtensionManager.ExecuteAldeDorExportExtensions(member) ?? AldeDorExportOptions.Default;
        }

        protected virtual bool MemberCanBeOmitted(IMember member, AldeDorExportOptions exportOptions)
        {
            return exportOptions.Member == MemberExportOption.Omit;
        }

        protected virtual bool CanWriteRemanence(IMember member)
        {
            return true;
        }

        protected virtual bool CanWriteAccessibility(IMember member)
        {
            return !member.IsOverlayMember;
        }

        /// <summary>
        /// The member's attributes: the user flags and the user-defined attributes.
        /// </summary>
        protected virtual void WriteMemberAttributeListCore(IMember member, AldeDorExportOptions exportOptions)
        {
            WriteUserFlags(member, exportOptions);
            WriteUserDefinedAttributes(member);
        }

        protected virtual void WriteHMIFlagsCore(IMember member, AldeDorExportOptions exportOptions)
        {
            WriteBooleanAttribute(OfficialAttributeNames.ExternalAccessible, member.IsHmiAccessible, false, true);
            WriteBooleanAttribute(OfficialAttributeNames.ExternalVisible, member.IsHmiVisible, false, true);
            WriteBooleanAttribute(OfficialAttributeNames.ExternalWritable, !member.IsHmiReadonly, false, true);
        }

        protected void WriteUserDefinedAttributes(IMember member)
        {
            var attributes = _blockInterface.UDAManager.GetAttributeValues(member.MemberID.ToString());
            if (attributes == null)
            {
                return;
            }
            foreach (var attribute in attributes)
            {
                WriteStringAttribute(attribute.Key, attribute.Value, false, false);
            }
        }

        protected virtual void WriteInternalId(IMember member)
        {
            WriteIntegerAttribute("InternalId", Utilities.GetLine(member).Id.ToString(), true, false);
        }

        protected virtual void WriteAdditionalTypeInfo(IMember member)
        {
        }

        protected void WriteIntegerAttribute(string name, string value, bool isImportant, bool isSigned)
        {
            WriteTypedAttribute(OfficialElementNames.IntegerAttribute, name, value, isImportant, isSigned);
        }

        protected void WriteBooleanAttribute(string name, bool value, bool isImportant, bool isSystemDefined)
        {
            WriteTypedAttribute(OfficialElementNames.BooleanAttribute, name, value ? "true" : "false", isImportant, isSystemDefined);
        }

        protected void WriteStringAttribute(string name, string value, bool isImportant, bool isSystemDefined)
        {
            WriteTypedAttribute(OfficialElementNames.StringAttribute, name, value, isImportant, isSystemDefined);
        }

        /// <summary>
        /// One attribute of an AttributeList; an unimportant one is marked Informative, a
        /// system-defined (or signed) one SystemDefined, as the importer reads them.
        /// </summary>
        private void WriteTypedAttribute(string elementName, string name, string value, bool isImportant, bool isSystemDefined)
        {
            _XW.WriteStartElement(elementName);
            _XW.WriteAttributeString(OfficialAttributeNames.Name, name);
            if (!isImportant)
            {
                _XW.WriteAttributeString(OfficialAttributeNames.Informative, "true");
            }
            if (isSystemDefined)
            {
                _XW.WriteAttributeString(OfficialAttributeNames.SystemDefined, "true");
            }
            _XW.WriteString(value);
            _XW.WriteEndElement();
        }

        protected override void WriteTypedata(IMember member)
        {
            _XW.WriteAttributeString(OfficialAttributeNames.Datatype, member.TypeData.DisplayName);
        }

        /// <summary>
        /// A start value given by a constant: its name, under the member's path.
        /// </summary>
        protected override void WriteConstantValue(IMember member, ConstantValue value, AldeDorExportOptions exportOptions)
        {
            _XW.WriteStartElement(OfficialElementNames.StartValue);
            _XW.WriteAttributeString(OfficialAttributeNames.Path, member.GetFullName(':'));
            _XW.WriteAttributeString(OfficialAttributeNames.ConstantName, value.DisplayText);
            _XW.WriteEndElement();
        }

        protected override void WriteBulkValue(IMember member, BulkValue value, AldeDorExportOptions exportOptions)
        {
            _XW.WriteStartElement(OfficialElementNames.StartValue);
            _XW.WriteAttributeString(OfficialAttributeNames.Path, member.GetFullName(':'));
            _XW.WriteAttributeString(OfficialAttributeNames.IsBulkValue, "true");
            _XW.WriteString(value.DisplayText);
            _XW.WriteEndElement();
        }
    }
}
