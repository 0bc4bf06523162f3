using System;
using System.IO;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;

using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Iecpl system datatype
    /// </summary>
    internal sealed class SystemDatatype : IecplObjectBase, IInternalSystemDataType, System.IServiceProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemDatatype"/> class.
        /// </summary>
        public SystemDatatype(ICoreObject coreObject, int serviceCookie)
            : base(coreObject, BlockClass.SDT, serviceCookie, false)
        {
        }

        /// <summary>
        /// Gets the runtime identification.
        /// </summary>
        /// <value>The runtime identification.</value>
        public override RId2 RId
        {
            // The second part is Number truncated to 16 bits, so numbers above 65535 wrap.
            get { return new RId2(2554, (ushort)Number); }
        }

        /// <summary>
        /// Gets the block kind.
        /// </summary>
        /// <value>The block kind.</value>
        public override BlockKind Kind
        {
            get { return BlockKind.SystemDataType; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is system.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is system; otherwise, <c>false</c>.
        /// </value>
        public bool IsSystem
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the feedback context. System datatypes have none.
        /// </summary>
        public override IFeedbackContext FeedbackContext
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Imports the XML.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="flags">The flags.</param>
        /// <param name="version">Version of the import (from xml exported with this version of interfaceconverter)</param>
        /// <param name="schemaValid">flag if xml file has to be checked against xsd file</param>
        /// <param name="log">The log</param>
        protected override void ImportXML(XmlReader reader, ImportFlags flags, string version, bool schemaValid, VELVOTROLibraryCreationLog log)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // Captured before the loop so the comment access flags are set after parsing only for
            // a first import.
            bool setVersionObjectProperties = ((flags & ImportFlags.FirstImport) != 0);
            bool exportVersionFound = false;

            do
            {
                string currentVersion;

                // Head Tag
                if (XmlNodeType.Element == reader.NodeType)
                {
                    // Both head tag spellings are accepted on import, although export writes
                    // S7SYSTEMDATATYPE or S7SYSTEMTYPE.
                    if ("S7TYPE" == reader.Name || "S7SYSTEMDATATYPE" == reader.Name)
                    {
                        CoreAttributes.Subtype = "SDT";

                        // moves to name
                        if (reader.MoveToAttribute("Name"))
                        {
                            // name
                            ImportSetName(reader.Value, flags, false);
                        }

                        // moves to system
                        if (reader.GetAttribute("System") != "true")
                        {
                            // A missing System attribute is also rejected, because only the exact
                            // string "true" passes.
                            throw new InvalidDataException("Creation of system data type " + CoreAttributes.Name + " failed. System flag is set to false.");
                        }

                        if (reader.MoveToAttribute("Modified"))
                        {
                            TimestampData.Modified = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);
                        }

                        if (reader.MoveToAttribute("BlockLanguageLevel"))
                        {
                            long blockLanguageLevel;
                            // An unparsable level falls back to 1 instead of failing the import; a
                            // missing attribute stores nothing.
                            if (!long.TryParse(reader.Value, out blockLanguageLevel))
                            {
                                blockLanguageLevel = 1;
                            }

                            SetExpandoBlockAttribute("BlockLanguageLevel", blockLanguageLevel);
                        }

                        // "SystemBlockFolderName" is optional
                        if (reader.MoveToAttribute("SystemBlockFolderName") && !string.IsNullOrEmpty(reader.Value))
                        {
                            SetExpandoBlockAttribute("LibrarySystemBlockFolder", reader.Value);
                        }

                        // The creation id is a fresh UTC tick count taken at import time, not a
                        // value read from the XML.
                        GeneralBlockSourceData.CreationId = DateTimeExtensions.EnhancedUtcNow.Ticks;
                    }
                }

                // Head Tag for InstanceDB (e.g. CPU_PARAMETERS)
                if (XmlNodeType.Element == reader.NodeType && "InstanceDB" == reader.Name)
                {
                    if (reader.MoveToAttribute("Subtype") && !string.IsNullOrEmpty(reader.Value))
                    {
                        SetExpandoBlockAttribute("LibraryDBSubtype", reader.Value);
                    }

                    if (reader.MoveToAttribute("CreationLanguage") && !string.IsNullOrEmpty(reader.Value))
                    {
                        SetExpandoBlockAttribute("LibraryDBCreationLanguage", reader.Value);
                    }

                    if (reader.MoveToAttribute("SystemBlockFolderName") && !string.IsNullOrEmpty(reader.Value))
                    {
                        SetExpandoBlockAttribute("LibraryDBSystemBlockFolder", reader.Value);
                    }

                    // Steps past the InstanceDB element so the checks below see its first child.
                    reader.Read();
                }

                // Export Version
                if (XmlNodeType.Element == reader.NodeType && "ExportVersion" == reader.Name)
                {
                    string exportVersion = reader.ReadElementContentAsString();
                    exportVersionFound = true;
                    // The version is checked only for ImportFlags.None; any other flag combination
                    // skips it.
                    if (flags == ImportFlags.None && !ValidateAssemblyVersion(exportVersion, out currentVersion))
                    {
                        throw new InvalidOperationException("XML file with version " + exportVersion + " can't be imported with assembly version " + currentVersion + ".");
                    }
                }

                // "Comments" section is incompatible with "Comments in all languages" feature.
                // We don't expect elements belonging to the "Comments" section in a developers interface.converter XML file.
                // As it is simplier to skip the whole section instead of skipping every single "Comment" within the section, we do that here.
                if (XmlNodeType.Element == reader.NodeType && "Comments" == reader.Name)
                {
                    // Reads forward until the matching end tag; a document that ends first makes
                    // Read return false and this loop never stops.
                    while (!(XmlNodeType.EndElement == reader.NodeType && "Comments" == reader.Name))
                    {
                        reader.Read();
                    }

                    // Steps past the end tag so the checks below start on the next node.
                    reader.Read();
                }

                // Single "Comment" sections are incompatible with "Comments in all languages" feature.
                // We don't expect elements belonging to a "Comment" section in a developers interface.converter XML file.
                // As they are part of the main "Comments" section, we probably already have skipped this section.
                // But to be sure, we do that here again.
                if (XmlNodeType.Element == reader.NodeType && "Comment" == reader.Name)
                {
                    while (!(XmlNodeType.EndElement == reader.NodeType && "Comment" == reader.Name))
                    {
                        reader.Read();
                    }

                    reader.Read();
                }

                if (XmlNodeType.Element == reader.NodeType && "HEADER" == reader.Name)
                {
                    if (reader.MoveToAttribute("Subtype") || reader.MoveToAttribute("SubType"))
                    {
                        // The attribute value must equal the block type's string form, otherwise
                        // the import is rejected.
                        if (reader.Value != null && reader.Value != InternalUtilities.AsString(Blocktype))
                        {
                            throw new BlockLogicException(reader.Value + " is not a valid subtype for type SDT");
                        }
                    }

                    if (reader.MoveToAttribute("Number"))
                    {
                        // Throws a FormatException for a non-numeric Number; the value is later
                        // cast to ushort in RId, so it should fit 0 to 65535.
                        int blockNumber = Convert.ToInt32(reader.Value, 10);
                        Number = blockNumber;
                    }

                    if (reader.MoveToAttribute("Language"))
                    {
                        // The same numeric language value feeds both the source data and the
                        // LanguageId expando attribute.
                        GeneralBlockSourceData.BlockLanguage = (ProgrammingLanguage)Convert.ToInt32(reader.Value);
                        ExpandoInformation.SetAttribute("LanguageId", Convert.ToInt32(reader.Value, 10));
                    }

                    if (reader.MoveToAttribute("InterfaceModified") && (reader.Value != null))
                    {
                        // InterfaceModified also sets the parameter, structure and offset
                        // timestamps; the specific attributes below then override them.
                        DateTime importedDateTime = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);

                        TimestampData.InterfaceModified = importedDateTime;
                        TimestampData.ParameterModified = importedDateTime;
                        TimestampData.StructureModified = importedDateTime;
                        TimestampData.OffsetRelevantModified = importedDateTime;

                        if ((flags & ImportFlags.FirstImport) == ImportFlags.FirstImport)
                        {
                            // The interface-modified id is set only on a first import; later
                            // imports leave the stored id unchanged.
                            GeneralBlockSourceData.InterfaceModifiedId = TimestampConverter.DateTimeToTimeId(importedDateTime);
                        }
                    }

                    if (reader.MoveToAttribute("ParameterModified") && (reader.Value != null))
                    {
                        TimestampData.ParameterModified = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);
                    }

                    if (reader.MoveToAttribute("StructureModified") && (reader.Value != null))
                    {
                        var structureModified = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);
                        // A zero StructureModified is ignored, so the value copied from
                        // InterfaceModified stays.
                        if (structureModified.Ticks > 0)
                        {
                            TimestampData.StructureModified = structureModified;
                        }
                    }

                    if ((flags & ImportFlags.FirstImport) == ImportFlags.FirstImport)
                    {
                        // Expand the EXTENDED_HEADER
                        reader.Read();
                        if (XmlNodeType.Element == reader.NodeType && "EXTENDED_HEADER" == reader.Name)
                        {
                            Header.ImportExtendedHeader(reader, flags);
                        }
                        else
                        {
                            throw new BlockLogicException("Missing EXTENDED_HEADER-node. Please specify it!");
                        }
                    }
                }

                // Import the data from the xml
                if (XmlNodeType.Element == reader.NodeType && "Interface" == reader.Name)
                {
                    // The subtree reader limits the interface import to this element; the
                    // following Read moves the outer reader past it.
                    XmlImportBlockInterface(reader.ReadSubtree(), flags, version, schemaValid, log); // Import from xmlnode
                    reader.Read();
                }

                // Leave loop?
                if (XmlNodeType.EndElement == reader.NodeType && "S7SYSTEMTYPE" == reader.Name)
                {
                    break;
                }
            }
            while (reader.Read());

            string assemblyVersion;
            if (!exportVersionFound && flags == ImportFlags.None && !ValidateAssemblyVersion(string.Empty, out assemblyVersion))
            {
                throw new InvalidOperationException("XML files without export version can only be imported with V11.0 increment 6. Current is " + assemblyVersion);
            }

            if (setVersionObjectProperties)
            {
                CommentUtilities.SetCommentAccessFlags(CoreAttributes, true, true);
            }
        }

        /// <summary>
        /// Exports the XML.
        /// </summary>
        /// <param name="xw">The XML writer.</param>
        /// <param name="flags">The flags.</param>
        protected override void ExportXML(XmlWriter xw, ExportFlags flags)
        {
            if (xw == null)
            {
                throw new ArgumentNullException("xw");
            }

            // SD7 or XML exports write the library form with the extended header; all other
            // exports write the short S7SYSTEMTYPE form with a project version.
            if ((flags & (ExportFlags.SD7 | ExportFlags.XML)) != 0)
            {
                xw.WriteStartElement("S7SYSTEMDATATYPE");
                xw.WriteAttributeString("Name", Name);
                xw.WriteAttributeString("Modified", XmlConvert.ToString(TimestampData.Modified, XmlDateTimeSerializationMode.Utc));
                ExportLibrarySpecificXml(xw);

                xw.WriteStartElement("HEADER");

                // Type: Datablock
                xw.WriteAttributeString("Type", "SDT");
                xw.WriteAttributeString("Number", Number.ToString());
                xw.WriteAttributeString("InterfaceModified", XmlConvert.ToString(TimestampData.InterfaceModified, XmlDateTimeSerializationMode.Utc));

                xw.WriteEndElement();

                Header.ExportExtendedHeader(xw);
            }
            else
            {
                xw.WriteStartElement("S7SYSTEMTYPE");
                xw.WriteAttributeString("Name", Name);
                xw.WriteAttributeString("Modified", XmlConvert.ToString(TimestampData.Modified, XmlDateTimeSerializationMode.Utc));
                ExportCurrentProjectVersion(xw);

                xw.WriteStartElement("HEADER");
                xw.WriteAttributeString("Subtype", CoreAttributes.Subtype);
                xw.WriteAttributeString("Number", Number.ToString());
                xw.WriteEndElement();
            }

            XmlExportBlockInterface(xw, flags);
            // Closes the outer element opened in either branch; HEADER is closed inside each
            // branch.
            xw.WriteEndElement();
        }

        /// <summary>
        /// Updates the support state.
        /// </summary>
        /// <param name="reason">The reason.</param>
        /// <returns></returns>
        protected override ProhibitedActions UpdateSupportState(out IMessageCell reason)
        {
            reason = null;

            // currently we support copy paste and export, but deleting is not allowed for system datatypes
            return (ProhibitedActions.InstanceReferenceConstraint | ProhibitedActions.BlockExportToXmlFilePossibleConstraint);
        }

        object System.IServiceProvider.GetService(Type serviceType)
        {
            // Only ICoreObject and IBLDataType are served; every other service type yields null.
            if (serviceType == typeof(ICoreObject))
            {
                return CoreObject;
            }

            if (serviceType == typeof (IBLDataType))
            {
                return CoreObject.GetService<IBLDataType>();
            }

            return null;
        }

        ///<summary>
        /// Creates Open Mode Provider for this block.
        ///</summary>
        ///<returns>Open Mode Provider for this block.</returns>
        protected override OpenModeProviderBase CreateOpenModeProvider()
        {
            // System datatypes cannot be opened through an open mode provider; this always throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Inits the expand information.
        /// </summary>
        protected override ExpandoAttributeSet InitExpandInformation()
        {
            var attributes = new ExpandoAttributeSet(CoreObject);
            // LanguageId defaults to 0 until a HEADER Language attribute is imported.
            attributes.AddAttribute("LanguageId", typeof(int), 0);
            return attributes;
        }
    }
}
