/*
 * Reads a library block interface from XML, builds the members of an IDeclaration from it, checks
 * the library-specific attributes, and then calculates and verifies offsets.
 * ImportSchemaConformingLibraryXml creates the importer. Its constructor gets a reader that is
 * either passed through or wrapped and schema-validated. DoImport then runs WalkDeclaration, which
 * sends each section element to ExtractSection. From there ExtractFromMemberElement and
 * ReadMemberSubTree recurse into nested members. All of these methods share one XmlReader cursor:
 * each expects the reader on a particular element and consumes that element's subtree, so the
 * order of the reads matters. Per-level LID sets and child flag accumulators are saved and
 * restored around each nesting level, while runtime IDs are tracked across the whole import. After
 * the walk the importer reports type errors, calculates offsets, runs sanity checks, writes the
 * library data and sets the compile state.
 */
using System.ComponentModel;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Exceptions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport.Internal.ExportImport;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PublicUtilities.InformationProvider;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;
using ChangeState = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ChangeState;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
    /// <summary>
    /// Handles the import of a library-file which conforms to the schema LibraryElementContent.
    /// Implicitly calculates the offsets
    /// </summary>
    internal sealed class LibraryImporter : LibraryImporterBase
    {
        /// <summary>
        /// Entry point. It builds an importer with a LibraryImporterDataUpdater and runs the full
        /// import. The import counts as failed if the declaration still has no offset storage
        /// afterwards, even though DoImport itself calculates offsets.
        /// </summary>
        public static void ImportSchemaConformingLibraryXml(IDeclaration decl, XmlImportInfo info)
        {
            LibraryImporter importer = new LibraryImporter(decl, info, new LibraryImporterDataUpdater());
            importer.DoImport();

            if (!decl.HasOffsetStorage) {
                throw new BlockInterfaceException(decl + ": offset storage is not initialized after import!");
            }
        }

        /// <summary>
        /// Becomes true only when a UDT's Neutral section starts. It is cleared as soon as a member
        /// is complex, is UserReadOnly, or differs in operand type from LastType. If it is still
        /// true after the walk, CheckOffsetOrder requires gap-free offsets.
        /// </summary>
        private bool ContainsOnlySameType { get; set; }
        /// <summary>
        /// Unknown means no simple member has been seen yet. The first simple member in a same-type
        /// UDT sets it, and every later member is compared with it.
        /// </summary>
        private Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass LastType { get; set; }
        /// <summary>
        /// Read from the "TGuid" attribute of the element the reader starts on. It is passed to
        /// SetLongFunctionData only for non-OB blocks.
        /// </summary>
        private Guid TrackingGuid { get; }
        /// <summary>
        /// True whenever system library creation is not active. During that creation it is true
        /// only if the block has library info and its version guid is in the ignored-VARef
        /// exception list.
        /// </summary>
        private bool IgnoreVaRefCheck { get; }

        private LibraryImporter(IDeclaration decl, XmlImportInfo info, ILibraryImporterDataUpdater libraryImporterDataUpdater) : base(decl, info)
        {
            // The reader must be obtained first, because the following lines read the "Version"
            // and "TGuid" attributes from its current element.
            m_Reader = GetXmlReader(decl, info);
            m_UsedRuntimeIDs = new HashSet<uint>();
            this.ContextInfo.LibVersion = m_Reader["Version"];
            TrackingGuid = m_Reader.ParseGuidAttribute("TGuid");
            m_UseFixedMRefHandling = ParseVersion(info) >= s_V13Sp1;
            m_IsOB = decl.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB;

            // Only system library creation consults the block's library info. Otherwise the VARef
            // check is turned off entirely.
            if (BlockInterfaceContext.IsCreateSysLibActive) {
                VelvoTroLibraryInfo info2 = decl.BlockLogicObject.PlcLibraryInfo;
                IgnoreVaRefCheck = info2 != null && LibraryExceptionLists.IgnoredVARefStates(info2.VersionGuid);
            }
            else {
                IgnoreVaRefCheck = true;
            }

            m_LibraryImporterDataUpdater = libraryImporterDataUpdater;
        }

        private static Version ParseVersion(XmlImportInfo info)
        {
            string str = info.Version;
            if(str == null) return s_PreV13;
            if(str.StartsWith("V")) str = str.Substring(1);
            if(!Version.TryParse(str, out Version version)) {
                version = s_PreV13;
            }
            return version;
        }

        /// <summary>
        /// The order of steps matters. Members are created inside the storage transaction scope,
        /// and that scope is disposed before anything else happens. Type errors are reported before
        /// offsets are calculated, so an ill-typed block never reaches offset calculation. Sanity
        /// checks run on the calculated offsets. Library data is written before the compile state
        /// is set. Cached flags are refreshed only when system library creation is not active.
        /// </summary>
        private void DoImport()
        {
            IDeclaration decl = this.Declaration;
            using (((IDeclarationStorage)decl).Transaction())
            {
                WalkDeclaration();
            }
            // Throws if the error store holds any SemanticType errors collected while members were
            // created.
            ReportTypeErrors();
            OffsetCalculatorFactory.Instance.CalculateOffsets(decl);
            RunSanityChecks();
            m_LibraryImporterDataUpdater.SetLibraryData(decl, m_IsOB);
            if(!m_IsOB) {
                // OBs skip the long-function data. They do get the library data, with m_IsOB
                // telling the updater which kind of block it is.
                m_LibraryImporterDataUpdater.SetLongFunctionData(decl, this.TrackingGuid);
            }
            SetCompileState(decl);
            if (!BlockInterfaceContext.IsCreateSysLibActive)
            {
                RefreshCachedFlags(decl as Core.Declaration);
            }
        }

        /// <summary>
        /// Re-initialises the declaration from its root part's interface context. It then refreshes
        /// the offset storage of the root and of each direct subpart that is a structural part but
        /// not itself an XmlPartRoot.
        /// </summary>
        private static void RefreshCachedFlags(Core.Declaration decl)
        {
            Core.Storage.IXmlPartRoot root = decl.RootPart;
            decl.InitFromContext(root.InterfaceContext, true);
            root.RefreshOffsetStorage();
            foreach (var converted in root.SubParts)
            {
                // Nested roots are skipped here. A subpart that is not an XmlStructuralPartBase is
                // also skipped, through the null-conditional call.
                if (!(converted is Core.Storage.XmlPartRoot))
                {
                    (converted as Core.Storage.XmlStructuralPartBase)?.RefreshOffsetStorage();
                }
            }
        }

        /// <summary>
        /// Marks the block as compiled after import, but only for the structural family and for
        /// FBTs. Other block types keep their change state. A UDT is also set to language level
        /// LL1.
        /// </summary>
        private static void SetCompileState(IDeclaration decl)
        {
            if (decl.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.Structural) {
                // The expando flag defaults to false when absent, so the tag table update runs
                // only when the library element explicitly allows use in tags.
                bool allowedForTagTable = decl.CoreObject.GetIECPLExpandoData<bool>("LibraryElementUsableForTags", false);
                if (allowedForTagTable) {
                    bool updated = StructureServiceUtilities.UpdateUdtUsableForTagTable(decl);
                    // The UDT was declared usable for tags but could not be made so, so the import
                    // is aborted instead of silently dropping the capability.
                    if (!updated) {
                        throw new ExportImportException("UDT not usable inside tag table, but supposed to be: " + decl.Name);
                    }
                }
                decl.BlockLogicObject.CurrentChangeState = ChangeState.Compiled;
                if (decl.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT) {
                    decl.BlockLogicObject.SetBlockLanguageLevel(PlcLanguageLevel.LL1, false);
                }
            }
            else if (decl.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FBT) {
                decl.BlockLogicObject.CurrentChangeState = ChangeState.Compiled;
            }
        }

        private void ReportTypeErrors()
        {
            ICompileMessageCollection errors = Declaration.ErrorStore.GetErrors(MemberProperty.SemanticType);
            if (errors.Count > 0) {
                // All semantic type error descriptions are joined with newlines into a single
                // exception message.
                string msg = errors.Select(e => e.Description).Join(Environment.NewLine);
                throw new ExportImportException("Type errors in library block: \n" + msg);
            }
        }

        /// <summary>
        /// Returns the reader positioned at the interface. Input that is not known to be schema valid is wrapped
        /// into a library element and validated against the library element schema.
        /// </summary>
        /// <param name="decl"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private XmlReader GetXmlReader(IDeclaration decl, XmlImportInfo info)
        {
            // Input already marked schema valid, and the two named blocks, get the caller's reader
            // back unchanged, with no wrapping and no validation.
            if(info.SchemaValid || decl.Name == "GET_SFB_PART" || decl.Name == "PUT_SFB_PART") {
                return info.DataReader;
            }

            // The schema is read from an embedded resource of an executable assembly located in
            // the same directory as this assembly.
            string currentCLRassemblyDir = System.IO.Path.GetDirectoryName(GetType().Assembly.Location);
            var path = System.IO.Path.Combine(currentCLRassemblyDir, "Siemens.Welrator.Lang.CreateSysLib.exe");
            Assembly lib = Assembly.LoadFrom(path);
            const string name = "Siemens.Welrator.PlcLanguages.LibraryElementContent.xsd";
            XmlSchema xsdSchema;
            using (System.IO.Stream xsdStream = lib.GetManifestResourceStream(name))
            {
                xsdSchema = XmlSchema.Read(xsdStream, null);
            }

            // Standard reader settings plus the loaded schema. Warnings are also reported, so
            // ValidationCallBack sees and rejects them.
            var xmlReaderSettings = SecureXmlExtensions.CreateStandardXmlReaderSettings();
            xmlReaderSettings.Schemas.Add(xsdSchema);
            xmlReaderSettings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
            xmlReaderSettings.ValidationEventHandler += ValidationCallBack;

            // Fixed prefix that opens the outer library element and its PARTS container. The
            // matching closing tags are appended when xmlStr is assembled.
            const string xmlSignature = "<LibElement xmlns='http://automation.example/2010/IECPL' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='http://automation.example/2010/IECPL ../../../../../../IECPL___GLOB/PLBASE/_-dsf/Schemas/LibraryElementContent.xsd'><UIContent><UIResource Palette=\"Not Visible In A Tree\"><UILibFolder><Visualization NameResID=\"y\" SmallIconIndex=\"0\" BigIconIndex=\"0\" SortKey=\"9\" /></UILibFolder></UIResource></UIContent><LibContent><PARTS>";

            // ReadOuterXml consumes the caller's current element together with its whole subtree.
            // The caller's reader is therefore advanced past the interface, and only the returned
            // wrapped reader is used afterwards.
            string tmpReader = info.DataReader.ReadOuterXml();

            string interfaceXml;
            // The interface fragment is wrapped in a block element with placeholder header values,
            // so that the document has the shape the library element schema expects. Structural
            // blocks get the user data type wrapper, and everything else gets the code block
            // wrapper.
            if (decl.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.Structural)
            {
                interfaceXml =
                    "<S7USERDATATYPE Name=\"dummy\" Modified=\"2010-03-30T09:38:30.4068299Z\" ><HEADER Type=\"UDT\" Number=\"4\" InterfaceModified=\"2010-03-30T09:38:30.4068299Z\" /><EXTENDED_HEADER Ext_Family=\"dummy\" Ext_Name=\"GrphTrnM\" Ext_Producer=\"WELRATOR\" Ext_Version=\"1.0\" />\n" +
                    tmpReader +
                    "</S7USERDATATYPE>";
            }
            else
            {
                interfaceXml =
                    "<S7CODEBLOCK TargetContext=\"MC7_CLASSIC\" Name=\"dummy\" Modified=\"2010-03-30T09:38:30.4068299Z\" SystemBlockFolderName=\"dummy\"><HEADER Type=\"FB\" Number=\"4\" InterfaceModified=\"2010-03-30T09:38:30.4068299Z\" OnlySymbolicAccess=\"true\" /><EXTENDED_HEADER Ext_Family=\"MC7Plus\" Ext_Name=\"dummy\" Ext_Producer=\"WELRATOR\" Ext_Version=\"1.0\" />\n" +
                    tmpReader +
                    "</S7CODEBLOCK>";

                //patch it to act as V12 fb template
                if (decl.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FBT)
                {
                    // Both String.Replace calls run over the whole assembled string. Both the
                    // opening and the closing block tag are renamed, and each Type value of "FB"
                    // becomes "FBT".
                    interfaceXml = interfaceXml.Replace("S7CODEBLOCK", "S7FUNCTIONBLOCKTEMPLATE").Replace("=\"FB\"", "=\"FBT\"");
                }
            }
            string xmlStr = xmlSignature + interfaceXml + "</PARTS></LibContent></LibElement>";
            // A validating XmlReader checks the document as it is read. Schema errors therefore
            // surface from later Read calls during the walk, not here.
            var reader = XmlReader.Create(new System.IO.StringReader(xmlStr), xmlReaderSettings);

            // Positions the reader on the first Interface element of the wrapped document, which
            // is where WalkDeclaration and the constructor expect it.
            reader.ReadToDescendant("Interface");

            return reader;
        }

        /// <summary>
        /// Every validation event ends the import. A warning throws InvalidOperationException and
        /// an error throws ExportImportException, so the first schema issue stops reading.
        /// </summary>
        private static void ValidationCallBack(object sender, ValidationEventArgs e)
        {
            if (e.Severity == XmlSeverityType.Warning)
            {
                throw new InvalidOperationException("Warning: Matching schema not found.");
            }
            else
            {
                throw new ExportImportException("XML validation error: " + e.Message);
            }
        }

        /// <summary>
        /// The do-while checks the current node before the first Read. This matters because the
        /// reader starts on the Interface element itself. Each Interface element is handed to
        /// ExtractFromInterfaceType, which consumes it up to its end tag.
        /// </summary>
        private void WalkDeclaration()
        {
            IDeclaration decl = this.Declaration;
            ((Core.Storage.XmlPartRoot)decl.RootPart).SetMergeXML(!m_IsOB && BlockInterfaceContext.IsCreateSysLibActive);
            do
            {
                if (m_Reader.IsStartElement("Interface"))
                {
                    ExtractFromInterfaceType("Interface");
                }
            } while (m_Reader.Read());

            // OBs stop here. They get no root flags, no library offset calculation, no section
            // clearing and no same-type offset check.
            if (m_IsOB) {
                return;
            }

            if (decl.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.Structural)
            {
                // For structural blocks, the flags accumulated from the top-level members are
                // stored on the root part's data.
                decl.RootPart.Data.MemberFlags |= m_ChildrenMemberFlags;
            }
            // Structural blocks use the structural calculator on the whole declaration. All other
            // families use the block calculator. Both are run through the shared factory instance.
            OffsetCalculatorFactory.Instance.Calculate(
                decl.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.Structural
                    ? new LibraryStructuralOffsetCalculator(decl) as INewOffsetCalculation
                    : new LibraryBlockOffsetCalculator(decl) as INewOffsetCalculation);

            // Temp and Constant sections are emptied for normal, non-failsafe, non-frozen blocks.
            // Only the Constant clear also resets constant values.
            if (decl.BlockTypeFamily != DOLInternal.Block.BlockTypeFamily.Structural && !decl.IsFailsafe && !decl.IsFreezedInterface)
            {
                if (decl.IsClassicPLC) {
                    Core.Storage.ExternalsManagerUtilities.CleanupLibBlocksAfterImport(decl.RootPart.ExternalTypeInstanceManager);
                }
                //Delete section instances if not needed
                ClearSection(Utilities.GetSection(decl, Section.Temp), false);
                ClearSection(Utilities.GetSection(decl, Section.Constant), true);
            }
            if (ContainsOnlySameType)
            {
                // Reached only if every member of a UDT's Neutral section kept the same simple
                // operand type and none was UserReadOnly.
                CheckOffsetOrder(decl.RootPart);
            }
        }
        /// <summary>
        /// Requires that consecutive lines are spaced exactly by the first line's element size. For
        /// example, INT members of 16 bits must sit at 0, 16, 32, so 0 and then 32 throws. Byte
        /// bools use a standard step of 1 and an optimized step of 8, giving standard offsets 0, 1,
        /// 2 and optimized offsets 0, 8, 16. The optimized check is skipped for classic PLCs.
        /// </summary>
        private void CheckOffsetOrder(Core.Storage.IXmlPartRoot rootPart)
        {
            Core.Storage.LineCollection lc = rootPart.LineCollection;
            Lang.BlockInterface.Common.ITypeDataPrivate elementType = lc[0].TypeData;
            uint iStandardIncrement = elementType.ElementBitSize; //the element bit size
            uint iOptimizedIncrement = iStandardIncrement;
            if (elementType.IsByteBool()) {
                iStandardIncrement = 1U; //bool arrays do not have a standard offset
                iOptimizedIncrement = 8U; //bool arrays are aligned to the size of bools
            }
            for (int iLine = 1; iLine < lc.Count; ++iLine)
            {
                if (lc[iLine - 1].StandardOffset + iStandardIncrement != lc[iLine].StandardOffset)
                {
                    throw new ExportImportException(Declaration.Name + " - block with only the same type: standard offset gap between member '" + lc[iLine - 1].Name + "' and '" + lc[iLine].Name);
                }
                if (!Declaration.IsClassicPLC && lc[iLine - 1].OptimizedOffset + iOptimizedIncrement != lc[iLine].OptimizedOffset)
                {
                    throw new ExportImportException(Declaration.Name + " - block with only the same type: optimized offset gap between member '" + lc[iLine - 1].Name + "' and '" + lc[iLine].Name);
                }
            }
        }

        /// <summary>
        /// Removes all members from the part of the given section.
        /// </summary>
        /// <param name="section">Interface section bound to a line</param>
        /// <param name="resetValues">If false, values will not be reset</param>
        private static void ClearSection(ILine section, bool resetValues = false)
        {
            // The requested section may not exist for this block type, in which case there is
            // nothing to clear.
            if (section == null) {
                return;
            }
            Core.Storage.IXmlStructuralPartBase part = section.ChildrenPart;
            // An empty part is left untouched. Otherwise constant values are reset first, if
            // requested, and then the lines and both member counters are cleared together so the
            // counts match the empty collection.
            if (part.TotalMemberCount != 0)
            {
                if (resetValues) part.StorageManager.Declaration.ValueAccess.ResetConstantValues();
                part.LineCollection.Clear();
                part.AtMemberCount = 0;
                part.TotalMemberCount = 0;
            }
        }

        /// <summary>
        /// A fresh LID set is started for the top-level members. Interface attributes are read
        /// while the reader is still on the Interface start element. The loop then dispatches on
        /// each child start element and stops at the end tag named elementName. The section
        /// handlers consume their own subtrees, so nested member elements never reach this switch.
        /// </summary>
        private void ExtractFromInterfaceType(String elementName)
        {
            m_LIDsOnOneLevel = new HashSet<uint>();
            this.ExtractInterfaceAttributes();

            while (m_Reader.Read())
            {
                if (m_Reader.IsStartElement())
                {
                    switch (m_Reader.Name)
                    {
                        case "BlockSizes":
                            ExtractBlockSizes();
                            break;
                        case "StructureSizes":
                            ExtractStructureSizes();
                            break;
                        case "Values":
                            // Interface-level start values are keyed under the declaration name
                            // and applied with a null member, unlike the per-member values applied
                            // in ReadMemberSubTree2.
                            IDictionary<String, string> values = this.ExtractArrayStartValuesLib(this.Declaration.Name);
                            this.ApplyValues(values, null);
                            break;
                        case "Output":
                        case "Input":
                        case "InOut":
                            // For OBs the parameter sections are not predefined. Each one is added
                            // to the root at the position derived from its section value before
                            // its members are read.
                            if (m_IsOB)
                            {
                                Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section section = MemberUtilities.TryParseSection(m_Reader.Name);
                                ((Core.Storage.XmlBlockPart)Declaration.RootPart).AddSection(section, (int) section - 1);
                            }
                            goto case "Static";
                        case "Constant":
                            // An empty Constant element adds no section at all, so no Constant
                            // section is created for it.
                            if (m_Reader.IsEmptyElement) {
                                break;
                            }
                            // Add the non-schema sections
                            ((Core.Storage.XmlBlockPart)Declaration.RootPart).AddSection(Section.Constant, -1);
                            goto case "Static";
                        case "Static":
                        case "Temp":
                            {
                                // The element name is parsed back into a Section and resolved
                                // within MemberView before its members are extracted.
                                Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section section = MemberUtilities.TryParseSection(m_Reader.Name);
                                this.ExtractSection(MemberViewUtils.GetSection(MemberView, section, true), m_Reader.Name);
                                break;
                            }
                        case "Return":
                            ExtractReturnSection();
                            break;
                        case "Neutral":
                            // Only a UDT's Neutral section starts same-type tracking. LastType is
                            // reset to Unknown so that the first member sets the reference type.
                            if (this.Declaration.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT)
                            {
                                this.ContainsOnlySameType = true;
                                this.LastType = Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Unknown;
                            }
                            // Neutral members are added directly to the member view root instead
                            // of to a section container.
                            this.ExtractSection(MemberView, m_Reader.Name);
                            break;
                    }
                }
                else if (m_Reader.NodeType == XmlNodeType.EndElement && elementName == m_Reader.Name)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Reads the members of one section until the end tag whose name matches sectionName. An
        /// empty element reads nothing. End tags with other names, such as those of nested
        /// elements, are passed over. Each Member start element is consumed completely by
        /// ExtractFromMemberElement.
        /// </summary>
        private void ExtractSection(IMemberContainer section, String sectionName)
        {
            bool empty = m_Reader.IsEmptyElement;
            while (!empty && m_Reader.Read())
            {
                if (m_Reader.IsStartElement())
                {
                    ExtractFromMemberElement(section);
                }
                else if (XmlNodeType.EndElement == m_Reader.NodeType)
                {
                    empty = sectionName == m_Reader.Name;
                }
            }
        }

        /// <summary>
        /// Extracts the contents of the return element into the implicit return member.
        /// </summary>
        private void ExtractReturnSection()
        {
            // The Return section already holds its single implicit member at index 0. The XML only
            // supplies that member's type and subtree; no new child is created, and none of the
            // LID, runtime ID or HMI checks run for it.
            IMemberContainer returnSection = MemberViewUtils.GetSection(MemberView, Section.Return, true);
            IMember returnMember = returnSection.Children[0];

            m_Reader.ReadToDescendant("Member");
            returnMember.TypeName = this.GetTypeName();
            this.ReadMemberSubTree(returnMember);
            // Skip moves the reader past the rest of the current element, so that the interface
            // loop continues after the return content.
            m_Reader.Skip();
        }

        /// <summary>
        /// Reads the block-level attributes from the Interface element into a LibImportHelper and
        /// sets up an optional base member. Base and BaseName must appear together. HMI visibility
        /// and accessibility both default to true, and "visible but not accessible" is rejected.
        /// </summary>
        private void ExtractInterfaceAttributes()
        {
            IDeclaration decl = this.Declaration;
            LibImportHelper libImportHelper = new LibImportHelper(decl);
            libImportHelper.SystemFlag = true;
            libImportHelper.HideChildren = m_Reader.ParseBoolAttribute("HideMembers", false);
            libImportHelper.CodeReadOnly = m_Reader.ParseBoolAttribute("CodeReadOnly", false);
            libImportHelper.UseFixedMRefHandling = m_UseFixedMRefHandling;

            // These attributes belong to the Interface element. This method must therefore run
            // before ExtractFromInterfaceType's first Read moves the reader.
            String baseVersionGuid = m_Reader.GetAttribute("Base");
            String baseName = m_Reader.GetAttribute("BaseName");
            if (baseVersionGuid.IsNotEmpty())
            {
                if (baseName.IsEmpty()) {
                    LogErrorAndThrow("The Base attribute (value={0}) requires that the BaseName attribute is also specified.", baseVersionGuid);
                }
                bool accessible = m_Reader.ParseBoolAttribute("BaseHmiAccessible", true);
                bool visible = m_Reader.ParseBoolAttribute("BaseHmiVisible", true);
                if (visible && !accessible) {
                    LogErrorAndThrow("Inconsistent Base (value={0}) HMI accessibility. Cannot be visible but not accessible", baseName);
                }
                // The base is set from a string built out of the version guid and the name. The
                // returned base member's HMI flags are then written only where they differ from
                // the parsed values.
                IMember baseMember = MemberView.SetBase(LibBlockRef.BuildStringRepresentation(baseVersionGuid, baseName, null));
                if (baseMember.IsHmiVisible != visible) {
                    baseMember.IsHmiVisible = visible;
                }
                if (baseMember.IsHmiAccessible != accessible) {
                    baseMember.IsHmiAccessible = accessible;
                }
                IMemberLibraryAdapter memberChanger = baseMember.GetService<IMemberLibraryAdapter>();
                // The base member's multi-instance relative offsets are set to zero in all four
                // areas, placing it at the start.
                memberChanger.SetMultiinstanceRelativeBitOffsets(0U, 0U, 0U, 0U);
                // If the base block's root part has a set point, the set point count of this
                // declaration's root grows by one.
                if (((Core.Storage.XmlPartRoot)decl.BaseBlock.ChildrenPart).HasSetPoint) {
                    Declaration.RootPart.SetPointCount++;
                }
            }
            else if (baseName.IsNotEmpty())
            {
                LogErrorAndThrow("BaseName ({0}) annotated, but no BaseGuid -> Please annotate.", baseName);
            }
        }

        /// <summary>
        /// Reads the five bit sizes from the BlockSizes element and stores them through the helper.
        /// For the Classic target the TCom size is forced to 0 whatever the XML says.
        /// HasSizesElement records that sizes were given explicitly.
        /// </summary>
        private void ExtractBlockSizes()
        {
            int tCom = m_Reader.ParseIntAttribute("TComBitsize");
            int classic = m_Reader.ParseIntAttribute("ClassicBitsize");
            int retain = m_Reader.ParseIntAttribute("RetainBitsize");
            int volatileMem = m_Reader.ParseIntAttribute("VolatileBitsize");
            int lStack = m_Reader.ParseIntAttribute("LStackBitsize");

            if (IsTargetContext(TargetContext.Classic))
            {
                tCom = 0;
            }            

            LibImportHelper helper = new LibImportHelper(Declaration);
            helper.SetDatablockSizes(classic, volatileMem, retain, tCom, lStack);

            this.ContextInfo.HasSizesElement = true;
        }

        /// <summary>
        /// Width and padded length must both parse as Int32, or the element is rejected. The TCom
        /// size is read with ParseIntAttribute.
        /// </summary>
        private void ExtractStructureSizes()
        {
            var widthStr = m_Reader.GetAttribute("WidestMemberBitsize");
            var comStr = m_Reader.ParseIntAttribute("TComBitsize");
            var lengthStr = m_Reader.GetAttribute("PaddedBitsize");
            if (Int32.TryParse(widthStr, out int width) && Int32.TryParse(lengthStr, out int length))
            {
                LibImportHelper helper = new LibImportHelper(Declaration);
                helper.SetStructureSizes(width, comStr, length);
                this.ContextInfo.HasSizesElement = true;
            }
            else
            {
                LogErrorAndThrow("Failed to extract StructureSizes element on " + m_Reader.BaseURI);
            }
        }

        /// <summary>
        /// Returns the type name for the current Member element. DataType is required. If
        /// DataTypeRef is present, DataType must be one of the listed reference kinds, the ref must
        /// be a GUID, and DataTypeName is required. For example, DataType="Multi_FB",
        /// DataTypeRef="&lt;guid&gt;" and DataTypeName="Foo" give "&lt;guid&gt;:Foo".
        /// </summary>
        private String GetTypeName()
        {
            String dataType = m_Reader.GetAttribute("DataType");
            if (dataType.IsNullOrEmpty()) {
                throw new ExportImportException("No datatype found at " + m_Reader["Name"]);
            }

            if (m_Reader.GetAttribute("DataTypeRef") != null)
            {
                switch (dataType)
                {
                    case "Multi_FB": case "Multi_SFB": case "Multi_FBT": case "Multi_SDT": case "Multi_UDT": case "Block_SDT": case "Block_UDT":case "FBTRef":
                    break;
                    default:
                        var message =
                            "DataTypeRef is not allowed for DataType '" + dataType +
                            "'. Remove DataTypeRef or change DataType to Multi_FB, Multi_SFB, Block_SDT, Block_UDT or FBTRef!";
                        throw new ExportImportException(message);
                }

                dataType = m_Reader.GetAttribute("DataTypeRef");
                if (!dataType.IsGuid())
                {
                    throw new ExportImportException("The DataTypeRef " + dataType + " is not a GUID");
                }

                var dataTypeName = m_Reader.GetAttribute("DataTypeName");
                if (dataTypeName.IsEmpty()) {
                    throw new ExportImportException("when DataTypeRef is specified, then DataTypeName is needed also. It is the name of the part. ");
                }

                dataType = dataType + ":" + dataTypeName;
            }

            // The NVT case is reached only without DataTypeRef, because a ref replaces dataType
            // with "guid:name". The type name is then DataTypeName alone.
            if (dataType.Equals(s_NVTDataType))
            {
                dataType = m_Reader.GetAttribute("DataTypeName");
                if (dataType.IsEmpty())
                {
                    throw new ExportImportException("DataTypeName is needed for the NVT types.");
                }
                return dataType;
            }
            return dataType;
        }

        /// <summary>
        /// Creates one member from the current Member element and then reads its subtree. Every
        /// step that reads attributes from m_Reader comes before ReadMemberSubTree, because that
        /// call advances the reader past this element. The checks after it use only member
        /// properties.
        /// </summary>
        private void ExtractFromMemberElement(IMemberContainer parent)
        {
            if (!parent.IsChangeable(MemberProperty.Children)) {
                throw new ExportImportException("Children must be changable!! " + parent.Name);
            }
            String memberName = m_Reader.GetAttribute("Name");
            CreationParameters cps = new CreationParameters(memberName, GetTypeName());
            cps.IsOverlayMember = m_Reader.ParseBoolAttribute("IsATMember");
            cps.MemberAccessibility = m_Reader.ParseEnum<Accessibility>("Accessibility", Accessibility.Default);
            cps.IsUserVisible = m_Reader.ParseBoolAttribute("UserVisible", true);
            cps.IsUserReadOnly = m_Reader.ParseBoolAttribute("UserReadOnly");
            // Library members start as non-deletable. FixOBUserFlags may later make OB members
            // deletable.
            cps.IsUserDeletable = false;

            ProcessRemanenceAttribute(cps);
            ProcessHmiAttributes(cps);
            FixOBUserFlags(parent as IMember, cps);
            // An AT member overlays an earlier sibling, so it is rejected if the parent has no
            // children yet.
            if (cps.IsOverlayMember && parent.ChildrenCount == 0)
            {
                throw new ExportImportException("AT member defined without an defining member: " + memberName);
            }
            // AddChild may give the new member a name that differs from cps.Name, and
            // CheckMemberName checks for that right away.
            IMember newMember = MemberUtilities.AddChild(parent, cps);
            CheckMemberName(cps, newMember);
            // HmiReadOnly is accepted only on members whose parameter access is In.
            if (cps.IsHMIReadOnly && newMember.ParameterAccess != ParameterAccess.In)
            {
                throw new ExportImportException("HmiReadOnly attached on member that is not passed in DB: " + memberName);
            }
            this.ProcessRuntimeID(newMember);
            this.ProcessSetpointAttribute(newMember);
            this.ProcessLocalIdAttribute(newMember);
            IMemberLibraryAdapter memberChanger = newMember.GetService<IMemberLibraryAdapter>();
            this.ProcessS7Attributes(memberChanger);
            CheckHmiFlags(newMember);
            this.ReadMemberSubTree(newMember);
            // Updates same-type tracking after the member's subtree, and so its final type, is
            // known. The first simple member sets LastType, and later ones must match it. A
            // complex or UserReadOnly member ends the tracking.
            if (ContainsOnlySameType)
            {
                var td = newMember.TypeData;
                if (td.IsComplexType() || Utilities.GetLine(newMember).Has(DOLInternal.Members.MemberFlags.UserReadOnly)) {
                    ContainsOnlySameType = false;
                } else if (LastType != Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Unknown) {
                    ContainsOnlySameType &= td.OperandType == LastType;
                } else {
                    LastType = td.OperandType;
                }
            }
            memberChanger.ResetModificationVersion();
            // The member's containing flags are ORed into the current level's accumulator.
            // ReadMemberSubTree of the parent swapped in that accumulator and stores it on the
            // parent.
            this.m_ChildrenMemberFlags |= GetContainingFlags(newMember);
            CheckIsUserHiddenForInternalTypes(newMember);
            CheckVaRefUserReadOnly(newMember);
        }

        /// <summary>
        /// Skipped when IgnoreVaRefCheck is set, and for members that are UserReadOnly or in the
        /// Constant section. Otherwise a VAREF or VAREF_ARRAY member is rejected. A member whose
        /// type's library block version guid appears in the IgnoredVARefStates list is also
        /// rejected.
        /// </summary>
        private void CheckVaRefUserReadOnly(IMember member)
        {
            if (IgnoreVaRefCheck) {
                // do not check
                return;
            }
            if (member.IsUserReadOnly || member.Section == Section.Constant) {
                return;
            }

            ITypeData td = member.TypeData;
            if (td.OperandType == Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.VAREF || 
                td.OperandType == Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.VAREF_ARRAY)
            {
                LogErrorAndThrow("BIS: Decl '" + this.Declaration.Name + "' - Member '" + member.Name + "': is V(A)Ref, but not UserReadOnly!");
            }
            // A type without a library block reference yields Guid.Empty, and the list lookup is
            // then skipped.
            var ver = td.LibBlockRef?.VersionGuid ?? Guid.Empty;
            if(ver != Guid.Empty && LibraryExceptionLists.IgnoredVARefStates(ver)) {
                LogErrorAndThrow("BIS: Decl '" + this.Declaration.Name + "' - external type '" + member.Name + "[" + member.TypeName + "]': " +
                                 "contains a V(A)Ref, which is not UserReadOnly!");
            }
        }

        /// <summary>
        /// Keeps the HMI flags consistent with the user flags. A hidden or invisible member must
        /// not be HMI accessible, and a member read-only for the user must also be HMI read-only.
        /// </summary>
        private void CheckHmiFlags(IMember member)
        {
            var line = Utilities.GetLine(member);
            if (line.Has(DOLInternal.Members.MemberFlags.UserHidden) || !line.IsUserVisible) {
                if (member.IsHmiAccessible) {
                    LogErrorAndThrow("BIS: Decl '" + this.Declaration.Name + "' - Member '" + member.Name + "': is UserHidden, but HmiAccessible!");
                }
            }
            if (line.Has(DOLInternal.Members.MemberFlags.UserReadOnly) || line.IsUserReadOnly) {
                if (!member.IsHmiReadonly) {
                    LogErrorAndThrow("BIS: Decl '" + this.Declaration.Name + "' - Member '" + member.Name + "': is UserReadOnly, but HmiWritable!");
                }
            }
        }
        /// <summary>
        /// Applies only to visible members of external types, and not during unit tests. It finds
        /// the instruction the type comes from and rejects the member if that instruction is
        /// forbidden for customers, since such a member must be UserHidden.
        /// </summary>
        private void CheckIsUserHiddenForInternalTypes(IMember member)
        {
            if (BlockInterfaceContext.NUnitTest) {
                // do not check NUnit Tests
                return;
            }

            if (member.TypeData.OperandType != Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ExternalType) {
                return;
            }
            if (!member.IsUserVisible) {
                return;
            }
            // if the member is a multi-instance, we access the parent and take this as the original instruction
            ICoreObject externalType = member.TypeData.GetExternalType();
            if (externalType == null)
            {
                LogErrorAndThrow("Could not get library block for type {0}", member.TypeName);
            }
            ICoreObject origInstruction;
            // During system library creation the instruction is the external type's parent object.
            // Otherwise the IsDerivedFrom link is followed, and followed once more when it lands
            // on an instruction proxy.
            if (BlockInterfaceContext.IsCreateSysLibActive)
            {
                origInstruction = externalType.GetParent();
            }
            else
            {
                origInstruction = externalType.GetLinkedObject(CoreObject.IsDerivedFrom); // for proxies, this is the real type
                if (origInstruction != null && origInstruction.IsExactTypeOf(IECPLInstructionProxyData.TypeId)) {
                    origInstruction = origInstruction.GetLinkedObject(CoreObject.IsDerivedFrom);
                }
            }
            if (PLCLibraryUtilities.IsCustomerForbiddenInstruction(origInstruction)) {
                this.LogErrorAndThrow("BIS: Decl '{0}' - Member '{1}'[{2}] is an internal type and must be UserHidden!",
                                      this.Declaration.Name, member.Name, member.MemberID);
            }
        }

        /// <summary>
        /// Each attribute has an effect only when present and true. S7_Invisible becomes the
        /// payload S7_Visible="false", and S7_ReadOnly becomes S7_ReadOnly="true".
        /// </summary>
        private void ProcessS7Attributes(IMemberLibraryAdapter memberChanger)
        {
            string attrValue = m_Reader.GetAttribute("S7_Invisible");
            if(attrValue != null && StringExtensions.IsTrue(attrValue)) {
                 memberChanger.SetPayload("S7_Visible", "false");
            }

            attrValue = m_Reader.GetAttribute("S7_ReadOnly");
            if(attrValue != null && StringExtensions.IsTrue(attrValue)) {
                 memberChanger.SetPayload("S7_ReadOnly", "true");
            }
        }

        /// <summary>
        /// Detects a name changed by AddChild. If the trimmed requested name matches the stored
        /// name, surrounding whitespace was the cause. Any other mismatch is reported as a
        /// redefinition, for example of an already existing name.
        /// </summary>
        private void CheckMemberName(CreationParameters cps, IMember member)
        {
            if (member.Name != cps.Name)
            {
                if (member.Name == cps.Name.Trim()) {
                    LogErrorAndThrow("remove white spaces in member name '{0}'", cps.Name);
                    return;
                }
                LogErrorAndThrow("member {0} redefined to {1} (already existing?)", cps.Name, member.Name);
            }
        }

        /// <summary>
        /// Applies only to OBs. Members whose parent member lies in an OB system section become
        /// read-only and non-deletable. All other OB members, including those whose container is
        /// not an IMember, become deletable.
        /// </summary>
        private void FixOBUserFlags(IMember parent, CreationParameters cps)
        {
            if (!m_IsOB) {
                return;
            }
            if (parent != null && Utilities.IsOBSystemSection(parent.Section)) {
                cps.IsUserReadOnly = true;
                cps.IsUserDeletable = false;
                return;
            }
            cps.IsUserDeletable = true;
        }

        private void ProcessHmiAttributes(CreationParameters cps)
        {
            // HMI accessibility and visibility default to true when the attributes are absent.
            cps.IsHMIRelevant = m_Reader.ParseBoolAttribute("HmiAccessible", true);
            cps.IsHMIVisible = m_Reader.ParseBoolAttribute("HmiVisible", true);
            cps.IsHMIReadOnly = m_Reader.ParseBoolAttribute("HmiReadOnly");
        }

        /// <summary>
        /// A Remanence attribute is accepted only for the Plus target. It is parsed
        /// case-insensitively into ParameterArea, and Enum.Parse throws for names it does not know.
        /// On any other target the attribute is reported as an error.
        /// </summary>
        private void ProcessRemanenceAttribute(CreationParameters cps)
        {
            String remStr = m_Reader.GetAttribute("Remanence");
            if(remStr != null)
            {
                if (IsTargetContext(TargetContext.Plus))
                {
                    cps.Remanence = (ParameterArea)Enum.Parse(typeof(ParameterArea), remStr, true);
                }
                else
                {
                    LogErrorAndThrow("Ignoring remanence for member: " + cps.Name);
                }
            }
        }

        /// <summary>
        /// An empty or missing SetPoint attribute leaves the member unchanged. Any present value,
        /// including "false", requires that the set point can be changed.
        /// </summary>
        private void ProcessSetpointAttribute(IMember member)
        {
            var setpointStr = m_Reader.GetAttribute("SetPoint");
            if (String.IsNullOrEmpty(setpointStr)) return;     
            
            if (!member.IsChangeable(MemberProperty.SetPoint))
            {
                LogErrorAndThrow("Member {0} cannot be flagged as setpoint", member.Name);
            }
            member.SetPoint = m_Reader.ParseBoolAttribute("SetPoint");
        }

        /// <summary>
        /// A present LID requires that the member needs one, that it parses as UInt32, and that it
        /// is above 8 except in the USS_BASE declaration. It must also be unique on the current
        /// nesting level. For example, LID="5" fails, and LID="9" used twice on one level fails,
        /// but on different levels it passes because each level has its own set. A missing LID on a
        /// member that needs one is an error.
        /// </summary>
        private void ProcessLocalIdAttribute(IMember member)
        {
            String lidStr = m_Reader.GetAttribute("LID");
            if (lidStr != null)
            {
                if (!MemberRequiresLID(member)) {
                    throw new ExportImportException("LID annotation only allowed on Plus-PLC FB blocks, member: " + member.Name);
                }

                UInt32 lid;
                if(!UInt32.TryParse(lidStr, out lid)) {
                    throw new ExportImportException("LID attribute: is no UInt32 (" + lidStr + ")");
                }

                if (lid <= 8 && Declaration.Name != "USS_BASE") {
                    throw new ExportImportException("Member " + member.Name + ": LID '" + lidStr + "'  must be greater than 8");
                }

                CheckForDuplicatedLID(member, lid);

                IMemberLibraryAdapter memberChanger = member.GetService<IMemberLibraryAdapter>();
                memberChanger.SetLocalId(lid);
                return;
            }
            if (MemberRequiresLID(member))
            {
                LogErrorAndThrow("no LID on member: " + member.Name);
            }
        }

        /// <summary>
        /// The set is the current level's set, which ReadMemberSubTree replaces for each nested
        /// level. Uniqueness is therefore checked among siblings only.
        /// </summary>
        private void CheckForDuplicatedLID(IMember member, uint lid)
        {
            if (m_LIDsOnOneLevel.Contains(lid)) {
                throw new ExportImportException(string.Format("LID already exists : {0}. 2nd use on member: {1}", lid, member.Name));
            }
            m_LIDsOnOneLevel.Add(lid);
        }
        
        /// <summary>
        /// Engines specifies that LIDs are a thing of V12 plus-PLC blocks: expect it on all top-level members (in, out, inout, in_out)
        /// </summary>
        /// <returns></returns>
        private bool MemberRequiresLID(IMember m)
        {
            if (IsTargetContext(TargetContext.Classic))
            {
                return false;
            }

            DOLInternal.Block.BlockTypeFamily btf = Declaration.BlockTypeFamily;
            if (btf != DOLInternal.Block.BlockTypeFamily.Normal && btf != DOLInternal.Block.BlockTypeFamily.Structural)
            {
                return false;
            }

            if (m.Section == Section.Temp || m.Section == Section.Constant)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the runtime ID from import XML and assigns it to the specified member. 
        /// Throws an exception if the member's type:
        /// - does not relate to a library STRUCT type or an array thereof.
        /// - does not provide a valid RId and One is required.
        /// </summary>
        /// <param name="member"></param>
        private void ProcessRuntimeID(IMember member)
        {
            ITypeData td = member.TypeData;
            String runtimeIDStr = m_Reader.GetAttribute("RuntimeID");
            // Classic blocks derive the RId themselves and reject a RuntimeID attribute. A plain
            // struct gets 0x209FE00 ORed with its struct index, plus 0x80 for arrays. For example,
            // an array with struct index 3 gives 0x209FE83.
            if (IsTargetContext(TargetContext.Classic))
            {
                if ((ushort)td.RId.High == 0x209)
                {
                    LogWarning("Entry in FixSDTStructRId can be removed for classic {0} {1}.", this.Declaration.BlockLogicObject.PlcLibraryInfo.VersionGuid, this.Name);
                }
                else if (td.IsPlainStruct())
                {
                    UInt32 rid = 0x209FE00 | (UInt32)td.RId.StructIndex;
                    if (td.IsArray)
                    {
                        rid |= 0x80;
                    }
                    IMemberLibraryAdapter memberChanger = member.GetService<IMemberLibraryAdapter>();
                    memberChanger.SetRId(new Welrator.Lang.Types.DOLExternal.RuntimeId.RId2(rid));
                }
                if (runtimeIDStr.IsNotEmpty())
                {
                    LogErrorAndThrow(member.Name + ": in classic blocks no RuntimeID is supported. Please removed the attribute");
                }

                CheckForDuplicatedRuntimeID(member);
                return;
            }
            // Without an attribute on non-Classic targets, a current RId whose high part is 0x209
            // is rejected when its low part's high byte is 0xFF or 0xFE. The duplicate check still
            // runs.
            if (runtimeIDStr.IsEmpty())
            {
                var currentRId = td.RId;
                if ((ushort)currentRId.High == 0x209)
                {
                    var instance = currentRId.Low.High;
                    if (instance == 0xFF || instance == 0xFE)
                    {
                        LogErrorAndThrow("Member '{1}' has RuntimeID={0} which belongs to Classic! Please ask IECPL team for a reserved number.", (Welrator.Lang.Types.DOLExternal.RuntimeId.RId2)currentRId, member.Name); 
                    }
                }
                CheckForDuplicatedRuntimeID(member);
                return;
            }

            Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 inFileRId = Welrator.Lang.Types.DOLExternal.RuntimeId.RId2.Parse(runtimeIDStr);
            // 0x009 << 12 is 0x9000. Masking with 0xF000 compares only the top nibble, so a high
            // part of 0x9012 counts as a struct array.
            const ushort StructArray = 0x009 << 12;
            var currentRIdHigh = (ushort)td.RId.High;
            // With simplified array RId allocation, an in-file RId whose high part is 0x209 is
            // rejected. No RId is replaced in that mode.
            if(Declaration.Features.SimplifiedArrayRIdAllocation)
            {
               if((ushort)inFileRId.High == 0x209) {
                    LogErrorAndThrow("attribute 'RuntimeID' at '" + member.Name + "' with a lib-RID is not required with BlockLanguageLevel>=3. Remove the attribute.");
               }
            }
            else if ((currentRIdHigh & 0xF000) == StructArray || currentRIdHigh == 0x208)
            {  // we replace the RId with the one from RuntimeID. This allows to have different RuntimeIDs depending on member.Parent
                IMemberLibraryAdapter memberChanger = member.GetService<IMemberLibraryAdapter>();
                if (!memberChanger.SetRId(inFileRId))
                {
                    LogErrorAndThrow("cannot set RID '{0}' at '{1}': either it is not an Array-RID or structIndex is already in use. Please check.", inFileRId, member.Name);
                }
            }
            else if (td.RId != inFileRId)
            {
                LogErrorAndThrow("attribute 'RuntimeID=\"{0}' is ignored at member {1}: wrong RID. Remove the redundant attribute.", runtimeIDStr, member.Name);
            }

            // Once an in-file library struct RId has been applied, the current RId must equal it,
            // except under simplified allocation.
            if (inFileRId.IsLibStruct && (td.RId != inFileRId) && !Declaration.Features.SimplifiedArrayRIdAllocation)
            {
                LogErrorAndThrow("INTERNAL ERROR: wrong RID {0} at {1}. Expected 'RuntimeID=\"{2}\"'", inFileRId, member.Name, td.RId);
            }

            CheckForMissingRIds(member);
            CheckForDuplicatedRuntimeID(member);
        }

        /// <summary>
        /// Runs only after an in-file RuntimeID was processed. It computes an RId the member would
        /// need. A static array with top nibble 9 asks for 0x209FF00 ORed with the element's struct
        /// index. A non-simple array whose own RId or element RId has top nibble 9 asks for
        /// 0x209FF80 ORed with the struct index, unless the element's high part is 0x200. Any valid
        /// requested RId is reported.
        /// </summary>
        private void CheckForMissingRIds(IMember member)
        {
            ITypeData td = member.TypeData;
            Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 requesting_new_rid = Welrator.Lang.Types.DOLExternal.RuntimeId.RId2.Undef;
            if (td.OperandType == Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.StaticArray)
            { 
                if (((ushort)td.GetCurrentRId().High & 0xF000) != 0x009 << 12)
                {
                    return;
                }
                Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 elementRid = new Welrator.Lang.Types.DOLExternal.RuntimeId.RId2(td.GetCurrentRId());
                requesting_new_rid = new Welrator.Lang.Types.DOLExternal.RuntimeId.RId2(0x209FF00 | elementRid.StructIndex);
            }
            if (!requesting_new_rid.IsValid && td.IsArray && td.Kind != Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Simple)
            {
                Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 elementRid = td.ElementType.GetCurrentRId();
                if ((ushort)elementRid.High == 0x200)
                {
                    return;
                }
                if (((ushort)td.GetCurrentRId().High & 0xF000) != 0x009 << 12)
                {
                    if (((ushort)elementRid.High & 0xF000) != 0x009 << 12)
                    {
                        return;
                    }
                }
                Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 structrid = new Welrator.Lang.Types.DOLExternal.RuntimeId.RId2(td.GetCurrentRId());
                requesting_new_rid = new Welrator.Lang.Types.DOLExternal.RuntimeId.RId2(0x209FF80 | structrid.StructIndex);
            }
            if (!requesting_new_rid.IsValid)
            {
                return;
            }

            // The requested RId is shown with each "FF" replaced by "qq".
            LogErrorAndThrow("Attribute 'RuntimeID=\"{0}\"' is required for member '{1}' in {3} ({2}). Please ask IECPL team for a reserved number.",
                requesting_new_rid.ToString().Replace("FF", "qq"),
                RemoveErrorFromName(member.Name),
                Declaration.BlockLogicObject.PlcLibraryInfo.VersionGuid, Name);
        }

        /// <summary>
        /// Skipped only for classic PLCs outside system library creation. Only plain struct RIds
        /// are tracked, and the set spans the whole import, so the same RId on two members anywhere
        /// in the block is reported.
        /// </summary>
        private void CheckForDuplicatedRuntimeID(IMember member)
        {
            if (!(Siemens.Welrator.Lang.BlockInterface.BlockInterfaceContext.IsCreateSysLibActive || !Declaration.IsClassicPLC))
            {
                return;
            }
            ITypeData td = member.TypeData;
            if (!td.IsPlainStruct())
            {
                return;
            }
            if (m_UsedRuntimeIDs.Contains((uint)td.RId))
            {
                LogErrorAndThrow("RId already exists : {0}. 2nd use on member: {1}", td.RId, member.Name);
            }
            m_UsedRuntimeIDs.Add((uint)td.RId);
        }

        /// <summary>
        /// An empty Member element has no children, and no containing flags are set on it.
        /// Otherwise the LID set and the flag accumulator are swapped for fresh ones, so that
        /// children are checked and aggregated on their own level. The accumulated flags are stored
        /// on the member and the parent level's state is restored. Plain structs get their
        /// children's offsets calculated right after the children are read.
        /// </summary>
        private void ReadMemberSubTree(IMember member)
        {
            if (m_Reader.IsEmptyElement) {
                // nothing to do
                return;
            }

            var previousLIDs = m_LIDsOnOneLevel;
            DOLInternal.Members.MemberFlags previous = m_ChildrenMemberFlags;
            m_LIDsOnOneLevel = new HashSet<uint>();
            m_ChildrenMemberFlags = DOLInternal.Members.MemberFlags.None;
            ReadMemberSubTree2(member);
            member.GetService<IMemberLibraryAdapter>().SetContainingFlags(m_ChildrenMemberFlags);
            m_ChildrenMemberFlags = previous;
            m_LIDsOnOneLevel = previousLIDs;
            if(member.TypeData.IsPlainStruct())
            {
                OffsetCalculatorFactory.Instance.Calculate(new LibraryStructuralOffsetCalculator(Utilities.GetLine(member).ChildrenPart));
            }
        }
        
        /// <summary>
        /// Reads child elements until the first Member end tag. Nested Member elements are consumed
        /// by the recursive ExtractFromMemberElement, so the end tag found here is this member's
        /// own. Start values are applied last, after the subtree, including child members, has been
        /// read.
        /// </summary>
        private void ReadMemberSubTree2(IMember member)
        {
            bool hasRelevantOffsetInfo = false;
            IDictionary<String, String> valuesList = null;

            while (m_Reader.Read())
            {
                if (m_Reader.IsStartElement())
                {
                    switch (m_Reader.Name)
                    {
                        case "Dimensions":
                            ProcessDimensions(member);
                            break;
                        case "SlotNumber":
                            // SlotNumber replaces the flag with true. Offset and BitOffset receive
                            // the current flag and can only add to it.
                            hasRelevantOffsetInfo = ProcessMemberSlotNumber(member);
                            break;
                        case "Offset":
                        case "BitOffset":
                            hasRelevantOffsetInfo = ProcessMemberOffset(member, hasRelevantOffsetInfo);
                            break;
                        case "Member":
                            ExtractFromMemberElement(member);
                            break;
                        case "Values":
                            valuesList = ProcessMemberValuesList(member);
                            break;
                        case "Value":
                            ProcessMemberValue(member);
                            break;
                        case "PayLoadString":
                        case "PayLoadInteger":
                        case "PayLoadBool":
                            ExtractPayload(member);
                            break;
                        case "Comment":
                            ExtractComment(member.MemberID, m_Reader);
                            break;
                        default:
                            break;
                    }
                }
                else if (m_Reader.NodeType == XmlNodeType.EndElement && m_Reader.Name == "Member")
                {
                    break;
                }
            }

            // A NOTYPE member, such as a void return value, must carry no offset information. It
            // returns before the context flags are set and before values are applied.
            if (member.TypeData.OperandType == Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.NOTYPE)
            {
                if(hasRelevantOffsetInfo) {
                    LogErrorAndThrow("Offsets for RetVal of type Void are useless.");
                }
                return;
            }

            // Constant members count as having offset information even without offsets. The
            // context records whether members with and without offset information were both seen.
            if (hasRelevantOffsetInfo || member.Section == Section.Constant)
            {
                this.ContextInfo.SeenMemberWithOffsetInfo = true;
            }
            else
            {
                this.ContextInfo.SeenMemberWithoutOffsetInfo = true;
            }
            ApplyValues(valuesList, member);
        }

        /// <summary>
        /// Computes the flags a member contributes to its parent. UserReadOnly adds
        /// HasMemberThatIsUserReadOnly. Struct and Parts members first copy their
        /// InsidePartWithFlag bits, from the line or from the child root's data, and then fall
        /// through to the Simple accessibility mapping. Other kinds add no accessibility flag. For
        /// example, a public Struct member that is UserReadOnly yields the read-only flag, its
        /// inside bits and HasHmiPublicMember.
        /// </summary>
        private static DOLInternal.Members.MemberFlags GetContainingFlags(IMember member)
        {
            Core.Storage.IXmlPartLine line = Utilities.GetLine(member);
            DOLInternal.Members.MemberFlags flags = line.Has(DOLInternal.Members.MemberFlags.UserReadOnly)
                                                   ? DOLInternal.Members.MemberFlags.HasMemberThatIsUserReadOnly : DOLInternal.Members.MemberFlags.None;

            switch (line.TypeData.Kind)
            {
                case Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Struct:
                    flags |= line.MemberFlags & DOLInternal.Members.MemberFlags.InsidePartWithFlag;
                    goto case Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Simple;
                case Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Parts:
                    var root = (Core.Storage.XmlPartRoot) line.ChildrenPart;
                    flags |= root.Data.MemberFlags & DOLInternal.Members.MemberFlags.InsidePartWithFlag;
                    goto case Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Simple;

                case Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Simple:
                    switch (line.Accessibility)
                    {
                        case Accessibility.Internal: return flags | DOLInternal.Members.MemberFlags.HasHmiInternalMember;
                        case Accessibility.Public: return flags | DOLInternal.Members.MemberFlags.HasHmiPublicMember;
                        case Accessibility.Protected: return flags | DOLInternal.Members.MemberFlags.HasHmiProtectedMember;
                        default: return flags;
                    }
                default:
                    return flags;
            }
        }
        
        /// <summary>
        /// Applies an Offset or BitOffset element according to the target context. Datatype targets
        /// need TCom and Volatile. On Plus, multi-instances need all four offsets and return true
        /// at once, so the padded and optimized size checks are skipped. Other Plus members use
        /// TCom plus Retain or Volatile according to their remanence. Classic uses TCom for both
        /// offsets and rejects the other attributes.
        /// </summary>
        private bool ProcessMemberOffset(IMember member, bool hasOffsetInfo)
        {
            IMemberLibraryAdapter memberChanger = member.GetService<IMemberLibraryAdapter>();
            String packingStr = m_Reader.GetAttribute("Packing");
            // The packing comparison ignores case, so "unpacked" also sets the UnPacked flag.
            if ("Unpacked".Equals(packingStr, StringComparison.OrdinalIgnoreCase))
            {
                memberChanger.SetFlag(DOLInternal.Members.MemberFlags.UnPacked, true);
            }

            switch(GetTargetContext())
            {
            case TargetContext.Datatype:
            {
                UInt32 tComBitOffset = ParseOffset(member, "TCom");
                UInt32 volatileBitOffset = ParseOffset(member, "Volatile");
                memberChanger.SetDatatypeMemberOffsets(volatileBitOffset, tComBitOffset);
                break;
            }
            case TargetContext.Plus:
                if (member.TypeData.IsMultiInstance)
                {
                    String tComStr = m_Reader.GetAttribute("TCom");
                    String retainStr = m_Reader.GetAttribute("Retain");
                    String classicStr = m_Reader.GetAttribute("Classic");
                    String volatileStr = m_Reader.GetAttribute("Volatile");
                    if (tComStr.IsNullOrEmpty() || volatileStr.IsNullOrEmpty() || retainStr.IsNullOrEmpty() || classicStr.IsNullOrEmpty())
                    {
                        String msg = "BitOffset element for multiinstances must have tcom, volatile, retain, and classic offsets: " + member.Name;
                        throw new ExportImportException(msg);
                    }
                    UInt32 tComBitOffset = ParseOffsetString(tComStr);
                    UInt32 retainBitOffset = ParseOffsetString(retainStr);
                    UInt32 classicBitOffset = ParseOffsetString(classicStr);
                    UInt32 volatileBitOffset = ParseOffsetString(volatileStr);

                    memberChanger.SetMultiinstanceRelativeBitOffsets(classicBitOffset, volatileBitOffset, retainBitOffset, tComBitOffset);
                    return true;
                }
                else
                {
                    UInt32 tComBitOffset = ParseOffset(member, "TCom");
                    UInt32 locationBitOffset = ParseOffset(member, Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea.Retain == member.Remanence ? "Retain" : "Volatile");
                    memberChanger.SetRelativeBitOffset(locationBitOffset, tComBitOffset);
                }
                break;
            case TargetContext.Classic:
            {
                UInt32 classicBitOffset = ParseOffset(member, "TCom");
                memberChanger.SetRelativeBitOffset(classicBitOffset, classicBitOffset);
                if(m_Reader["Volatile"] != null || m_Reader["Retain"] != null || m_Reader["Classic"] != null) {
                    throw new ExportImportException("Volatile/Retain/Classic offset on Multi-FBmember in Classic block: " + member.Name);
                }
                break;
            }}

            // CheckStructPaddedSize returns true, so every path that reaches this line reports
            // offset information.
            hasOffsetInfo |= this.CheckStructPaddedSize(member);

            // Now check, if this member needs its OptimizedOffset. 
            if (member.ParameterAccess != ParameterAccess.Local)
            {
                // The optimized padded size is checked only for non-local members, and only in
                // blocks with symbolic access only or in structural blocks.
                if(this.Declaration.SymbolicAccessOnly || this.Declaration.BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.Structural)
                {
                    hasOffsetInfo |= this.CheckStructOptimizedSize(member);
                }
            }

            return hasOffsetInfo;
        }

        /// <summary>
        /// In Temp, slot numbers are accepted only for timer types and the LDT and LTOD classes.
        /// TCom defaults to -1 when absent. Default, Volatile and Retain together set all three
        /// slots. Default alone sets one slot, and a partial set without Retain or Volatile also
        /// takes the Default-only path. Values that fail to parse set nothing. The method returns
        /// true even then.
        /// </summary>
        private bool ProcessMemberSlotNumber(IMember member)
        {
            Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass tc = member.TypeData.OperandType;
            if(member.Section == Section.Temp && tc != Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Timer && tc != Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.IEC_Timer 
                && tc != Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.IEC_LTimer && tc != Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.IEC_LDT && tc != Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.IEC_LTOD)
            {
                LogErrorAndThrow("SlotNumber does not make sense on temp member {0}, use BitOffset(TCom) instead", member.Name);
            }

            IMemberLibraryAdapter memberChanger = member.GetService<IMemberLibraryAdapter>();
            int tComBitOffset = m_Reader.ParseIntAttribute("TCom", -1);
            String standardSlotStr = m_Reader["Default"];
            String volSlotStr = m_Reader["Volatile"];
            String retainSlotStr = m_Reader["Retain"];

            if(volSlotStr.IsNotEmpty() && retainSlotStr.IsNotEmpty() && standardSlotStr.IsNotEmpty())
            {
                uint standardSlotNumber;
                uint volSlotNumber;
                uint retainSlotNumber;
                if (UInt32.TryParse(standardSlotStr, out standardSlotNumber) && UInt32.TryParse(volSlotStr, out volSlotNumber) &&
                    UInt32.TryParse(retainSlotStr, out retainSlotNumber))
                {
                    memberChanger.SetSlotNumbers(standardSlotNumber, volSlotNumber, retainSlotNumber, tComBitOffset);
                }
            }
            else if(standardSlotStr.IsNotEmpty())
            {
                uint slotNumber;
                if(UInt32.TryParse(standardSlotStr, out slotNumber)) {
                    memberChanger.SetSlotNumber(slotNumber, tComBitOffset);
                }
            }
            else 
            {
                LogErrorAndThrow(member.Name + ": no slot number(s) processed.");
            }

            return true;
        }
        private void ProcessMemberValue(IMember member)
        {
            // ReadString returns the element's text content. An empty value sets nothing, and any
            // warning from setting the value is logged rather than thrown.
            String valueStr = m_Reader.ReadString();
            if (valueStr.IsNotEmpty())
            {
                String warning = Declaration.ValueAccess.SetLibraryValue(member, valueStr);
                if (warning.IsNotEmpty())
                {
                    LogWarning("{0}", warning);
                }
            }
        }
        /// <summary>
        /// Per-member Values lists are accepted only on depth-1 members that are not sections.
        /// Otherwise null is returned after the error report.
        /// </summary>
        IDictionary<String, String> ProcessMemberValuesList(IMember member)
        {
            IDictionary<String, String> valuesList = null;
            if (member.MemberID.Depth == 1 && !member.IsSection) {
                valuesList = ExtractArrayStartValuesLib(member.Name);
            }
            else {
                LogErrorAndThrow("Invalid <Values> node in member {0}: <Values> node is only allowed in first level members",
                        member.Name);
                m_Reader.Skip();
            }

            return valuesList;
        }

        /// <summary>
        /// Checks if a member has a structure padded size entry and applies it to struct members.
        /// </summary>
        /// <returns>
        /// Always true.
        /// </returns>
        private bool CheckStructPaddedSize(IMember member)
        {
            if (member == null) throw new ArgumentNullException("member");

            // Is the function called for a struct member or is it for example used for simple ARRAY OF INT ?
            // Only for a struct member an entry for padded_size is required.
            string structPaddedSize = m_Reader.GetAttribute("StructPaddedSize");
            if (member.TypeData.IsPlainStruct())
            {
                if (structPaddedSize.IsNotNullOrEmpty())
                {
                    UInt32 paddedBitSize;
                    if (UInt32.TryParse(structPaddedSize, out paddedBitSize))
                    {
                        IMemberLibraryAdapter memberChanger = member.GetService<IMemberLibraryAdapter>();
                        memberChanger.SetStructPaddedBitsize(paddedBitSize, paddedBitSize);
                    }
                    else
                    {
                        // No padded size entry for this member
                        this.ContextInfo.SeenStructMemberWithoutPaddedSize = true;
                    }
                }
                else if (IsTargetContext(TargetContext.Classic) == false)
                {
                    // No padded size entry for this member
                    this.ContextInfo.SeenStructMemberWithoutPaddedSize = true;
                }
            }
            else if (structPaddedSize.IsNotNullOrEmpty())
            {
                LogErrorAndThrow("Member {0} is no struct/array thereof, but has StructPaddedSize element. Please remove.", member.Name);
            }
            return true;
        }

        private bool CheckStructOptimizedSize(IMember member)
        {
            if (member == null) throw new ArgumentNullException("member");

            // Is the function called for a struct member or is it for example used for simple ARRAY OF INT ?
            // Only for a struct member an entry for padded_size is required.
            string structPaddedSize = m_Reader.GetAttribute("OptimizedPaddedSize");
            if (member.TypeData.IsPlainStruct())
            {
                if (structPaddedSize.IsNotNullOrEmpty())
                {
                    if (UInt32.TryParse(structPaddedSize, out UInt32 paddedBitSize))
                    {
                        IMemberLibraryAdapter memberChanger = member.GetService<IMemberLibraryAdapter>();
                        memberChanger.SetStructOptimizedPaddedBitsize(paddedBitSize);
                    }
                    else {
                        if (this.ContextInfo.LibVersion == "V13.0.1.0") {
                            LogErrorAndThrow("{0} of Member {1} could not be parsed.", "OptimizedPaddedSize", member.Name);
                        }
                    }
                }
                else if (IsTargetContext(TargetContext.Classic) == false && this.ContextInfo.LibVersion == "V13.0.1.0")
                {
                    LogErrorAndThrow("{0} for Member {1} missing.", "OptimizedPaddedSize", member.Name);
                }
            }
            else if (structPaddedSize.IsNotNullOrEmpty())
            {
                LogErrorAndThrow("Member {0} is no struct/array thereof, but has {1} element. Please remove.",
                    member.Name, "OptimizedPaddedSize");
            }
            return true;
        }

        /// <summary>
        /// The named attribute is required on the current offset element, and a missing or empty
        /// one is reported with the member's name.
        /// </summary>
        private UInt32 ParseOffset(IMember member, String attributeName)
        {
            String bitOffsetStr = m_Reader[attributeName];
            if (bitOffsetStr.IsNullOrEmpty()) {
                throw new ExportImportException("BitOffset element must have offset " + attributeName + ": " + member.Name);
            }
            return ParseOffsetString(bitOffsetStr);
        }

        /// <summary>
        /// Accepts either plain bits or "byte.bit". For example, "29" gives 29 and "3.5" gives 3 *
        /// 8 + 5 = 29. More than one dot is rejected. UInt32.Parse throws FormatException or
        /// OverflowException on bad digits.
        /// </summary>
        static UInt32 ParseOffsetString(String offset)
        {
            if (offset.IsNullOrEmpty()) {
                throw new ArgumentNullException("offset");
            }

            String[] offsetsPart = offset.Split(new char[] { '.' });
            UInt32 bitOffset;
            switch (offsetsPart.Length)
            {
                case 1:
                    bitOffset = UInt32.Parse(offset);
                    break;
                case 2:
                    bitOffset = UInt32.Parse(offsetsPart[0]) * 8 + UInt32.Parse(offsetsPart[1]);
                    break;
                default:
                    throw new ExportImportException("Offset may only contain one '.'");
            }
            return bitOffset;
        }

        /// <summary>
        /// Processes all given dimension elements. The method checks the dimensions for validity.
        /// The dimensions are concatenated and stored in the typeName member of the given member or with reference
        /// to another block if the member has the same type. This is also done
        /// in the case that the dimension element is empty. The statement: <br />
        ///     {@code <Dimensions></Dimensions><br />} <br />implies: <br />
        ///     {@code member.typeName = member.typeName - ([d()])*} <br />
        /// </summary>
        /// <remarks>throws Exception if the dimension element is not a start element</remarks>
        /// <param name="member">member for which the dimension elements should be processed. Must not be {@code null}</param>
        private void ProcessDimensions(IMember member)
        {
            if (m_Reader.IsEmptyElement) {
                throw new ExportImportException("An empty dimension is not allowed in the schema!");
            }
            if (!m_Reader.IsStartElement()) {
                throw new ExportImportException("The xml-reader is not positioned at a start element!");
            }

            IMemberLibraryAdapter memberChanger = member.GetService<IMemberLibraryAdapter>();
            String startElementName = m_Reader.Name;

            List<Dimension> dimensions = new List<Dimension>();
            bool ignoreDimensions = false;
            int limitsUpper = -1;

            while (m_Reader.Read())
            {
                int parsed;
                if (m_Reader.IsStartElement() && "Bounds" == m_Reader.Name)
                {
                    // Set by any Bounds element, even one whose bounds do not parse. It decides
                    // whether the "Array[...] of " prefix is written.
                    ignoreDimensions = true;
                    int? lower = null;
                    if(Int32.TryParse(m_Reader.GetAttribute("Lower"), out parsed)) {
                        lower = parsed;
                    }
                    int? upper = null;
                    if(Int32.TryParse(m_Reader.GetAttribute("Upper"), out parsed)) {
                        upper = parsed;
                    }
                    int? elemLength = null;
                    if(Int32.TryParse(m_Reader.GetAttribute("ElemLength"), out parsed)) {
                        elemLength = parsed;
                    }
                    if (lower.HasValue && upper.HasValue)
                    {
                        if (upper.Value < lower.Value) {
                            throw new ExportImportException("The dimensions are invalid of '" + member.Name + "': lower=" + lower + "  upper=" + upper + "");
                        }
                        dimensions.Add(new Dimension(lower.Value, upper.Value, elemLength));
                    }
                }
                else if (m_Reader.IsStartElement() && "Limits" == m_Reader.Name)
                {
                    if(Int32.TryParse(m_Reader.GetAttribute("Upper"), out parsed)) {
                        limitsUpper = parsed;
                    }
                }
                if (XmlNodeType.EndElement == m_Reader.NodeType && startElementName == m_Reader.Name) {
                    break;
                }
            }

            // At least one valid bound or a Limits upper is required.
            if (dimensions.Count == 0 && limitsUpper < 0)
            {
                throw new ExportImportException("The dimensions element did not contain any valid bounds entries at all!");
            }

            // Checking limitsUpper first means dimensions[0] is read only when the previous check
            // guarantees at least one dimension. The first dimension's ElemLength becomes the
            // padded element size.
            if (limitsUpper < 0 && dimensions[0].ElementLength != null)
            {
                memberChanger.SetPaddedElementBitsize((uint) dimensions[0].ElementLength.Value);
            }
            StringBuilder dimensionsString = new StringBuilder();
            if (ignoreDimensions)
            {
                String startDelim = "Array[";
                foreach (Dimension dimension in dimensions)
                {
                    dimensionsString.Append(startDelim);
                    dimensionsString.Append(dimension.ArrayBoundsString);
                    startDelim = ",";
                }
                dimensionsString.Append("] of ");
                // Without simplified allocation, on non-classic PLCs, an array whose current RId
                // is none of the accepted kinds is reported with the placeholder request RId
                // 0x209FF81.
                if( ! Declaration.Features.SimplifiedArrayRIdAllocation)
                {
                    if(!Declaration.IsClassicPLC) {
                        Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 curr = member.TypeData.GetCurrentRId();
                        // IDs from !External! libraries are OK
                        if (curr.Kind != Welrator.Lang.Types.DOLExternal.RuntimeId.RIdKind.ETI && (ushort)curr.High != 0x200 && 
                            !curr.IsLibStruct && !curr.IsArrayOfLibUdt && (ushort)curr.High != 0x204) 
                        {
                            var requesting_new_rid = new Welrator.Lang.Types.DOLExternal.RuntimeId.RId2(0x209FF81);
                            LogErrorAndThrow("Attribute 'RuntimeID=\"{0}\"' is required for member '{1}' in {3} ({2}). Please ask IECPL team for a reserved number.",
                                requesting_new_rid.ToString().Replace("FF", "qq"),
                                member.Name,
                                Declaration.BlockLogicObject.PlcLibraryInfo.VersionGuid, Name);
                        }
                    }
                }
            }
            
            // An element type that comes from a library block is written as a reference string
            // built from the block's version guid and the type name, not as the bare name.
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.LibBlockRef libBlockRef = member.TypeData.LibBlockRef;

            if (libBlockRef != null)
            {
                var declaration = LibBlockRef.BuildStringRepresentation(libBlockRef.VersionGuid.ToString(), member.TypeName, null);
                dimensionsString.Append(declaration);
            }
            else
            {
                dimensionsString.Append(member.TypeName);
            }

            if (limitsUpper >= 0)
            {
                dimensionsString.AppendFormat("[{0}]", limitsUpper);
            }
            member.TypeName = dimensionsString.ToString();
        }

        /// <summary>
        /// Collects Path/Value pairs from a non-empty Values element. Both attributes are required.
        /// Paths starting with a digit are skipped. The dictionary is created only for the first
        /// named path, so null means no named values.
        /// </summary>
        private IDictionary<String, String> ExtractArrayStartValuesLib(String parentName)
        {
            IDictionary<String, string> valuesList = null;
            if (m_Reader.IsStartElement("Values") && (m_Reader.IsEmptyElement == false))
            {
                while (m_Reader.Read())
                {
                    if (m_Reader.NodeType == XmlNodeType.EndElement)
                    {
                        if (m_Reader.Name == "Values") {
                            break;
                        }
                    }
                    else if (m_Reader.IsStartElement("Value"))
                    {
                        String path = m_Reader.GetAttribute("Path");
                        String value = m_Reader.GetAttribute("Value");
                        if (path.IsNullOrEmpty() || value.IsNullOrEmpty())
                        {
                            LogErrorAndThrow("Invalid <Value> node in member {0}.", parentName);
                        }
                        else if (path[0] < '0' || path[0] > '9') { //only "named" paths are appended
                            if (valuesList == null) {
                                valuesList = new PEDictionary<String, String>();
                            }
                            valuesList.Add(path, value);
                        }
                    }
                }
            }
            return valuesList;
        }

        /// <summary>
        /// Stores one payload entry on the member. S7_Visible="true" and "false" values of the
        /// boolean flags are ignored. S7_NoComplexAccess is allowed only on arrays or structured
        /// types. DefaultValue and GenericName are stored as given. Unknown names are reported. The
        /// remaining accepted values are stored lowercased, so S7_ReadOnly="True" becomes "true".
        /// </summary>
        public void ExtractPayload(IMember member)
        {
            String name = m_Reader["Name"];
            String value = m_Reader["Value"];
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value))
            {
                LogErrorAndThrow("Invalid payload entry on {0}", member.Name);
                return;
            }
            IMemberLibraryAdapter memberChanger = member.GetService<IMemberLibraryAdapter>();
            switch (name)
            {
                case "S7_Visible":
                    if(value.IsTrue()) return;  // user information must be ignored within exported blocks
                    break;
                case "S7_ReadOnly":
                case "SymbInfoReq":
                case "Mandatory":
                case "SymbInfoPathReq":
                    if (value.Equals("false", StringComparison.OrdinalIgnoreCase)) {
                        return; // ignore those flags for non-LibElements 
                    }
                    break;
                case "S7_NoComplexAccess":
                    var td = member.TypeData;
                    if(!td.IsArray && !Utilities.IsStructured(td)) {
                        throw new ExportImportException("S7_NoComplexAccess not allowed on member: " + member.Name);
                    }
                    if (value.Equals("false", StringComparison.OrdinalIgnoreCase)) {
                        return; // ignore flag by default
                    }
                    break;
                case "DefaultValue":
                    // In data blocks and array data blocks, the only DefaultValue accepted is
                    // "nil", compared without regard to case.
                    if (Declaration.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DATA_BLOCK ||
                        Declaration.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.ARRAY_DATA_BLOCK) {
                        if (!value.Equals("nil", StringComparison.OrdinalIgnoreCase)) {
                            LogErrorAndThrow(String.Format("DefaultValueCheck: Decl '{0}' - Member '{1}[{2}]' contains DefaultValue '{3}'\n", this.Declaration.Name, member.Name, member.Section, value));
                        }
                    }
                    memberChanger.SetPayload(name, value);
                    return;
                case "GenericName":
                    memberChanger.SetPayload(name, value);
                    return;
                default:
                    LogErrorAndThrow("Payload '{1}={2}' on '{0}'is not supported.", member.Name, name, value);
                    return;
            }
            memberChanger.SetPayload(name, value.ToLowerInvariant());
        }

        /// <summary>
        /// Set once in the constructor. It selects the OB-specific section creation, user flags and
        /// the early return in WalkDeclaration.
        /// </summary>
        private bool m_IsOB;
        /// <summary>
        /// The single cursor shared by all extraction methods. Each method relies on where the
        /// previous one left it.
        /// </summary>
        private System.Xml.XmlReader m_Reader;
        /// <summary>
        /// LIDs already used on the current nesting level. ExtractFromInterfaceType and
        /// ReadMemberSubTree replace it for each level.
        /// </summary>
        private HashSet<uint> m_LIDsOnOneLevel;
        /// <summary>
        /// Plain struct RIds seen anywhere in this import, used by the duplicate check.
        /// </summary>
        private readonly HashSet<UInt32> m_UsedRuntimeIDs;
        /// <summary>
        /// Containing flags accumulated from the members of the current level. It is saved and
        /// restored around each nested subtree.
        /// </summary>
        private DOLInternal.Members.MemberFlags m_ChildrenMemberFlags;
        /// <summary>
        /// True when the import's version is at least s_V13Sp1. It is passed to the helper as
        /// UseFixedMRefHandling.
        /// </summary>
        private readonly bool m_UseFixedMRefHandling;
        /// <summary>
        /// Fallback version for a missing or unparseable import version.
        /// </summary>
        private static readonly Version s_PreV13 = new Version(12,0,0,0);
        private static readonly Version s_V13Sp1 = new Version(13,0,1,0);
        /// <summary>
        /// DataType value that makes GetTypeName take the type name from DataTypeName.
        /// </summary>
        const string s_NVTDataType = "NVT";
        private ILibraryImporterDataUpdater m_LibraryImporterDataUpdater;
    }
}
