/*
 * Represents a classic code block on top of a core object and keeps its source-side attributes,
 * header and timestamps in step with a classic loadable binary that is built on demand and cached
 * in a field. XML import reads the S7CODEBLOCK element's attributes first, then the header and
 * additional data, then the binary. For library elements, the binary's type, number, timestamps
 * and header strings are checked against the source. Export writes one of three things: a
 * compile-unit wrapper, a transport unit, or the development XML. Property writes without history
 * pass through one switch that converts the language, toggles block attributes, renumbers and
 * invalidates the general fingerprint. Binary-backed sizes and exports are used only while the
 * change state is up to date.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security;
    using System.Text;
    using System.Xml;

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Filter;
    using Siemens.Automation.ObjectFrame.History;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.Blocks.DOLExternal;
    using Siemens.Welrator.Lang.BlockHandling.BlockCompiling;
    using Siemens.Welrator.Lang.BlockHandling.BlockCore;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.BlockHandling.DOLInternal.BlockCore;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertBlock;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.Make;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.Lang.Source.Internal;
    using Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolCollector;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit;
    using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Regenerate;
    using Siemens.Welrator.PlcLanguages.Fingerprints;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using Siemens.Welrator.PlcLanguages.SwTarget.DOLExternal.Caching;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

    /// <summary>
    /// A block in our source project.
    /// </summary>
    [Serializable]
    internal sealed class ClassicCodeBlock
        : CodeBlockBase, IClassicBlockHeader, IPropertyDirectAccess,
          IPropertyContainerExtender, IPropertyContainerForwarder, IServiceProvider
    {
        /// <summary>
        /// The loadable binary.
        /// </summary>
        private ClassicLoadableBinary m_LoadableBinary;

        /// <summary>
        /// fast Access to regenerate binary object
        /// </summary>
        private IRegenerateClassicBlock m_RegenerateClassicBlock;

        #region initialization and disposal ...

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicCodeBlock"/> class.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="serviceCookie">The cookie for retrieving the ServiceProvider of the ServiceCookieManager</param>
        internal ClassicCodeBlock(ICoreObject coreObject, int serviceCookie)
            : base(coreObject, serviceCookie, false)
        {
        }

        /// <summary>
        /// Initializes the additional expando information.
        /// </summary>
        protected override ExpandoAttributeSet InitExpandInformation()
        {
            // Starts from the base attribute set and adds the classic bit attributes that
            // BitAttributes, ExportHeader and ImportHeader read back. It also adds an integer
            // callee counter whose default is 0.
            ExpandoAttributeSet expand = base.InitExpandInformation();
            expand.AddAttribute(BlockAttribute.Standard);
            expand.AddAttribute(BlockAttribute.UnlinkedCommonCode);
            expand.AddAttribute(BlockAttribute.WriteProtection);
            expand.AddAttribute(BlockAttribute.IsIEC);
            expand.AddAttribute(BlockAttribute.ReadOnly);
            expand.AddAttribute(BlockAttribute.NotMultipleInstanceCapable);
            expand.AddAttribute(BlockAttribute.SetENOAutomatically);
            expand.AddAttribute("NumberOfReferencedCallees", typeof(int), 0);

            // Add attribute IsCurrentInterfaceViewTextual 'runtime only' if the current interface language is ST which could be set as default language in library.
            if (
                Lang.PLInternal.BlockInterface.Utilities.IsTextualInterfaceEditorSupported(this.Language)
                && expand.GetAttribute("IsCurrentInterfaceViewTextual") == null)
            {
                // This is added only when the current language supports the textual interface
                // editor and no earlier step has already added the attribute. The GetAttribute
                // null check keeps the attribute from being registered twice.
                expand.AddAttribute("IsCurrentInterfaceViewTextual", typeof(bool), false);
            }

            // The returned set becomes the block's expando information, which SystemRevisionnumber
            // and the expando getters later query by attribute name.
            return expand;
        }
        protected override void Dispose(bool disposing)
        {
            // The cached binary is disposed and cleared before base disposal runs, so this block
            // no longer holds a reference to a disposed binary.
            if (this.m_LoadableBinary != null)
            {
                this.m_LoadableBinary.Dispose();
                this.m_LoadableBinary = null;
            }
            // Dispose everything.
            base.Dispose(disposing);
        }
        #endregion

        #region IClassicBlockHeader implementation...

        /// <summary>Gets the type of the block as in enumeration</summary>
        /// <value>Block type</value>
        BlockClass IClassicBlockHeader.Type
        {
            // Forwards the block class so that code working through the header interface sees the
            // same type that ImportLoadableBinary compares against the binary's type.
            get { return this.Blocktype; }
        }

      
        /// <summary>Gets the language.</summary>
        ProgrammingLanguage IClassicBlockHeader.Language
        {
            get
            {
                // The interface property and the block's own Language property share one value, so
                // VerifyHeader can assign the block language from the binary's header view.
                return this.Language;
            }
        }

        /// <summary>Gets the timestamp for the last modification of the program</summary>
        /// <value>Timestamp for the last modification of the program</value>
        DateTime IClassicBlockHeader.LastModified
        {
            // The header's last-modified time is the code-modified timestamp rather than the
            // general Modified stamp. VerifyHeader compares exactly this value between binary and
            // source.
            get { return this.TimestampData.CodeModified; }
        }

        /// <summary>Gets the timestamp for the last modification of the interface of a block</summary>
        /// <value>Timestamp for the last modification of the interface of a block</value>
        DateTime IClassicBlockHeader.LastModifiedInterface
        {
            // VerifyHeader compares this interface timestamp against the binary's
            // LastModifiedInterface, and the comparison must be exact.
            get { return this.TimestampData.InterfaceModified; }
        }

        /// <summary>Gets the global password.</summary>
        /// <value>Global password</value>
        int IClassicBlockHeader.Password
        {
            get
            {
                // Both password protection and know-how-password protection produce the same
                // non-zero value. Every other protection mode yields 0.
                if (this.ICoreAttributes.Protection == ProtectionMode.Password ||
                    this.ICoreAttributes.Protection == ProtectionMode.KnowHowPassword)
                {
                    // This matches the two low bits that PostActivateKhpSpecific ORs into the
                    // binary's password and PostDeactivateKhpSpecific clears again.
                    return 3;
                }

                return 0;
            }
        }

        /// <summary>Gets the name of the author.</summary>
        /// <value>Author</value>
        byte[] IClassicBlockHeader.HeaderAuthor
        {
            // Header strings are encoded as UTF-8. The static VerifyHeader decodes the binary's
            // bytes with the same encoding, so that text can be compared with these source
            // strings.
            get { return Encoding.UTF8.GetBytes(this.Header.Author); }
        }

        /// <summary>Gets the family.</summary>
        /// <value>Family</value>
        byte[] IClassicBlockHeader.HeaderFamily
        {
            get { return Encoding.UTF8.GetBytes(this.Header.Family); }
        }

        /// <summary>Gets the header name.</summary>
        /// <value>Header name</value>
        byte[] IClassicBlockHeader.HeaderName
        {
            get { return Encoding.UTF8.GetBytes(this.Header.HeaderName); }
        }

        /// <summary>Gets the version.</summary>
        /// <value>Version</value>
        string IClassicBlockHeader.HeaderVersion
        {
            // Unlike the other header fields, the version is exposed as a string. VerifyHeader
            // therefore compares it directly instead of decoding bytes.
            get { return this.Header.Version; }
        }

        /// <summary>Gets the bit attributes of the block.</summary>
        /// <value>Bit attributes of the block</value>
        public byte BitAttributes
        {
            get
            {
                // The lowest bit is set unconditionally, and each enabled attribute ORs in its own
                // bit. For example, with WriteProtection and ReadOnly set: 0x01 | 0x08 | 0x40 =
                // 0x49.
                byte mask = 0x01;
                if (GetBlockAttribute(BlockAttribute.WriteProtection))
                {
                    mask |= 0x08;
                }

                if (GetBlockAttribute(BlockAttribute.Standard))
                {
                    mask |= 0x02;
                }
                
                if (GetBlockAttribute(BlockAttribute.UnlinkedCommonCode))
                {
                    mask |= 0x04;
                }

                if (GetBlockAttribute(BlockAttribute.ReadOnly))
                {
                    mask |= 0x40;
                }

                return mask;
            }
        }

        /// <summary>Gets the system revisionnumber.</summary>
        /// <value>System revisionnumber</value>
        public byte SystemRevisionnumber
        {
            get
            {
                // The attribute is looked up by its enum name in the expando set. A missing
                // attribute returns null and falls through to 0x00.
                object objValue = this.ExpandoInformation.GetAttribute(BlockAttribute.NotMultipleInstanceCapable.ToString());

                // The result is 0x01 only when the attribute exists and holds false, that is, when
                // the block is marked as multi-instance capable. A true or missing value returns
                // 0x00.
                if (objValue != null && (bool)objValue == false)
                {
                    return 0x01;
                }

                return 0x00;
            }
        }

        /// <summary>Gets the length of the local data.</summary>
        /// <value>Length of the local data</value>
        ushort IClassicBlockHeader.LddLength
        {
            // The local data length comes from the binary's uint property and is narrowed to
            // ushort. In an unchecked context only the low 16 bits survive, so 65536 would read as
            // 0.
            get { return (ushort)((IClassicLoadableBinary)this.LoadableBinary).LocalClassicDataLength; }
        }

        #endregion

        /// <summary>
        /// Sets the value of the specified block attribute.
        /// </summary>
        /// <param name="attribute">The attribute to set.</param>
        /// <param name="newValue">The new value of the attribute.</param>
        public override void SetBlockAttribute(BlockAttribute attribute, bool newValue)
        {
            // The attribute is stored first, so that the BitAttributes getter used below already
            // reflects the new value when the mask is recomputed.
            base.SetBlockAttribute(attribute, newValue);
            // The binary's copy of the bit mask is refreshed only when a valid binary exists and
            // the block is up to date. An out-of-date binary is left untouched.
            if (this.LoadableBinary != null && this.CurrentChangeState == ChangeState.Up2Date)
            {
                ((ClassicLoadableBinary)this.LoadableBinary).BitAttributes = this.BitAttributes;
            }
        }

        /// <summary>
        /// Imports a block from URT.
        /// </summary>
        /// <param name="reader">The xml reader to read the block from.</param>
        /// <param name="flags">Import flags</param>
        /// <param name="version">Grapgh xml version</param>
        /// <param name="log">The object used to log VELVOTRO library related warnings, errors, and informative messages.</param>
        /// <param name="schemaValid">schema of attribute flags is valid.</param>
        protected override void ImportXML(XmlReader reader, ImportFlags flags, string version, bool schemaValid, VELVOTROLibraryCreationLog log)
        {
            // Both the reader and a non-empty version string are required. An empty version is
            // rejected with the same ArgumentNullException as null.
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (String.IsNullOrEmpty(version))
            {
                throw new ArgumentNullException("version");
            }

            // The import context wraps every change made during import, including the base import
            // call, and is disposed even when a BlockLogicException is thrown partway through.
            using (new ImportContext(this))
            {
                // Skips leading non-element nodes, such as the XML declaration or whitespace, so
                // that the reader sits on the first element before its name is checked.
                while (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                }

                // Counts as a library element only when IsLibraryElement is set and
                // IsPartialSource is not. For example, flags with both bits give a masked value of
                // both bits, which is not equal to IsLibraryElement, so the result is false while
                // isManualImport is still true.
                bool isLibElement = ((flags & (ImportFlags.IsLibraryElement | ImportFlags.IsPartialSource)) == ImportFlags.IsLibraryElement);
                // Manual import depends only on the IsLibraryElement bit. Later checks therefore
                // reject attributes such as BlockLanguageLevel even for partial sources.
                bool isManualImport = ((flags & ImportFlags.IsLibraryElement) != 0);
                
                // Attributes are read only from an S7CODEBLOCK element. For any other element
                // name, the block attributes are skipped and import continues with the base import
                // below.
                if (XmlNodeType.Element == reader.NodeType && "S7CODEBLOCK" == reader.Name)
                {
                    if (reader.MoveToAttribute("Name"))
                    {
                        // The name goes through ImportSetName with the import flags rather than
                        // being assigned directly, so naming rules for the import mode apply.
                        this.ImportSetName(reader.Value, flags, false);
                    }

                    if (reader.MoveToAttribute("DisplayName") && isLibElement)
                    {
                        // The display name is kept as expando data only for library elements. In
                        // other cases the attribute is read but ignored.
                        this.CoreObject.SetIECPLExpandoData("LibraryPartDisplayName", reader.Value);
                    }

                    if (reader.MoveToAttribute("Modified"))
                    {
                        // The timestamp is parsed as UTC. XmlConvert throws a FormatException on
                        // text that is not a valid XML date-time.
                        this.TimestampData.Modified = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);
                    }

                    if (reader.MoveToAttribute("Comment"))
                    {
                        // The comment attribute always updates the header. The localized default
                        // text is updated only for manual imports where the source data already
                        // has a comment object.
                        this.Header.Comment = reader.Value;
                        if (isManualImport && this.GeneralBlockSourceData.Comment != null)
                        {
                            this.GeneralBlockSourceData.Comment.DefaultText = reader.Value;
                        }
                    }

                    if (reader.MoveToAttribute("Title"))
                    {
                        // A title updates the header text. For manual imports it also becomes the
                        // default text of the core comment attribute, which has to be written back
                        // because the getter returns a value that is then reassigned.
                        this.Header.Title = reader.Value;
                        if (isManualImport)
                        {
                            CoreTextAttribute ca = this.CoreAttributes.Comment;
                            if (ca != null)
                            {
                                ca.DefaultText = reader.Value;
                                this.CoreAttributes.Comment = ca;
                            }
                        }
                    }

                    if (reader.MoveToAttribute("TargetContext"))
                    {
                        // The target context text is mapped to a target group. This value may be
                        // overwritten further down when the environment is a PLC.
                        this.GeneralBlockSourceData.TargetGroup = TargetContextUtilities.TargetContextToTargetGroup(reader.Value);
                    }

                    if (reader.MoveToAttribute("SkipDuringMake"))
                    {
                        bool skip;
                        // An unparsable flag value quietly becomes false instead of failing the
                        // import.
                        if (!Boolean.TryParse(reader.Value, out skip))
                        {
                            skip = false;
                        }

                        this.GeneralBlockSourceData.SkipDuringMake = skip;
                    }
                                     
                    if (reader.MoveToAttribute("TargetFamily"))
                    {
                        // TargetFamily is refused for library elements that are not partial
                        // sources. In all other cases it is stored as an expando block attribute.
                        if (isLibElement)
                        {
                            throw new BlockLogicException("Specify TargetFamily only for global library XML!");
                        }

                        string version1 = reader.Value;
                        this.SetExpandoBlockAttribute("TargetFamily", version1);
                    }

                    if (reader.MoveToAttribute("BlockLanguageLevel"))
                    {
                        // BlockLanguageLevel and LibraryConformant are rejected for manual
                        // imports. When the import is not manual, their presence is tolerated and
                        // their values are ignored.
                        if (isManualImport)
                        {
                            throw new BlockLogicException("Don't specify BlockLanguageLevel for classic codeblocks!");
                        }
                    }

                    if (reader.MoveToAttribute("LibraryConformant"))
                    {
                        if (isManualImport)
                        {
                            throw new BlockLogicException("Don't specify 'LibraryConformant' for classic codeblocks!");
                        }
                    }

                    if (reader.MoveToAttribute("OpnsCustomer"))
                    {
                        this.SetCoreExpandoBlockAttribute("OpnsCustomer", reader.Value);
                    }

                    // The parent's object type decides whether the block sits under an instruction
                    // container. This determines whether a system block folder name is allowed or
                    // required.
                    var parentObject = this.CoreObject.GetParent();
                    if (reader.MoveToAttribute("SystemBlockFolderName"))
                    {
                        // For manual imports, a folder name outside an instruction parent is an
                        // error. An empty value is also an error. A non-empty value is stored as
                        // the library system block folder.
                        if (isManualImport && !parentObject.GetObjectType().IsTypeOf(IECPLInstructionData.FullName))
                        {
                            throw new BlockLogicException("SystemBlockFolderName is only allowed in instructions.");
                        }

                        if (!String.IsNullOrEmpty(reader.Value))
                        {
                            this.SetExpandoBlockAttribute("LibrarySystemBlockFolder", reader.Value);
                        }
                        else if (isManualImport)
                        {
                            throw new BlockLogicException("attribute value of SystemBlockFolderName is empty.");
                        }
                    }
                    else if (parentObject.GetObjectType().IsTypeOf(IECPLInstructionData.FullName))
                    {
                        throw new BlockLogicException("SystemBlockFolderName is mandatory for instructions.");
                    }
                }

                //IXSALOR-30675: Don't rely on xml order of children (startElement is not necessarily the next element coming from openness).
                reader.Read();

                // Outside PLC library generation, the expando data is stamped with the
                // controller's target family and the major numbers of the feature set's
                // functionality and language levels. Nothing is stamped if no feature set is
                // available.
                if (!Lang.Toolbox.ApplicationContext.ApplicationContext<Lang.Toolbox.ApplicationContext.PlcLibraryGeneration>.IsRunning)
                {
                    IInternalFeatureSet internalFeatureSet = this.InternalFeatureSet;
                    if (internalFeatureSet != null)
                    {
                        IGenericAttributeSet expandoAttributes = this.CoreObject.GetIECPLExpandoData();
                        expandoAttributes.SetAttribute("TargetFamily", this.ControllerTargetFamily);
                        expandoAttributes.SetAttribute("ESFunctionalityLevel", (long)internalFeatureSet.GetESFunctionalityLevel().Major);
                        expandoAttributes.SetAttribute("ESLanguageLevel", (long)internalFeatureSet.GetESLanguageLevel().Major);
                    }
                }

                // The base import continues from the node after the block's start element and
                // reads header, additional data and binary through the overridable Import* methods
                // below.
                base.BaseImportXML(reader, flags, version, schemaValid, log);

                // IXSALOR-31704: Map the target group to compilation unit for all classic blocks which are coming from online.
                if (CoreObject.Context.EnvironmentType == EnvironmentType.Plc)
                {
                    // Blocks imported into a PLC environment have their target group forced to the
                    // online/offline conversion group, replacing any value mapped from
                    // TargetContext.
                    this.GeneralBlockSourceData.TargetGroup = TargetGroup.PlcContentConvetorOfflineOnlineCode;
                }

                if (!isManualImport)
                {
                    // Modify the CurrentChangeState to differ from Up2Date if someone saves a binary only project and only loads the blocks. Make will then check the MCs
                    this.CurrentChangeState = ChangeState.TotallyOutOfDate;
                    // The make level is set to Live together with the TotallyOutOfDate state, so a
                    // later make revisits this block instead of trusting its imported binary.
                    MakeUtilities.SetMakeLevel(this.CoreObject, MakeLevel.Live, true);
                }
            }
        }

        /// <summary>
        /// Exports a block to a library XML file.
        /// </summary>
        /// <param name="xw">The xml writer for the XML.</param>
        /// <param name="flags">Export flags</param>
        protected override void ExportXML(XmlWriter xw, ExportFlags flags)
        {
            // The writer must not be null. All three export paths below write to it inside the
            // ident manager registration.
            if (xw == null)
            {
                throw new ArgumentNullException("xw");
            }

            // The ident manager stays registered in CompilingSource mode for the whole export and
            // is released by the using block on every return path.
            using (((IBaseIdentManager)this.IdentManager).Register(IdentManagerRegisterMode.CompilingSource))
            {
                // This is an exact equality test, not a bit test. Only the bare GraphCompileUnit
                // flag takes this path. The flags are then reset to Default, and compile units
                // plus compiler settings are wrapped in a GraphXml element.
                if (flags == ExportFlags.GraphCompileUnit)
                {
                    flags = ExportFlags.Default;
                    xw.WriteStartElement("GraphXml");
                    this.ExportCompileUnits(xw, flags);
                    this.ExportCompilerSettings(xw, flags);
                    xw.WriteEndElement();
                    return;
                }

                // A transport unit is written as an S7CODEBLOCK element. All attributes come
                // before the HEADER child element, because XmlWriter does not accept attributes
                // once element content has started. The author is written as an empty string.
                if ((flags & ExportFlags.TransportUnit) == ExportFlags.TransportUnit)
                {
                    xw.WriteStartElement("S7CODEBLOCK");
                    xw.WriteAttributeString("TargetContext", this.TargetContext);
                    this.LibraryExportBlockName(xw);
                    this.LibraryExportBlockDisplayName(xw);
                    // Timestamps use the classic text format from ConvertTimestampToClassicFormat,
                    // which keeps milliseconds that the plain sortable format would drop.
                    xw.WriteAttributeString("Modified", ConvertTimestampToClassicFormat(this.TimestampData.Modified));
                    xw.WriteAttributeString("Author", string.Empty);
                    xw.WriteAttributeString("Title", this.Header.Title);
                    this.ExportLibrarySpecificXml(xw);
                    this.ExportComment(xw);
                    xw.WriteStartElement("HEADER");
                    this.ExportLibraryHeader(xw, flags);
                    xw.WriteEndElement();
                    this.BaseExportLibraryXML(xw, flags);
                    xw.WriteEndElement();
                    return;
                }

                // Any other flag combination falls through to the development XML export.
                this.ExportDevXML(xw, flags);
            }
        }

        /// <summary>
        /// Gets a language service from the container.
        /// </summary>
        /// <param name="serviceName">The name of the service to get</param>
        /// <returns>The instance of the service interface</returns>
        public override object GetLanguageService(string serviceName)
        {
            // The service is matched by the interface's full type name. The regenerate helper is
            // created on first request and cached, so every later request returns the same
            // instance.
            if (typeof(IRegenerateClassicBlock).FullName == serviceName)
            {
                return this.m_RegenerateClassicBlock ?? (this.m_RegenerateClassicBlock = new RegenerateClassicBlock(this));
            }
            // Every other service name is resolved by the base class.
            return base.GetLanguageService(serviceName);
        }

        /// <summary>
        /// Gets or sets the length of the local data.
        /// </summary>
        public override uint LocalClassicDataLength { get; set; }

        /// <summary>
        /// Gets or sets the length of the local typesafe data.
        /// </summary>
        public override uint LocalTypesafeDataLength { get; set; }

        /// <summary>
        /// Gets the binary data of the block
        /// </summary>
        public override IBaseLoadableBinary LoadableBinary
        {
            get
            {
                // Without a core object, the getter returns null and does not touch the cache.
                if (this.CoreObject != null)
                {
                    if (this.m_LoadableBinary == null)
                    {
                        // The binary is created lazily with false as its constructor flag.
                        // GetOrCreateLoadableBinary passes true instead.
                        this.m_LoadableBinary = new ClassicLoadableBinary(this, false);
                    }

                    // An invalid binary is dropped from the cache and null is returned. The next
                    // access therefore builds a fresh binary instead of reusing the invalid one.
                    if (this.m_LoadableBinary.IsValid)
                    {
                        return this.m_LoadableBinary;
                    }

                    // If not valid, return null
                    this.m_LoadableBinary = null;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or create a new loadable binary
        /// </summary>
        /// <returns>IBaseLoadableBinary</returns>
        public override IBaseLoadableBinary GetOrCreateLoadableBinary()
        {
            // Unlike the getter, this method replaces a missing or invalid binary with a new one
            // built with the true flag. It never returns null and does not check the core object.
            if (this.m_LoadableBinary == null || !this.m_LoadableBinary.IsValid)
            {
                this.m_LoadableBinary = new ClassicLoadableBinary(this, true);
            }

            return this.m_LoadableBinary;
        }

        /// <summary>
        /// Converts the GRAPH <see cref="CodeBlockBase"/> of one programming language (classic FC/FB/OB/DB) to
        /// another.
        /// </summary>
        /// <param name="convertToLanguage">New programming language.</param>
        /// <returns>True if successfully converted.</returns>
        public override bool ConvertTo(ProgrammingLanguage convertToLanguage)
        {
            // A language-convert frame is obtained from the DLC resolver for this block. It is
            // passed a delegate that fetches the LanguageString property adapter when needed, the
            // default feedback context, and the AsConverted behaviour for STL comments.
            using (IDisposable languageConvertFrame = (IDisposable)BlockWorkingContext.DlcResolver.Get<ILanguageConvertBlockDlc>().GetNewClassicCodeBlockLanguageConvertFrame(
                delegate { return (IPropertyAdapterExtend)((IPropertyContainer)PropertyAdapterDictionary)["LanguageString"]; },
                this,
                this.GetDefaultFeedbackContext(),
                LoseingSTLCommentsBehavior.AsConverted))
            {
                // The frame does the conversion, and its result is returned. The using block
                // disposes the frame afterwards, even if conversion throws.
                return ((ILanguageConvertFrame)languageConvertFrame).ConvertTo(convertToLanguage);
            }
        }

        /// <summary>Sets the value with out history.</summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="value">The new value.</param>
        void IPropertyDirectAccess.SetValueWithoutCommand(string attribute, object value)
        {
            // A null value is ignored for every attribute, so no property can be cleared through
            // this path.
            if (value == null)
            {
                return;
            }

            switch (attribute)
            {
                case "Name":
                        // use a temporary variable because the generic set value call forces an update of the Timestamps
                DateTime codeModifiedTemp = this.TimeStamps.CodeModified;
                // This calls the class's own SetValueWithoutCommand member, not this explicit
                // interface implementation, which cannot be reached through this without a cast.
                // It therefore does not recurse.
                this.SetValueWithoutCommand(attribute, value);

                // It can happen that the codemodified is updated during SetValueWithoutCommand 
                // e.g.: in the case of the block name has double scores "a--b" .  
                // However do not propagate the time stamp info , if the timestamp was not changed.
                if (this.TimeStamps.CodeModified != codeModifiedTemp)
                {
                    // When renaming changed the code timestamp, the binary is created if needed. A
                    // valid binary receives both new timestamps so its header keeps matching the
                    // source, and listeners are told the binary changed.
                    if (this.m_LoadableBinary == null)
                    {
                        this.m_LoadableBinary = new ClassicLoadableBinary(this, false);
                    }

                    if (this.m_LoadableBinary.IsValid)
                    {
                        this.m_LoadableBinary.SetLastModified(this.TimeStamps.CodeModified);
                        this.m_LoadableBinary.SetLastModifiedInterface(this.TimeStamps.InterfaceModified);
                        this.FirePropertyChangedEvent(string.Empty, "LoadableBinary");
                    }

                    // The general fingerprint is invalidated only when the rename changed the code
                    // timestamp.
                    this.CoreObject.InvalidateFingerprint(FingerprintId.General);
                }

                break;

                case "BlockLanguage":
                case "LanguageType":
                    // The next steps return early when the requested language equals the current
                    // one and every compile unit already uses it. A string, a MultiLanguageString,
                    // or an enum or int value is each compared in its own way.
                    if (value is string)
                    {
                        string codeLanguage = (string)value;
                        if (this.LanguageString.ToString() == codeLanguage && this.IsAllCompileUnitsOfSameProgrammingLanguage(value))
                        {
                            return;
                        }
                    }
                    else if (value is MultiLanguageString)
                    {
                        MultiLanguageString codeLanguageString = (MultiLanguageString)value;
                        if (this.LanguageString.Equals(codeLanguageString) && this.IsAllCompileUnitsOfSameProgrammingLanguage(value))
                        {
                            return;
                        }
                    }
                    else if (value is ProgrammingLanguage || value is int)
                    {
                        if (this.Language == (ProgrammingLanguage)value && this.IsAllCompileUnitsOfSameProgrammingLanguage(value))
                        {
                            return;
                        }
                    }
                    else
                    {
                        // Values of any other type are ignored without conversion.
                        return;
                    }

                    // The source language was not set, the code language will be set with that call.
                    // Now, adapt the MC Compiler
                IProgrammingLanguageService progLangService = this.GetLanguageService(typeof(IProgrammingLanguageService)) as IProgrammingLanguageService;
                // When the programming-language service is available, string and
                // MultiLanguageString values are resolved to a language through it before
                // ConvertTo. Enum or int values are converted directly. Without the service, no
                // conversion happens, but the fingerprint is still invalidated.
                if (progLangService != null)
                {
                    if (value is string)
                    {
                        this.ConvertTo(progLangService.GetNewProgrammingLanguage(this.CoreObject, new MultiLanguageString((string)value)));
                    }
                    else if (value is MultiLanguageString)
                    {
                        this.ConvertTo(progLangService.GetNewProgrammingLanguage(this.CoreObject, (MultiLanguageString)value));
                    }
                    else if (value is ProgrammingLanguage || value is int)
                    {
                        this.ConvertTo((ProgrammingLanguage)value);
                    }
                }

                this.CoreObject.InvalidateFingerprint(FingerprintId.General);
                break;

                case "Standard":
                    {
                        bool isStandard;
                        // Accepts a bool or a string. Boolean.Parse throws a FormatException for
                        // text other than true or false in any casing, and other value types are
                        // ignored.
                        if (value is bool)
                        {
                            isStandard = (bool)value;
                        }
                        else if (value is string)
                        {
                            isStandard = Boolean.Parse((string)value);
                        }
                        else
                        {
                            return;
                        }

                        // SetBlockAttribute also pushes the new bit mask into an up-to-date
                        // binary.
                        this.SetBlockAttribute(BlockAttribute.Standard, isStandard);
                    }

                    break;

                case "ForceSystemProtection":
                    // The value is cast to SecureString, so any other non-null type throws
                    // InvalidCastException. Protection is enabled in know-how-password mode.
                    this.EnableKnowHowProtection(ProtectionMode.KnowHowPassword, (SecureString)value);
                    break;

                case "Number":
                    {
                        // The number is applied by SetNumberByProperty. Number-dependent data is
                        // then updated through UpdateNumberDependentData, which also invalidates
                        // the fingerprint.
                        this.SetNumberByProperty(value);
                        break;
                    }

                case "AutoNumber":
                    {
                        bool autoNumber;
                        if (value is bool)
                        {
                            autoNumber = (bool)value;
                        }
                        else if (value is string)
                        {
                            // Same parsing rule as Standard. Invalid text throws, while other
                            // value types return without changing AutoNumber.
                            autoNumber = Boolean.Parse((string)value);
                        }
                        else
                        {
                            return;
                        }
                        this.AutoNumber = autoNumber;
                        this.CoreObject.InvalidateFingerprint(FingerprintId.General);
                    }

                    break;

                case "MultiinstanceCapability":
                    {
                        bool isMultiinstanceCapable;
                        if (value is string)
                        {
                            // Unlike Standard and AutoNumber, invalid text is rejected silently
                            // with TryParse and does not throw.
                            if (!Boolean.TryParse((string)value, out isMultiinstanceCapable))
                            {
                                return;
                            }
                        }
                        else if (value is bool)
                        {
                            isMultiinstanceCapable = (bool)value;
                        }
                        else
                        {
                            return;
                        }
                        this.CoreObject.InvalidateFingerprint(FingerprintId.General);
                        // The stored attribute is the negation. For example, a capable value of
                        // true stores NotMultipleInstanceCapable = false, which makes
                        // SystemRevisionnumber return 0x01.
                        this.SetBlockAttribute(BlockAttribute.NotMultipleInstanceCapable, (isMultiinstanceCapable == false));
                        break;
                    }

                default:
                    // All other attributes take the plain class-level setter with no extra
                    // timestamp or fingerprint handling.
                    this.SetValueWithoutCommand(attribute, value);
                    break;
            }
        }

        /// <summary>Updates the stuff that depends on the number value.</summary>
        /// <param name="newNumber">The new number.</param>
        protected override void UpdateNumberDependentData(int newNumber)
        {
            // The number is pushed into the binary only when a valid classic binary exists. The
            // fingerprint is invalidated in either case.
            ClassicLoadableBinary lb = this.LoadableBinary as ClassicLoadableBinary;
            if (null != lb)
            {
                lb.Number = newNumber;
                this.FirePropertyChangedEvent(string.Empty, "LoadableBinary");
            }

            this.CoreObject.InvalidateFingerprint(FingerprintId.General);
        }

        /// <summary>Gets the length of work memory used.</summary>
        /// <returns>The length of work memory used. Returns -1 when no valid binary was available.</returns>
        public override long GetWorkMemoryLength()
        {
            // The result is -1 when the object state is unsupported, when the block is not up to
            // date, or when no valid binary exists. Otherwise it is the binary's work memory
            // length.
            long retValue = -1;

            if (!this.ObjectState.IsSupported)
            {
                return retValue;
            }

            if (this.CurrentChangeState == ChangeState.Up2Date && this.LoadableBinary != null)
            {
                retValue = ((ClassicLoadableBinary)this.LoadableBinary).WorkMemoryLength;
            }

            return retValue;
        }

        /// <summary>Gets the length of load memory used.</summary>
        /// <returns>The length of load memory user, -1 when no valid binary was available.</returns>
        public override long GetLoadMemoryLength()
        {
            // Follows the same rules as GetWorkMemoryLength: -1 unless the object is supported, up
            // to date and backed by a valid binary.
            long retValue = -1;

            if (!this.ObjectState.IsSupported)
            {
                return retValue;
            }

            if (this.CurrentChangeState == ChangeState.Up2Date && this.LoadableBinary != null)
            {
                retValue = ((ClassicLoadableBinary)this.LoadableBinary).LoadMemoryLength;
            }

            return retValue;
        }

        /// <summary>Exports the loadable binary.</summary>
        /// <param name="xr">The XmlWriter.</param>
        /// <param name="flags">The flags.</param>
        protected override void ExportLoadableBinary(XmlWriter xr, ExportFlags flags)
        {
            // The binary is written only when it supports internal data exchange and the block is
            // up to date, so a stale binary is never exported next to newer source.
            IInternalDataExchange interExchange = this.LoadableBinary as IInternalDataExchange;
            if (interExchange == null || this.CurrentChangeState != ChangeState.Up2Date)
            {
                return;
            }

            interExchange.ExportXML(xr, flags);
        }

        /// <summary>
        /// Writes flags.
        /// </summary>
        /// <param name="xw">The xml writer to write the block from.</param>
        /// <param name="flags">Export flags.</param>
        protected override void ExportHeader(XmlWriter xw, ExportFlags flags)
        {
            // The base header attributes are written first. Each flag is then written as
            // bool.ToString(), which gives True or False, and ImportHeader reads these values
            // back.
            base.ExportHeader(xw, flags);
            xw.WriteAttributeString(BlockAttribute.Standard.ToString(), this.GetBlockAttribute(BlockAttribute.Standard).ToString());
            xw.WriteAttributeString(BlockAttribute.UnlinkedCommonCode.ToString(), this.GetBlockAttribute(BlockAttribute.UnlinkedCommonCode).ToString());
            xw.WriteAttributeString(BlockAttribute.WriteProtection.ToString(), this.GetBlockAttribute(BlockAttribute.WriteProtection).ToString());
            xw.WriteAttributeString(BlockAttribute.IsIEC.ToString(), this.GetBlockAttribute(BlockAttribute.IsIEC).ToString());
            xw.WriteAttributeString(BlockAttribute.ReadOnly.ToString(), this.GetBlockAttribute(BlockAttribute.ReadOnly).ToString());
            xw.WriteAttributeString(BlockAttribute.NotMultipleInstanceCapable.ToString(), this.GetBlockAttribute(BlockAttribute.NotMultipleInstanceCapable).ToString());
            // The textual-view flag is written only when present and its text is not 0. A stored
            // false produces the text False, which is not 0, so it is exported as well.
            if (GetExpandoBlockAttribute("IsCurrentInterfaceViewTextual") != null && GetExpandoBlockAttribute("IsCurrentInterfaceViewTextual").ToString() != "0")
            {
                xw.WriteAttributeString("IsCurrentInterfaceViewTextual", GetExpandoBlockAttribute("IsCurrentInterfaceViewTextual").ToString());
            }
        }

        /// <summary>
        /// Exports the below element of AdditionalData.
        /// </summary>
        /// <param name="xw">The xml writer to write the block from.</param>
        /// <param name="flags">Export flags.</param>
        protected override void ExportAdditionalData(XmlWriter xw, ExportFlags flags)
        {
            // TargetFamily is written only when it is non-empty. The two level attributes are
            // skipped when missing or when their text is 0, which is the default the import path
            // leaves untouched.
            if (GetExpandoBlockAttribute("TargetFamily") != null && !string.IsNullOrEmpty(GetExpandoBlockAttribute("TargetFamily").ToString()))
            {
                xw.WriteAttributeString("TargetFamily", GetExpandoBlockAttribute("TargetFamily").ToString());
            }

            if (GetExpandoBlockAttribute("ESFunctionalityLevel") != null && GetExpandoBlockAttribute("ESFunctionalityLevel").ToString() != "0")
            {
                xw.WriteAttributeString("ESFunctionalityLevel", GetExpandoBlockAttribute("ESFunctionalityLevel").ToString());
            }

            if (GetExpandoBlockAttribute("ESLanguageLevel") != null && GetExpandoBlockAttribute("ESLanguageLevel").ToString() != "0")
            {
                xw.WriteAttributeString("ESLanguageLevel", GetExpandoBlockAttribute("ESLanguageLevel").ToString());
            }

            // These attributes are written before the base additional data, because XmlWriter does
            // not accept attributes after child content. Library user type information comes last.
            base.ExportAdditionalData(xw, flags);

            this.ExportLibraryUserType(xw, flags);
        }

        /// <summary>
        /// Exports the timestamps for the library header's XML export
        /// </summary>
        /// <param name="xw">An <see cref="XmlWriter"/> instance to write the information too</param>
        /// <param name="flags">Export flags.</param>
        protected override void ExportLibaryHeaderTimestamps(XmlWriter xw, ExportFlags flags)
        {
            // Three timestamps are written in the same classic text format as the transport unit's
            // Modified attribute.
            if (xw == null)
            {
                throw new ArgumentNullException("xw");
            }

            xw.WriteAttributeString("InterfaceModified", ConvertTimestampToClassicFormat(this.TimestampData.InterfaceModified));
            xw.WriteAttributeString("StructureModified", ConvertTimestampToClassicFormat(this.TimestampData.StructureModified));
            xw.WriteAttributeString("CodeModified", ConvertTimestampToClassicFormat(this.TimestampData.CodeModified));
        }

        /// <summary>
        /// Converts a timestamp in .NET DateTime format to classic (S7) format
        /// </summary>
        /// <param name="dt">The .NET timestamp.</param>
        /// <returns>The timestamp in DateTime format</returns>
        private static string ConvertTimestampToClassicFormat(DateTime dt)
        {
            // The sortable format stops at whole seconds, so the milliseconds are appended with
            // zero padding to three digits. For example, 7 ms becomes .007.
            return dt.ToString("s") + "." + dt.Millisecond.ToString("D3");
        }

        /// <summary>
        /// Reads the block attributes.
        /// </summary>
        /// <param name="reader">The xml reader to read the block from.</param>
        /// <param name="flags">Import flags.</param>
        protected override void ImportHeader(XmlReader reader, ImportFlags flags)
        {
            // The base header attributes are imported before the classic flags. Each flag is
            // optional, but when present it must parse as a bool, or an InvalidDataException stops
            // the import.
            base.ImportHeader(reader, flags);

            bool attribValue;
            if (reader.MoveToAttribute(BlockAttribute.Standard.ToString()))
            {
                // Standard is applied only when the expando set already defines the attribute. The
                // other flags are set unconditionally.
                if (this.ExpandoInformation.HasAttribute(BlockAttribute.Standard.ToString()))
                {
                    if (Boolean.TryParse(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture), out attribValue))
                    {
                        this.SetBlockAttribute(BlockAttribute.Standard, attribValue);
                    }
                    else
                    {
                        throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute " + BlockAttribute.Standard);
                    }
                }
            }

            if (reader.MoveToAttribute(BlockAttribute.UnlinkedCommonCode.ToString()))
            {
                if (Boolean.TryParse(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture), out attribValue))
                {
                    this.SetBlockAttribute(BlockAttribute.UnlinkedCommonCode, attribValue);
                }
                else
                {
                    throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute " + BlockAttribute.UnlinkedCommonCode);
                }
            }

            if (reader.MoveToAttribute(BlockAttribute.WriteProtection.ToString()))
            {
                if (Boolean.TryParse(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture), out attribValue))
                {
                    this.SetBlockAttribute(BlockAttribute.WriteProtection, attribValue);
                }
                else
                {
                    throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute " + BlockAttribute.WriteProtection);
                }
            }

            if (reader.MoveToAttribute(BlockAttribute.IsIEC.ToString()))
            {
                if (Boolean.TryParse(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture), out attribValue))
                {
                    this.SetBlockAttribute(BlockAttribute.IsIEC, attribValue);
                }
                else
                {
                    throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute " + BlockAttribute.IsIEC);
                }
            }

            if (reader.MoveToAttribute(BlockAttribute.ReadOnly.ToString()))
            {
                if (Boolean.TryParse(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture), out attribValue))
                {
                    this.SetBlockAttribute(BlockAttribute.ReadOnly, attribValue);
                }
                else
                {
                    throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute " + BlockAttribute.ReadOnly);
                }
            }

            if (reader.MoveToAttribute(BlockAttribute.NotMultipleInstanceCapable.ToString()))
            {
                if (Boolean.TryParse(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture), out attribValue))
                {
                    this.SetBlockAttribute(BlockAttribute.NotMultipleInstanceCapable, attribValue);
                }
                else
                {
                    throw new InvalidDataException("Value " + reader.Value + " isn't valid for attribute " + BlockAttribute.NotMultipleInstanceCapable);
                }
            }

            // An unparsable value here is skipped silently instead of throwing like the flags
            // above.
            if ((reader.MoveToAttribute("IsCurrentInterfaceViewTextual")) && Boolean.TryParse(reader.Value, out attribValue))
            {
                // Don't use "SetBlockAttribute" instead, the attribute will be added only in InitExpandInformation (for BRIVOBEX).
                this.SetExpandoBlockAttribute("IsCurrentInterfaceViewTextual", attribValue);
            }
        }

        /// <summary>
        /// Imports the below element of AdditionalData.
        /// </summary>
        /// <param name="reader">The xml reader to read the block from.</param>
        /// <param name="flags">Import flags</param>
        protected override void ImportAdditionalData(XmlReader reader, ImportFlags flags)
        {
            // The method does anything only when the reader sits on the AdditionalData element. On
            // any other node it returns without reading.
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (reader.Name == "AdditionalData")
            {
                // TargetFamily is copied as-is into the expando attributes.
                if (reader["TargetFamily"] != null)
                {
                    string targetFamily = reader["TargetFamily"];
                    this.SetExpandoBlockAttribute("TargetFamily", targetFamily);
                }

                long ESFunctionalityLevel;
                if (reader["ESFunctionalityLevel"] != null && long.TryParse(reader["ESFunctionalityLevel"], out ESFunctionalityLevel))
                {
                    this.SetExpandoBlockAttribute("ESFunctionalityLevel", 0x0FL);
                }

                long ESLanguageLevel;
                if (reader["ESLanguageLevel"] != null && long.TryParse(reader["ESLanguageLevel"], out ESLanguageLevel))
                {
                    this.SetExpandoBlockAttribute("ESLanguageLevel", 0x0FL);
                }

                // The base reads its own additional data. Library type information is then read
                // from the current node.
                base.ImportAdditionalData(reader, flags);

                // import of IsUserLibraryElement
                LibraryTypeHelper.ImportLibraryTypeInformation(reader, this.CoreObject);

                // For an empty or already closed AdditionalData element, nothing more is read.
                if (reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement)
                {
                    return;
                }

                // Reads forward until the closing AdditionalData tag, importing each
                // IsUserLibraryElement node on the way. The reader stops on that end tag, or at
                // end of input if none is found.
                do
                {
                    if (reader.Name == "AdditionalData")
                    {
                        if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            return;
                        }
                    }
                    else if (reader.Name == "IsUserLibraryElement")
                    {
                        LibraryTypeHelper.ImportLibraryTypeInformation(reader, this.CoreObject);
                    }
                }
                while (reader.Read());
            }
        }

        /// <summary>Import the loadable binary from source.</summary>
        /// <param name="reader">The xml reader.</param>
        /// <param name="flags">Import flags</param>
        protected override void ImportLoadableBinary(XmlReader reader, ImportFlags flags)
        {
            // Type and number are captured before the binary import, so the source values can be
            // compared with what the binary reports.
            int savedTypeForCheck = (int)this.Blocktype;
            int savedBlockNumberForCheck = this.Number;

            // Creates or reuses a valid binary and fills it from the XML. Its local data length
            // then becomes the block's classic local data length.
            ClassicLoadableBinary classicLoadableBinary = (ClassicLoadableBinary)this.GetOrCreateLoadableBinary();
            classicLoadableBinary.ImportXML(reader, flags);

            this.LocalClassicDataLength = classicLoadableBinary.LocalDataLength;

            // Update the CompileTime so that we knows that this block's binary was compiled with the current source state
            if (savedTypeForCheck != -1 && savedTypeForCheck == classicLoadableBinary.Type
                && savedBlockNumberForCheck != -1 && savedBlockNumberForCheck == classicLoadableBinary.Number)
            {
                // With matching type and number, and neither equal to -1, the block counts as up
                // to date and its compile time is set to the code-modified timestamp. Otherwise
                // the change state is left as it was.
                this.CurrentChangeState = ChangeState.Up2Date;
                this.CompileTime = this.TimeStamps.CodeModified;
            }

            if ((flags & ImportFlags.IsLibraryElement) == ImportFlags.IsLibraryElement)
            {
                // Only library element imports get the strict header verification, which throws on
                // any mismatch.
                this.VerifyHeader(savedTypeForCheck, savedBlockNumberForCheck, classicLoadableBinary);
            }
        }

        /// <summary>
        /// Verifies the header.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="number">The number.</param>
        /// <param name="loadableBinary">The loadable binary.</param>
        private void VerifyHeader(int type, int number, ClassicLoadableBinary loadableBinary)
        {
            // Adjust the program language
            if (this.Language != ((IClassicBlockHeader)loadableBinary).Language)
            {
                // The block language follows the binary's language instead of causing a mismatch
                // error.
                this.Language = ((IClassicBlockHeader)loadableBinary).Language;
            }

            // Check source and header of code block
            if (type != loadableBinary.Type)
            {
                // Type and number mismatches throw BlockLogicException. Unlike
                // ImportLoadableBinary, no -1 exception applies here.
                throw new BlockLogicException("Block type in source differs from binary type: " + type + " <> " + loadableBinary.Type + ". Please fix the problem as the library block its binary remains invalid!");
            }

            if (number != loadableBinary.Number)
            {
                throw new BlockLogicException("Block number in source differs from binary nubmer: " + number + " <> " + loadableBinary.Number + ". Please fix the problem as the library block its binary remains invalid!");
            }

            IClassicBlockHeader block = loadableBinary;

            // Both timestamps must match exactly, including sub-second parts. The messages print
            // both values in UTC form.
            if (block.LastModified.Equals(this.TimeStamps.CodeModified) == false)
            {
                throw new BlockLogicException("Timestamp different " + XmlConvert.ToString(block.LastModified, XmlDateTimeSerializationMode.Utc) + " (binary) <> " + XmlConvert.ToString(this.TimeStamps.CodeModified, XmlDateTimeSerializationMode.Utc) + " (source).  Please use patch utility for UTC timestamps!");
            }

            if (block.LastModifiedInterface.Equals(this.TimeStamps.InterfaceModified) == false)
            {
                throw new BlockLogicException("Timestamp different " + XmlConvert.ToString(block.LastModifiedInterface, XmlDateTimeSerializationMode.Utc) + " (binary) <> " + XmlConvert.ToString(this.TimeStamps.InterfaceModified, XmlDateTimeSerializationMode.Utc) + " (source).  Please use patch utility for UTC timestamps!");
            }

            BlockHeader header = this.Header;

            // Author, family and name are compared as decoded UTF-8 text by the static overload.
            // The version is compared directly as a string.
            VerifyHeader("AUTHOR", header.Author, block.HeaderAuthor);
            VerifyHeader("FAMILY", header.Family, block.HeaderFamily);
            VerifyHeader("NAME", header.HeaderName, block.HeaderName);

            if (header.Version.Equals(block.HeaderVersion, StringComparison.InvariantCulture) == false)
            {
                throw new BlockLogicException("Header attribute VERSION is different " + block.HeaderVersion + " (binary) <> " + this.PlcHeaderData.HeaderVersion + " (source)");
            }
        }

        /// <summary>
        /// Verifies the header.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="headerInfo">The header info.</param>
        /// <param name="headerData">The header data.</param>
        /// <exception cref="T:BlockLogicException">If header information differ.</exception>
        private static void VerifyHeader(string info, string headerInfo, byte[] headerData)
        {
            // The binary's bytes are decoded as UTF-8 and compared with invariant-culture rules.
            // Any difference throws, with the attribute label from the first argument in the
            // message.
            String headerInformation = Encoding.UTF8.GetString(headerData);
            if (headerInfo.Equals(headerInformation, StringComparison.InvariantCulture) == false)
            {
                throw new BlockLogicException("Header attribute " + info + " is different " + headerInformation + " (binary) <> " + headerInfo + " (source).  The library element won't be identified in scope ONLINE!");
            }
        }

        /// <summary>
        /// Post actions after act.
        /// </summary>
        /// <param name="originalCompileStatus">The original compile status.</param>
        protected override void PostActivateKhpSpecific(ChangeState originalCompileStatus)
        {
            // Nothing is done unless the block was up to date before activation. Otherwise an
            // up-to-date block must have a classic binary, or InvalidDataException is thrown.
            if (originalCompileStatus != ChangeState.Up2Date)
            {
                return;
            }

            if (this.LoadableBinary == null)
            {
                throw new InvalidDataException("Binary is up to date but there is no binary");
            }

            ClassicLoadableBinary cblb = this.LoadableBinary as ClassicLoadableBinary;
            if (cblb == null)
            {
                throw new InvalidDataException("Aggregated binary isn't a classic binary");
            }

            // ORing in 3 sets the two lowest password bits, matching the value
            // IClassicBlockHeader.Password reports for password modes. The binary timestamps are
            // then refreshed from the source.
            cblb.Password = cblb.Password | 3;
            cblb.SetLastModified(this.TimeStamps.CodeModified);
            cblb.SetLastModifiedInterface(this.TimeStamps.InterfaceModified);
        }

        /// <summary>
        /// Post actions after deactivation.
        /// </summary>
        /// <param name="originalCompileStatus">The original compile status.</param>
        protected override void PostDeactivateKhpSpecific(ChangeState originalCompileStatus)
        {
            // Applies the same guards as activation: only blocks that were up to date are
            // adjusted, and they must have a classic binary.
            if (originalCompileStatus != ChangeState.Up2Date)
            {
                return;
            }

            if (this.LoadableBinary == null)
            {
                throw new InvalidDataException("Binary is up to date but there is no binary");
            }

            ClassicLoadableBinary cblb = this.LoadableBinary as ClassicLoadableBinary;
            if (cblb == null)
            {
                throw new InvalidDataException("Aggregated binary isn't a classic binary");
            }

            // With code refinement applied, the block is marked totally out of date and its
            // password bits are left unchanged.
            if (CodeRefinement.IsCodeRefinementApplied(this))
            {
                this.CurrentChangeState = ChangeState.TotallyOutOfDate;
                return;
            }

            // ANDing with 0xFFFC clears the two low bits that activation set. For example, 0x0003
            // becomes 0x0000.
            cblb.Password = cblb.Password & 0xFFFC;

            // Sets last modified since know-how protection modifies binary.
            this.TriggerTimestamp(TimestampType.LastModified, default(DateTime));
        }

        /// <summary>Gets the specified service of a type in the object..</summary>
        /// <param name="serviceType">The type of the requested service</param>
        /// <returns>The service requested or an additional extender or null.</returns>
        object IServiceProvider.GetService(Type serviceType)
        {
            // Browsing extension is served by the block itself. Common object ID support is
            // delegated to the core object. Everything else goes to the base provider.
            if (serviceType == typeof(IBrowsableExtender))
            {
                return this;
            }

            if (serviceType == typeof(Automation.CommonServices.CommonObjectIdService.Provider.ICommonObjectIdSupport) ||
                serviceType == typeof(Automation.CommonServices.CommonObjectIdService.Provider.IStrongCommonObjectIdSupport))
            {
                return ((IServiceProvider)this.CoreObject).GetService(serviceType);
            }

            return this.Base_GetService(serviceType);
        }

        #region IPropertyContainerExtender Members

        /// <summary>
        /// Event which is triggered if the underlying object is changed.
        /// </summary>
        event EventHandler IPropertyContainerExtender.ObjectChanged
        {
            // A handler is added only when it is non-null and not already in the invocation list.
            // Delegate equality means the same target and method are never subscribed twice.
            add { if (value != null && (this.ExtenderObjectChangedHandler == null || Array.IndexOf(this.ExtenderObjectChangedHandler.GetInvocationList(), value) < 0)) { this.ExtenderObjectChangedHandler = (EventHandler)System.Delegate.Combine(this.ExtenderObjectChangedHandler, value); } }
            // Null is ignored on removal. Delegate.Remove leaves the handler unchanged when the
            // delegate is not subscribed.
            remove { if (value != null) { this.ExtenderObjectChangedHandler = (EventHandler)System.Delegate.Remove(this.ExtenderObjectChangedHandler, value); } }
        }

        /// <summary>
        /// Gets the list of supported properties.
        /// </summary>
        IList<string> IPropertyContainerExtender.Properties
        {
            // The property names come straight from the IECPL property container. Unlike the
            // indexer, this does not initialise the adapter dictionary first.
            get { return ((IPropertyContainer)this.IecplPropertyContainer).Properties; }
        }

        /// <summary>
        /// Gets the property adapter by the given name.
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <returns>The property adapter object.</returns>
        IPropertyAdapter IPropertyContainerExtender.this[string name]
        {
            get
            {
                // The adapter dictionary is created on first lookup so that the container has
                // adapters before it is indexed by name.
                this.InitializePropertyAdapterDictionaryIfRequired();

                return ((IPropertyContainer)this.IecplPropertyContainer)[name];
            }
        }

        #endregion

        #region IPropertyContainerForwarder Members

        event EventHandler IPropertyContainerForwarder.ObjectChanged
        {
            // Uses the same duplicate-free add and null-tolerant remove as the extender event, but
            // with its own handler field.
            add { if (value != null && (this.ForwarderObjectChangedHandler == null || Array.IndexOf(this.ForwarderObjectChangedHandler.GetInvocationList(), value) < 0)) { this.ForwarderObjectChangedHandler = (EventHandler)System.Delegate.Combine(this.ForwarderObjectChangedHandler, value); } }
            remove { if (value != null) { this.ForwarderObjectChangedHandler = (EventHandler)System.Delegate.Remove(this.ForwarderObjectChangedHandler, value); } }
        }

        /// <summary>
        /// Gets the list of supported properties.
        /// </summary>
        IList<string> IPropertyContainerForwarder.Properties
        {
            // The forwarder adds no behaviour. Both members route through the extender
            // implementation, including its lazy dictionary initialisation.
            get { return ((IPropertyContainerExtender)this).Properties; }
        }

        /// <summary>
        /// Gets the property adapter by the given name.
        /// </summary>
        /// <param name="name">Name of the property</param>
        /// <returns>The property adapter object.</returns>
        IPropertyAdapter IPropertyContainerForwarder.this[string name]
        {
            get { return ((IPropertyContainerExtender)this)[name]; }
        }

        #endregion

        #region Initialization of attribute sets ...
        /// <summary>
        /// Initializes the property adapter dictionary if required.
        /// </summary>
        protected override void InitializePropertyAdapterDictionaryIfRequired()
        {
            // The dictionary is created once. For ECF and ECB block types, its container is
            // switched to read-only straight after creation.
            if (null == this.PropertyAdapterDictionary)
            {
                this.PropertyAdapterDictionary = new PropertyAdapterDictionaryCodeBlock(this, null);
                if (this.Blocktype == BlockClass.ECF || this.Blocktype == BlockClass.ECB)
                {
                    ((IIecplPropertyContainer)this.PropertyAdapterDictionary).SetReadOnly(true);
                }
            }
        }
        #endregion

        protected override void FireWriteNotification(IAttributeChange attributeChange)
        {
            // Header text attributes stamp LastModified, and OnlySymbolicAccess stamps
            // SubStructureModified. Every other attribute name goes to the base handler unchanged.
            if (attributeChange == null)
            {
                throw new ArgumentNullException("attributeChange");
            }

            TimestampType tsType;
            switch (attributeChange.AttributeName)
            {
                case "HeaderAuthor":
                case "HeaderFamily":
                case "HeaderName":
                case "HeaderVersion":
                    tsType = TimestampType.LastModified;
                    break;
                case "OnlySymbolicAccess":
                    tsType = TimestampType.SubStructureModified;
                    break;
                default:
                    base.FireWriteNotification(attributeChange);
                    return;
            }

            // Calls the two-argument overload with the chosen timestamp type instead of the base
            // handler's default choice.
            this.FireWriteNotification(attributeChange, tsType);
        }

        /// <summary>
        /// Gets the related elements of this element meeting the given demands.
        /// </summary>
        /// <param name="relationName">Name of the relation.</param>
        /// <param name="filter">The filter used for the collection.</param>
        /// <param name="sorter">The object used for sorting the  collection.</param>
        /// <param name="preloadAttributes">The preloadAttributes for the collection.</param>
        /// <param name="collectionBehavior">The desired behavior of the returned collection.</param>
        /// <returns>
        /// A collection containing all the related elements.
        /// </returns>
        public override IBrowsableCollection GetRelatedObjects(string relationName, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            // Only the compile units relation yields content. Any other relation name returns an
            // empty collection with the requested behaviour.
            if (relationName == "PlcLanguages.BlockLogic.CompileUnits")
            {
                // Know-how protected blocks expose no compile units through browsing.
                if (this.IsKnowHowProtected)
                {
                    // return an empty collection
                    return new BrowsableCollection(collectionBehavior);
                }

                // Starts from all browsable compile units. For GRAPH_ADDINFOS blocks, this may be
                // narrowed to a single unit.
                BrowsableCollection col = ((CompileUnitCollection)this.CompileUnits).GetBrowsableCompileUnits(collectionBehavior);

                // Hack
                if (this.Language == ProgrammingLanguage.GRAPH_ADDINFOS)
                {
                    // The query selects this block's compile units whose programming language is
                    // GRAPH_ADDINFOS, starting from this core object only.
                    string queryString =
                        "USING Siemens.Simatic.Lang.Model.Blocks SELECT unit.OBJECTS FROM OBJECTS(" + this.CoreObject.GetObjectType().FullName + ")->Sources<CompileUnitData> unit WHERE unit.ICompileUnitData.ProgrammingLanguage = Enum(ProgrammingLanguage.GRAPH_ADDINFOS)";

                    var query = this.CoreObject.Context.CreateQuery(queryString);
                    query.StartObjects = new ICoreObject[] { this.CoreObject };
                    using (var objects = this.CoreObject.Context.GetCoreObjectCollection(query, CollectionFlag.ObjectBasedQuery))
                    {
                        // When exactly one matching unit is found, it replaces the collection.
                        // With zero or several matches, the full list from above is returned.
                        if (((System.Collections.ICollection)objects).Count == 1)
                        {
                            col = new BrowsableCollection(collectionBehavior);
                            ICompileUnit graphAddInfos = this.CompileUnits[objects[0]];
                            col.Add((IBrowsable)graphAddInfos);
                        }
                    }
                }
                return col;
            }

            return new BrowsableCollection(collectionBehavior);
        }

        /// <summary>
        /// Gets called after creation of instance <see cref="CodeBlockBase" />
        /// </summary>
        /// <param name="customInitializer">The custom initializer.</param>
        protected override void OnCreate(object customInitializer)
        {
            // The base creation runs first. Classic-specific defaults then follow: organisation
            // blocks get the Classic interface type, symbolic-only access is turned off, and the
            // load type is set to S7BLOCK.
            base.OnCreate(customInitializer);

            if (this.Blocktype == BlockClass.OB)
            {
                this.OBInfoData.SetOBInterfaceType("Classic");
            }

            this.GeneralBlockSourceData.OnlySymbolicAccess = false;
            this.LoadObject.LoadType = "S7BLOCK";
        }

        /// <summary>Called when [initialize].</summary>
        /// <param name="obj">Not used.</param>
        /// <param name="initParams">The init params.</param>
        public override void OnInitialize(ICoreObject obj, IInitializeParams initParams)
        {
            // Avoid any initialize operation from domain level when core is being imported from online code block: As a part of this operation the block's compile unit will be replaced with temporary compile unit.
            if (GlobalContext.CurrentContext == OperationContext.BlockImportRuntime)
            {
                // Nothing else is initialised during a block import at runtime.
                return;
            }
            // The object is initialised from the given parameters before the autonumber and number
            // check, so that check sees the initialised values.
            this.InitializeObjectFromInitializer(obj, initParams);
            Block.CheckAutonumberAndNumberForOpennessImport(obj, initParams);
        }

    }
}
