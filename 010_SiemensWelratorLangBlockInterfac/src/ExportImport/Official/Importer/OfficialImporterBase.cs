/*
 * Reads an XML description of a block interface and applies it to the member view held by the base
 * importer, either creating members or matching members that already exist. Import rejects a
 * read-only declaration, turns on bulk mode and hands over to ImportStructure, which checks the
 * document and then walks the sections. Constant sections are visited first. Inside a section,
 * ImportMember finds or creates a member, checks its name and type, runs ImportAttributes and then
 * recurses through ProcessChildren. Most failures are raised as RecoverableOpennessXmlException
 * carrying the static ExceptionBaseMessage, which the constructor sets. The import mode, the HMI
 * accessibility setting, the loaded extenders and the global remanence chosen by the first member
 * that uses it are instance state shared by every member of one run.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.FeedbackService;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.ObjectFrame.CoreObjectGroup;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.Main;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Public.AlarmServices;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockInterface._MemberAccess;
using Siemens.Welrator.PlcLanguages.BlockInterface.Tools;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Language.LogicManager;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.XPath;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Importer {
    /// <summary>
    /// Abstract importer. The virtual hooks (ImportStructure, ImportSection, ImportChildren,
    /// ImportMember, CheckNode, GetMember, ProcessRemanence, ProcessAttributeList, ProcessChildren,
    /// ProcessStartValues, ProcessOffsets and others) let derived importers change single steps.
    /// The order in which these steps are called is fixed by the non-virtual methods here.
    /// </summary>
    internal abstract class OfficialImporterBase : BlockInterfaceImporter {
        #region enum

        /// <summary>
        /// Names of attribute-list entries that carry layout data: offsets, padded sizes and slot
        /// numbers. The Process* annotation methods below read them through GetSystemAttributeVT,
        /// so every such entry has to be marked system-defined.
        /// </summary>
        static class OffsetAttributes {
            public const string Offset = "Offset";
            public const string Volatile = "OffsetOptimizedVolatile";
            public const string Retain = "OffsetOptimizedRetain";
            public const string Classic = "OffsetOptimized";
            public const string StructPaddedSize = "StructPaddedSize";
            public const string SlotRetain = "SlotRetain";
            public const string SlotVolatile = "SlotVolatile";
            public const string SlotDefault = "SlotDefault";
            /// <summary>
            /// Offset is left out because ProcessAttributeList checks it on its own. In Default
            /// import mode an informative Offset entry is tolerated, while any entry named in this
            /// array causes the member to be rejected whether it is informative or not.
            /// </summary>
            public static readonly string[] AllMemberExceptOffset = new[] { Volatile, Retain, Classic, StructPaddedSize, SlotRetain, SlotVolatile, SlotDefault };
        }
        #endregion

        #region constants

        /// <summary>
        /// Attribute names that VerifyMemberAttribute accepts without asking the member's user
        /// attribute service. The lookup uses TryGetValue and throws the value away, so this class
        /// reads only the keys and never the default strings.
        /// </summary>
        internal static readonly PEDictionary<string, string> s_AllowedAttributes = new PEDictionary<string, string>() {
            {"SetPoint", "false"}, {"UserVisible", "true"}, {"UserDeletable", "true"}, { "UserReadOnly", "false" },
            {"HmiVisible", "true"}, {"HmiAccessible", "true"}, {"HmiReadonly", "false"},
            { "ExternalVisible", "true" }, { "ExternalAccessible", "true" }, { "ExternalWritable", "true" },
            { "Offset", "false" }, { "PaddedSize", "false" }, { "At", "false" },
            { "AssignedProDiagFB", null}
        };
        #endregion

        #region fields

        /// <summary>
        /// Loaded once in the constructor. Each extender names one child element (its
        /// AttributeName), and ProcessExtendedAttribute passes that element's text to the extender
        /// for every member whose attributes are imported.
        /// </summary>
        private readonly IOfficialImportExtender[] m_OfficialImportExtenders;

        /// <summary>
        /// Default unless ParseImportMode switches it to Offset. In Default mode
        /// ProcessAttributeList rejects layout annotations on members.
        /// </summary>
        internal ImportOption ImportMode { get; private set; }
        /// <summary>
        /// Starts as Undefined. The first call to SwitchGlobalRemanence fixes it and sets the DB
        /// retain flag. Every later call must ask for the same area or the import fails, so all
        /// members that use global remanence end up with one value.
        /// </summary>
        internal ParameterArea GlobalRemanence { get; private set; }
        /// <summary>
        /// Stays null outside classic migration, and also when the declaration lacks extended HMI
        /// attributes. Otherwise it holds the user setting, or true if the settings service throws.
        /// ProcessHmiAttributes uses it as the fallback when a member's XML gives no accessibility
        /// entry.
        /// </summary>
        internal bool? SetHMIAccessibleSetting { get; private set; }
        /// <summary>
        /// The value is stored in OfficialImportUtil and not in this instance. A constructor that
        /// assigns it therefore changes the message id used by any other code that reads
        /// OfficialImportUtil.ExceptionBaseMessage.
        /// </summary>
        internal static string ExceptionBaseMessage { get => OfficialImportUtil.ExceptionBaseMessage; private set => OfficialImportUtil.ExceptionBaseMessage = value; }
        #endregion

        #region properties

        /// <summary>
        /// Option flags that relax checks. ImportWithDLCBlockUpgradeSupport turns several hard
        /// errors into silent acceptance or raw flag writes. AllowDivergentDatatype tolerates
        /// members that are missing or have a different type.
        /// </summary>
        internal BlockInterfaceImportOptions ImportOptions { get; }
        #endregion

        #region custom-constructors

        protected OfficialImporterBase(IMemberStructuralView view, System.Xml.XmlReader reader, BlockInterfaceImportOptions importOptions)
            : base(view, reader) {
            // The global remanence and the HMI setting get their neutral values before anything
            // else runs, so later steps can tell "not chosen yet" apart from a real value.
            GlobalRemanence = ParameterArea.Undefined;
            SetHMIAccessibleSetting = null;

            // In classic migration the HMI accessibility fallback is loaded, and errors use a
            // different resource id as their base message.
            if (BlockInterfaceContext.IsClassicMigrationActive) {
                InitHmiAccessibleSetting();
                ExceptionBaseMessage = "MsgOpennessImportForClassicFailed";
            } else {
                ExceptionBaseMessage = "MsgOpennessImportFailed";
            }

            // The import mode is read from the attribute list below the top-level Sections
            // element. If that list is absent, Default mode stays in effect.
            ImportMode = ImportOption.Default;
            XPathNavigator attributeList = this.Navigator.SelectSingleNode("SPL:Sections/SPL:AttributeList", OpennessXmlHandling.Instance);
            if (attributeList != null) {
                this.ParseImportMode(attributeList);
            }
            this.ImportOptions = importOptions;
            // The extension manager caches the loaded extenders, and the array is kept for
            // ProcessExtendedAttribute.
            this.m_OfficialImportExtenders = Declaration.GetExtensionManager().LoadAndCacheDlcs<IOfficialImportExtender>("IOfficialImportExtender");
        }
        #endregion

        #region methods

        public void Import() {
            // Keeps all in/out structures visible for the whole import. Members inside them can
            // then be found by name or path lookup.
            using (BlockInterfaceContext.ShowAllInOutStructures()) {
                IStorageManager storageManager = Declaration.StorageManager;
                // Checked before bulk mode starts, so a read-only declaration fails before any
                // member is touched.
                if (Declaration.IsReadOnly) {
                    throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                        Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(View), GetOpennessString("MsgBlockReadOnly"));
                }

                // Bulk mode covers only the structure import. The using block ends it even when a
                // recoverable exception leaves ImportStructure.
                using (View.UseBulkMode()) {
                    ImportStructure();
                }

                // Keeps the storage manager taken before the import reachable by the garbage
                // collector until the whole import has finished.
                GC.KeepAlive(storageManager);
            }
        }

        protected virtual void ImportStructure() {
            // The document-wide structure check runs before any section is imported, so a
            // misplaced attribute list fails with nothing changed.
            CheckStructure();
            ImportSections();
        }

        protected virtual void ImportBase(XPathNavigator node, IMember member) {
            // A Base section is ignored when there is no member, when the member is hidden from
            // the user or not HMI accessible, or when the node is marked informative.
            if (member == null || !member.IsUserVisible || !member.IsHmiAccessible || this.SkipMember(node, member)) {
                return;
            }

            var sectionNode = node.SelectSingleNode("SPL:Sections", OpennessXmlHandling.Instance);
            // The data type comes from the Datatype attribute of the Sections child. CheckString
            // rejects an empty value or one longer than 4096 characters.
            var cps = new CreationParameters(sectionNode.ParseStringAttribute("Datatype"));
            CheckString(member, cps.Type, "Datatype");

            var version = sectionNode.ParseStringAttribute("Version");

            // When the Base section holds nested Member elements but the member's type is invalid,
            // IsDatatypeValid either throws or, under upgrade support, returns false and the
            // section is skipped.
            if (!IsDatatypeValid(sectionNode, member))
                return;

            // Base members are never created here, only compared. When the type differs and
            // AllowDivergentDatatype is set, the result is false and attributes are skipped, but
            // the children below are still visited.
            var createdMember = ValidateExistingMember(member, cps, version);
            if (createdMember) {
                ImportAttributes(sectionNode, member, false);
            }
            ProcessChildren(false, node, member);
        }

        protected void ImportSections() {
            // ReorderSections is an iterator, so its duplicate-name check runs when this foreach
            // first moves, not when the method is called.
            var sectionList = ReorderSections(Navigator.Select("/SPL:Sections/SPL:Section", OpennessXmlHandling.Instance));
            foreach (XPathNavigator sectionNode in sectionList) {
                var xmlSectionName = sectionNode.ParseStringAttribute("Name");
                IMemberContainer section;
                // A section named "None" stands for the view itself. The base ImportSection throws
                // for the view, so such a section fails unless an override handles it.
                if (xmlSectionName != "None") {
                    // An unknown section name is reported by CheckSectionNameValid when the lookup
                    // gives null.
                    section = this.View.Children[xmlSectionName];
                } else
                    section = this.View;

                // A top-level Base section is imported only for instance DBs. In other blocks it
                // is skipped without any message.
                if (sectionNode.Name == "Section" && xmlSectionName == "Base") {
                    if (this.IsInstanceDB) {
                        this.ImportBase(sectionNode, section as IMember);
                    }
                } else {
                    CheckSectionNameValid(this.View, section, xmlSectionName);

                    var sectionChildlist = sectionNode.SelectChildren(XPathNodeType.Element);
                    // Members are created in ordinary blocks. In instance DBs they already exist
                    // and are found by name and compared instead.
                    ImportSection(section, sectionChildlist, !this.IsInstanceDB);
                }
            }
        }

        protected virtual void ImportSection(IMemberContainer section, XPathNodeIterator memberList, bool createMember) {
            // The base implementation accepts only real sections below the view. Members must not
            // be added directly to the view.
            if (section.Equals(this.View)) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(this.View), GetOpennessString("MsgSectionIsNotValidInThisBlock", section.Name));
            }
            this.ImportChildren(section, memberList, createMember);
        }

        protected virtual void ImportChildren(IMemberContainer parent, XPathNodeIterator memberList, bool createMember = true) {
            // A nested Base section is passed to ImportBase with the parent used as the base
            // member. Every other element goes to ImportMember, whose CheckNode rejects elements
            // that are not Member.
            foreach (XPathNavigator memberNode in memberList) {
                if (memberNode.Name == "Section" && memberNode.ParseStringAttribute("Name") == "Base") {
                    this.ImportBase(memberNode, parent as IMember);
                } else {
                    this.ImportMember(memberNode, parent, createMember);
                }
            }
        }

        /// <returns>could be null, if not created</returns>
        protected virtual IMember ImportMember(XPathNavigator node, IMemberContainer parent, bool createMember, IMember member = null) {

            // Runs first, so a wrong element name fails before any lookup or creation.
            CheckNode(node, parent);

            // When the caller passes an already known member, that member is the context for the
            // informative check. Otherwise the parent is.
            if (this.SkipMember(node, member ?? parent)) {
                return null;
            }

            // Reads Name and Datatype and rejects an empty value, or one longer than 4096
            // characters, for either of them.
            var cps = GetCreationParameters(member ?? parent, node);
            var version = node.ParseStringAttribute("Version");
            // With the base GetMember, null comes back only from FindMember under
            // AllowDivergentDatatype. That member is then skipped and the caller receives null.
            if (member == null) {
                member = this.GetMember(node, parent, cps, createMember, version);
                if (member == null) {
                    return null;
                }
            }

            // The XML name, after trimming, must equal the member's visible name exactly. For a
            // created member this confirms AddChild kept the requested name.
            CheckName(parent, member, cps);

            // Worked out before attributes are imported. A false result still lets attributes be
            // imported but stops the recursion into children.
            bool iValid = IsDatatypeValid(node, member);

            // Newly created members take the XML type as given. Only existing members go through
            // the type and version comparison.
            bool createdMember = true;
            if (!createMember) {
                createdMember = ValidateExistingMember(member, cps, version);
            }

            // When an existing member's type differs and that is tolerated, the result is false
            // and both attributes and children are skipped.
            if (createdMember) {
                ImportAttributes(node, member, createMember);
                if (iValid) {
                    ProcessChildren(createMember, node, member);
                }
            }

            return member;
        }

        public bool SkipMember(XPathNavigator node, IMemberContainer parent) {
            // An IsInformative result of null, meaning the flag is absent, counts as not
            // informative.
            return (node.IsInformative(parent) ?? false);
        }

        public void ImportAttributes(XPathNavigator node, IMember member, bool createMember) {

            // Accessibility is compared first because it can only be confirmed and never changed.
            // Then remanence and the attribute list run, which includes At, SetPoint and the HMI
            // flags, followed by comments, extender elements, start values and subelements.
            // CheckArray runs last, so array type errors are reported after every other value has
            // been applied.
            OfficialImporterBase.ValidateAccessibility(node, member);
            ProcessRemanence(node, member, createMember);
            ProcessAttributeList(node, member);
            ProcessComments(node, member);
            ProcessExtendedAttribute(node, member);
            ProcessStartValues(node, member);
            ProcessSubelements(node, member);
            CheckArray(member);
        }

        private void ProcessSubelements(XPathNavigator node, IMember member) {
            var subelements = node.Select("SPL:Subelement", OpennessXmlHandling.Instance);
            // Subelements carry start values, comments and extended attributes for single elements
            // reached by their Path attribute.
            if (subelements.IsNullOrEmpty())
                return;

            // Any subelement on a member with an invalid type is an error, even when every
            // subelement would be informative.
            if (!member.TypeData.IsValid) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgSubElementsForInvalidDataType",member.Name));
            }

            foreach (XPathNavigator subelement in subelements) {
                var startvalue = subelement.SelectSingleNode("SPL:StartValue", OpennessXmlHandling.Instance);

                // Returns null only when the path is not found and AllowDivergentDatatype is set.
                // That subelement is then skipped completely.
                var dataMember = LookupMemberInDataView(member, subelement);

                if (dataMember == null)
                    continue;

                if (startvalue != null) {
                    // An informative start value is skipped, but the subelement's comment and
                    // extender elements are still applied.
                    if (!(startvalue.IsInformative(member) ?? false)) {
                        ProcessSingleStartValue(startvalue, dataMember);
                    }
                }

                ProcessComments(subelement, dataMember);
                ProcessExtendedAttribute(subelement, dataMember);
            }
        }

        protected virtual void ProcessAttributeList(XPathNavigator node, IMember member) {
            var attributeList = node.GetAttributeList();
            // Every entry is checked against the allowed names before any value is applied, so an
            // unknown attribute fails before anything is written.
            ValidateAttributeList(member, attributeList);
            if (member != null && attributeList != null) {
                ProcessAt(attributeList, member);
                ProcessUserAttributes(attributeList, member);
                ProcessSetpoint(attributeList, member);
                ProcessHmiAttributes(attributeList, member);
                ProcessOffsetAndPaddedsize(attributeList, member);
                ProcessUserDefinedAttributes(attributeList, member);
                // In Default mode any layout annotation other than Offset rejects the member.
                // Offset itself is rejected only when it is not informative. A single informative
                // Offset entry therefore passes, while SlotDefault alone fails.
                if (this.ImportMode == ImportOption.Default) {
                    XPathNavigator attributeList2 = node.GetAttributeList();
                    bool hasInvalidAttribute = false;
                    if (attributeList2 != null) {
                        hasInvalidAttribute = attributeList2.HasAnyAttributeListEntries(OffsetAttributes.AllMemberExceptOffset);
                        var invalidOffset = attributeList2.SelectSingleNode("SPL:IntegerAttribute[@Name=\"Offset\"]", OpennessXmlHandling.Instance);
                        hasInvalidAttribute |= invalidOffset != null && !(invalidOffset.IsInformative(member) ?? false);
                    }

                    if (hasInvalidAttribute) {
                        // ThrowODKException uses the fixed "MsgUnknownOpennessError" id instead of
                        // ExceptionBaseMessage.
                        OfficialImporterBase.ThrowODKException(GetOpennessString("MsgOffsetAnnotationNotAllowedInImportMode", member.Name), member);
                    }
                }
            }

            // A missing SetPoint entry means the default of false.
            // ResetSetPointBecauseDefaultValueIsFalse clears a SetPoint that is set on matching
            // external-type members.
            if (member != null) {
                if (attributeList == null || attributeList.GetAttributeListEntry(member, "SetPoint") == null) {
                    ResetSetPointBecauseDefaultValueIsFalse(member);
                }
            }
        }

        private void ProcessExtendedAttribute(XPathNavigator node, IMember member) {
            foreach (IOfficialImportExtender officialImportExtender in this.m_OfficialImportExtenders) {
                // The extender's element is looked up as a direct child of the member node, under
                // the SPL prefix followed by the extender's AttributeName.
                XPathNavigator xPathNavigator = node.SelectSingleNode("SPL:" + officialImportExtender.AttributeName, OpennessXmlHandling.Instance);
                // An extender whose element is missing is skipped, and the extenders after it
                // are still processed for this node.
                if (xPathNavigator == null) {
                    continue;
                }
                try {
                    // Under upgrade support, an AssignedProDiagFB value that names no FB in the
                    // target (or with no target info at all) leaves the loop with break. Extenders
                    // after it are then not processed for this member.
                    if (officialImportExtender.AttributeName == "AssignedProDiagFB" && this.ImportOptions.HasFlag(BlockInterfaceImportOptions.ImportWithDLCBlockUpgradeSupport) && member.MemberView.Block.GetTargetInfo()?.Lookup.FindBlockByName(null, xPathNavigator.Value, BlockClass.FB) == null) {
                        break;
                    }
                    // An extender that returns false from SetInfo makes the import fail with
                    // MsgAttributeNotSupported for its element name.
                    if (!officialImportExtender.SetInfo(member, xPathNavigator.Value)) {
                        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage, Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeNotSupported", officialImportExtender.AttributeName));
                    }
                } catch (UserException ex) {
                    IFeedbackService commonService = Declaration.CoreObject.GetCommonService<IFeedbackService>();
                    string message = commonService.CreateMessageCell(ex).Text.ToString(Thread.CurrentThread.CurrentUICulture);
                    throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage, Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), message);
                }
            }
        }

        private static void ResetSetPointBecauseDefaultValueIsFalse(IMember member) {
            // Writes only when SetPoint is currently true and the value is changeable, so members
            // that cannot be changed are left alone instead of causing an error.
            if (member.TypeData.IsExternalTypeExceptOfDtl() && member.SetPoint && member.IsChangeable(MemberProperty.Value)) {
                member.SetPoint = false;
            }
        }

        protected static void ProcessAt(XPathNavigator node, IMember member) {
            bool? systemDefined, overridable;
            // Reads the At entry along with two flags. The entry is optional, and a missing one
            // leaves the overlay state unchanged.
            var at = node.ParseAttributeListEntry<string>(member, "At", out systemDefined, out overridable);

            if (at == null)
                return;

            // The flag read into overridable must be true. If it is false or absent, the import
            // fails with MsgSystemDefinedFlagCannotBeSet.
            if (!(overridable ?? false)) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgSystemDefinedFlagCannotBeSet", "At"));
            }

            // When the flag read into systemDefined is true, the At value is accepted without
            // being applied.
            if (systemDefined ?? false)
                return;

            if (!string.IsNullOrEmpty(at)) {
                // CheckAt throws when the member cannot overlay another member, before the overlay
                // flag is touched.
                OfficialImporterBase.CheckAt(member);

                // The flag is set first and OverlayOfMember is read afterwards. The At value is
                // only compared with that member's name. It is not used to pick the target, and a
                // mismatch is an error.
                member.IsOverlayMember = true;
                if (member.OverlayOfMember != null && !member.OverlayOfMember.Name.Equals(at)) {
                    throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                        Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgInvalidOverlayMember", at));
                }
            }
        }

        protected void ProcessHmiAttributes(XPathNavigator node, IMember member) {
            // The Hmi* entry names take precedence. The External* names are tried only when the
            // Hmi* entry gives no value, either because it is missing or because it is
            // informative.
            var accessibility = "HmiAccessible";
            bool? accessible = this.GetSystemAttributeVT<bool>(node, member, accessibility, true);
            if (!accessible.HasValue) {
                accessibility = "ExternalAccessible";
                accessible = this.GetSystemAttributeVT<bool>(node, member, accessibility, true);
            }
            if (accessible.HasValue) {
                // A changeable member takes the value. An unchangeable one accepts it only if it
                // equals the current value. A different value is written raw under upgrade support
                // and is an error otherwise.
                if (member.IsChangeable(MemberProperty.HmiAccessible)) {
                    member.IsHmiAccessible = accessible.Value;
                } else if (!accessible.Value.Equals(member.IsHmiAccessible)) {
                    if (ImportOptions.HasFlag(BlockInterfaceImportOptions.ImportWithDLCBlockUpgradeSupport)) {
                        SetRawHmiFlag((IMemberPrivate)member, MemberFlags.HmiAccessible, MemberProperty.HmiAccessible, accessible.Value);
                    } else {
                        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                            Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeNotSettable", accessibility));
                    }
                }
            } else if (this.SetHMIAccessibleSetting.HasValue && member.IsChangeable(MemberProperty.HmiAccessible)) {
                member.IsHmiAccessible = this.SetHMIAccessibleSetting.Value;
            }

            // Resolved after accessibility has been applied. Visibility can be changed only on a
            // member that is HMI accessible at this point, so an XML that sets HmiAccessible to
            // false also makes HmiVisible unchangeable.
            var isHMIAccessibleAndChangeableProperty = (member.IsHmiAccessible && member.IsChangeable(MemberProperty.HmiVisible));
            var visibility = "HmiVisible";
            bool? visible = this.GetSystemAttributeVT<bool>(node, member, visibility, true);
            if (!visible.HasValue) {
                visibility = "ExternalVisible";
                visible = this.GetSystemAttributeVT<bool>(node, member, visibility, true);
            }
            if (visible.HasValue) {
                if (isHMIAccessibleAndChangeableProperty) {
                    member.IsHmiVisible = visible.Value;
                } else if (!visible.Value.Equals(member.IsHmiVisible)) {
                    if (ImportOptions.HasFlag(BlockInterfaceImportOptions.ImportWithDLCBlockUpgradeSupport)) {
                        SetRawHmiFlag((IMemberPrivate)member, MemberFlags.IsHmiVisible, MemberProperty.HmiVisible, visible.Value);
                    } else {
                        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                            Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeNotSettable", visibility));
                    }
                }
            }


            Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember parent = member.Parent as IMember;
            // Read-only can be changed only for an HMI-accessible member whose parent member, if
            // there is one, is not HMI read-only itself.
            bool isHMIAccessibleReadonlyChangeableProp = (member.IsHmiAccessible && member.IsChangeable(MemberProperty.HmiReadonly) && (parent == null || !parent.IsHmiReadonly));
            var writable = "HmiReadonly";
            bool? readOnly = this.GetSystemAttributeVT<bool>(node, member, writable, true);
            if (!readOnly.HasValue) {
                writable = "ExternalWritable";
                bool? writeVal = this.GetSystemAttributeVT<bool>(node, member, writable, true);
                if (writeVal.HasValue) {
                    // ExternalWritable is the inverse of read-only. For example,
                    // ExternalWritable=true gives readOnly=false.
                    readOnly = !writeVal.Value;
                }
            }
            if (readOnly.HasValue) {
                if (isHMIAccessibleReadonlyChangeableProp) {
                    member.IsHmiReadonly = readOnly.Value;
                } else {
                    if (!readOnly.Value.Equals(member.IsHmiReadonly)) {
                        if (ImportOptions.HasFlag(BlockInterfaceImportOptions.ImportWithDLCBlockUpgradeSupport)) {
                            SetRawHmiFlag((IMemberPrivate)member, MemberFlags.IsReadOnly, MemberProperty.HmiReadonly, readOnly.Value);
                        } else {
                            throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                                Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeNotSettable", writable));
                        }
                    }
                }
            }
        }
        private void SetRawHmiFlag(IMemberPrivate member, MemberFlags memberFlag, MemberProperty memberProperty, bool value) {
            // Writes the flag straight to the member's line, bypassing the changeability check.
            // The transaction groups the change under the given property.
            var line = member.GetLine();
            using (Declaration.Transaction(memberProperty, line.Section, line)) {
                var hasFlagChanged = line.SetFlag(memberFlag, value);
                // Changeable properties are evaluated again after the write, because flags such as
                // HmiAccessible decide whether other HMI properties can be changed.
                member.EvalChangeableProperties();
                if (hasFlagChanged) {
                    // The change event is raised only if SetFlag reports a real change. The old
                    // value is passed as the inverse of the new one.
                    member.RaiseChangedEvent(memberProperty, value, !value);
                }
            }
        }

        protected static void ProcessUserDefinedAttributes(XPathNavigator attributeList, IMember member) {
            // Nothing to do without entries or without a service that supports user-defined
            // attributes.
            if (attributeList == null || !attributeList.HasChildren)
                return;
            IUserAttributeService memberAttrService = member.GetService<IUserAttributeService>();
            IList<UDA> supportedAttributes = (memberAttrService != null) ? memberAttrService.SupportedAttributes : null;
            if (supportedAttributes == null || supportedAttributes.Count <= 0)
                return;

            foreach (XPathNavigator xPathNavigator in attributeList.SelectChildren(XPathNodeType.Element)) {
                string attributeName = xPathNavigator.GetAttribute("Name", "");
                string attribute = xPathNavigator.GetAttribute("SystemDefined", "");
                bool systemDefined;
                // A missing or unparsable SystemDefined attribute leaves systemDefined false, and
                // the entry is skipped. Only system-defined entries that the service supports are
                // applied here.
                bool.TryParse(attribute, out systemDefined);

                if(!systemDefined || !memberAttrService.IsAttributeSupported(attributeName))
                    continue;

                // The first supported attribute with an exactly matching name takes the value, and
                // the search stops there.
                foreach (UDA uda in supportedAttributes) {
                    if (attributeName.Equals(uda.Name)) {
                        OfficialImporterBase.CheckAndSetAttributeValue(member, xPathNavigator, memberAttrService, uda, attributeName);
                        break;
                    }
                }
            }
        }

        protected void ProcessSetpoint(XPathNavigator node, IMember member) {
            // The two branches exclude each other. Members whose type does not pass
            // IsExternalTypeExceptOfDtl process SetPoint normally. Members whose type does pass
            // process it only while SetPoint is currently true.
            if (!member.TypeData.IsExternalTypeExceptOfDtl()) {
                ProcessSystemAttribute<bool>(node, member, x => x.SetPoint, "SetPoint",
                    member.IsChangeable(MemberProperty.Value), true);
            }
            if (member.TypeData.IsExternalTypeExceptOfDtl() && member.SetPoint) {
                ProcessSystemAttribute<bool>(node, member, x => x.SetPoint, "SetPoint",
                    member.IsChangeable(MemberProperty.Value), true);
            }
        }

        protected virtual void ProcessUserAttributes(XPathNavigator node, IMember member) {
            // Outside classic migration both flags are false. A non-informative UserDeletable,
            // UserReadOnly or UserVisible entry then fails with MsgInformativeFlagValueInvalid, so
            // these entries must be informative. During migration their values are written.
            var isExternalTypeOrOptimizedDb = BlockInterfaceContext.IsClassicMigrationActive;
            bool skipIfTypesDoNotMatch = isExternalTypeOrOptimizedDb;
            ProcessSystemAttribute<bool>(node, member, x => x.IsUserDeletable, "UserDeletable",
                isExternalTypeOrOptimizedDb, skipIfTypesDoNotMatch);

            ProcessSystemAttribute<bool>(node, member, x => x.IsUserReadOnly, "UserReadOnly",
                isExternalTypeOrOptimizedDb, skipIfTypesDoNotMatch);

            ProcessSystemAttribute<bool>(node, member, x => x.IsUserVisible, "UserVisible",
                isExternalTypeOrOptimizedDb, skipIfTypesDoNotMatch);
        }

        public virtual void ProcessChildren(bool createMember, XPathNavigator node, IMember member) {
            // Members of an external type get their children from that type's block logic and are
            // matched, not created. Members of other types create or match their children
            // according to createMember.
            if (member.TypeData.IsExternalType) {
                var blockLogic = member.TypeData.GetExternalBlockLogic();
                if (blockLogic == null) {
                    // An external type without block logic is an error if the node has children,
                    // unless upgrade support is set. Otherwise the children are left alone.
                    if (node.HasChildren && !this.ImportOptions.HasFlag(BlockInterfaceImportOptions.ImportWithDLCBlockUpgradeSupport)) {
                        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                            Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgInvalidDataType", member.Name));
                    } else {
                        return;
                    }
                }

                BlockClass blocktype = blockLogic.Blocktype;
                // For a data type, only the Member elements of the first nested section are
                // matched against the member's existing children.
                if (blocktype.IsDatatype()) {
                    var structList = node.SelectSingleNode("SPL:Sections/SPL:Section", OpennessXmlHandling.Instance);
                    if (structList != null) {
                        var memberList = structList.Select("SPL:Member", OpennessXmlHandling.Instance);
                        ImportChildren(member, memberList, false);
                    }
                } else {
                    // For other external blocks, each XML section is matched by name among the
                    // member's children. A Base section goes to ImportBase, and a section name
                    // with no match is skipped.
                    var sectionList = node.Select("SPL:Sections/SPL:Section", OpennessXmlHandling.Instance);
                    foreach (XPathNavigator sectionNode in sectionList) {
                        var xmlSectionName = sectionNode.ParseStringAttribute("Name");
                        IMemberContainer section;
                        if (member.Children != null) {
                            section = member.Children[xmlSectionName];

                            if (sectionNode.Name == "Section" && xmlSectionName == "Base") {
                                ImportBase(sectionNode, section as IMember);
                            } else {
                                var structMemberList = sectionNode.Select("SPL:Member", OpennessXmlHandling.Instance);
                                if (section != null) {
                                    ImportChildren(section, structMemberList, false);
                                }
                            }
                        }
                    }
                }
            } else {
                var childNodeList = node.Select("SPL:Member", OpennessXmlHandling.Instance);
                // createMember is passed down unchanged, so children of a created member are
                // created as well.
                ImportChildren(member, childNodeList, createMember);
            }
        }

        protected virtual void ProcessStartValues(XPathNavigator node, IMember member) {
            var startValueNodeIterator = GetStartValueNodeIterator(node);
            ImportStartValues(startValueNodeIterator, member);
        }

        public XPathNodeIterator GetStartValueNodeIterator(XPathNavigator parentNode) {
            return parentNode.Select("SPL:StartValue", OpennessXmlHandling.Instance);
        }

        public void ImportStartValues(XPathNodeIterator startValueList, IMember member) {
            foreach (XPathNavigator node in startValueList) {
                // Informative start values are reported to the interceptors and then skipped.
                var isInformative = CheckIsInformativeAttribute(node, member, "StartValue");
                if (isInformative) {
                    continue;
                }

                // A bulk value is a hex string for the whole array. A plain value is applied to
                // one element chosen by the Path attribute.
                var bulk = node.ParseBoolAttribute("IsBulkValue");

                // A non-informative start value on a member with an invalid type is always an
                // error, whatever form it has.
                if (!member.TypeData.IsValid) {
                    throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                        Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgValuesNotSetDueToInvalidType", member.Name));
                }

                if (bulk) {
                    ProcessBulkValues(member, node);
                } else {
                    // The member itself must be free of errors before a plain value is applied.
                    // ProcessSingleStartValue then checks the data view member as well.
                    var errors = member.GetErrors(MemberProperty.All);
                    if (errors != null && errors.HasErrors) {
                        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                            Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgValueIsNotChangable"));
                    }

                    var dataMember = LookupMemberInDataView(member, node);

                    // A path that is not found is skipped only under AllowDivergentDatatype.
                    // Otherwise LookupMember has already thrown.
                    if (dataMember == null)
                        continue;

                    ProcessSingleStartValue(node, dataMember);
                }
            }

        }

        public virtual bool CheckIsInformativeAttribute(XPathNavigator node, IMember member, string attributeName) {
            // A missing informative flag counts as false. Interceptors see the result before it is
            // returned, and one of them may turn a non-informative value into an error.
            var isInformative = node.IsInformative(member) ?? false;
            VerifyInformativeAttributeAtExtension(member, attributeName, isInformative);
            return isInformative;
        }

        private void ProcessSingleStartValue(XPathNavigator startValueNode, IMember dataMember) {
            var errors = dataMember.GetErrors(MemberProperty.All);
            if (errors != null && errors.HasErrors) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(dataMember), GetOpennessString("MsgValueIsNotChangable"));
            } else {
                // An empty element text falls back to the ConstantName attribute, so a start value
                // may name a constant instead of a literal.
                var startValue = GetStartValue(startValueNode);
                SetStartValue(dataMember, startValue);
            }
        }

        /// <summary>
        /// Sets the start value at the member in the data view.
        /// If the start value import should not be carried out
        /// for the current member, StartValue is not set.
        /// </summary>
        /// <param name="dataViewMember">The member from the data view.</param>
        /// <param name="value">The actual start value.</param>
        protected virtual void SetStartValue(IMember dataViewMember, string value) {
            // When the verification returns false the value is dropped silently. That happens for
            // user-read-only members outside CreateSysLib.
            var doImport = VerifyStartValueImportAtMember(dataViewMember);
            if (doImport) {
                dataViewMember.DisplayValue = value;
            }
        }

        /// <summary>
        /// Verifies if the startvalues can be set at the member </summary>
        ///
        /// <remarks>
        /// If the member is userReadonly, the startvalues should only be imported, if the block logic
        /// is being created (Session.CreateSysLib active). Else a feedback message should be returned.
        /// However, ODK (IxsaLor) is not supposed to give a feedback if items at this place
        /// are set to userReadonly. Therefore the startvalues are just not imported.
        /// </remarks>
        /// <returns>A boolean if the member is not userReadonly or the blocklogic is created. Else false.</returns>
        public bool VerifyStartValueImportAtMember(IMember dataViewMember) {
            // An unchangeable value is an error. A user-read-only but changeable value is skipped
            // without feedback unless a system library is being created.
            if (!dataViewMember.IsChangeable(MemberProperty.Value)) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(dataViewMember), GetOpennessString("MsgValueIsNotChangable"));
            } else if (dataViewMember.IsUserReadOnly && !BlockInterfaceContext.IsCreateSysLibActive) {
                return false;
            }

            return true;
        }

        private IMember LookupMemberInDataView(IMember member, XPathNavigator node) {
            // The Path attribute holds comma-separated array indices. ConstructLookupName combines
            // them with the member's ancestry into an access path for the data view.
            var indicesString = node.ParseStringAttribute("Path");
            var lookupName = OfficialImporterBase.ConstructLookupName(member, indicesString);
            IMember dataMember = this.LookupMember(member, lookupName);


            // A found member that is flagged as partial array access is rejected as an invalid
            // Path.
            if (dataMember != null && dataMember.IsPartialArrayAccess()) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeValueInvalid", "Path"));
            }

            return dataMember;
        }

        private static void ProcessBulkValues(IMember member, XPathNavigator startValueNode) {
            // Each pair of hex digits becomes one byte. For example, "0A1F" has length 4 and gives
            // the 2 bytes 0x0A and 0x1F. For an odd length such as "0A1", the array holds 1 byte
            // and the last character is not read.
            var startValue = startValueNode.Value;
            var arr = new byte[startValue.Length / 2];

            for (int i = 0; i < startValue.Length - 1; i += 2) {
                // byte.Parse throws FormatException for a pair that is not hex. This happens
                // before the changeability check below.
                arr[i / 2] = byte.Parse(startValue.Substring(i, 2), NumberStyles.HexNumber);
            }

            if (!member.IsChangeable(MemberProperty.ArrayBulkValue)) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgValueIsNotChangable"));
            }
            member.SetValue(arr);
        }

        protected void ProcessComments(XPathNavigator node, IMember member) {
            // Only the first Comment element is read.
            var commentNode = node.SelectSingleNode("SPL:Comment", OpennessXmlHandling.Instance);
            if (commentNode != null) {
                var isInformative = CheckIsInformativeAttribute(commentNode, member, "Comment");
                if (isInformative) {
                    return;
                }

                if (!member.IsChangeable(MemberProperty.Comment)) {
                    throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                        Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeNotSettable", "Comment"));
                }

                // A new text attribute is built from scratch and later passed to SetComment, so
                // languages that are absent from the XML are not carried over from the old
                // comment.
                var comment = CoreTextAttribute.CreateInstance(Utilities.GetDeclaration(member).CommentManager.GetOrCreateCommentCategory());
                foreach (XPathNavigator commentNodeNode in commentNode.Select("SPL:MultiLanguageText", OpennessXmlHandling.Instance)) {
                    var languageName = commentNodeNode.ParseStringAttribute("Lang");
                    // Invalid characters are removed, newlines and tabs are kept, and outer
                    // whitespace is trimmed.
                    var commentText = commentNodeNode.Value.RemoveInvalidCharacters(keepNewlineAndTabs: true).Trim();

                    if (languageName.IsEmpty()) {
                        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                            Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeValueInvalid", "Lang"));
                    }

                    CultureInfo ci;
                    try {
                        // The name is turned into a culture through its LCID, which gives the
                        // cached instance that can be compared with the used cultures. An unknown
                        // name raises CultureNotFoundException, which becomes an invalid Lang
                        // error.
                        ci = CultureInfo.GetCultureInfo(new CultureInfo(languageName).LCID);
                    } catch (CultureNotFoundException) {
                        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                            Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeValueInvalid", "Lang"));
                    }

                    EnsureCultureExists(ci);

                    // Texts in cultures outside GetUsedCultures are dropped without an error.
                    if (CultureManager.GetUsedCultures().Contains(ci)) {
                        comment[ci] = commentText;
                    }
                }
                ((Member)member).SetComment(comment);
            }
        }

        protected virtual void ProcessRemanence(XPathNavigator node, IMember member, bool createdMember) {
            var remanenceValue = node.ParseStringAttribute("Remanence");
            // This base step only checks that a non-empty Remanence value is one of the three
            // known names. ImportRemanence is the method that also applies it.
            if (!string.IsNullOrEmpty(remanenceValue)) {
                this.VerifyParameterArea(remanenceValue, member);
            }
        }

        public void ImportRemanence(string remanenceNode, IMember member, bool createdMember) {
            // Throws for an unknown value before anything is compared.
            var pa = this.VerifyParameterArea(remanenceNode, member);

            // An unchanged value is accepted in every case, even on members whose remanence cannot
            // be changed.
            if (member.Remanence != pa) {
                if (createdMember) {
                    // With global remanence all members share one area, and SwitchGlobalRemanence
                    // rejects a second, different one.
                    if (Utilities.UseGlobalRemanence(member)) {
                        this.SwitchGlobalRemanence(member, pa);
                    } else {
                        if (!member.IsChangeable(MemberProperty.Remanence)) {
                            throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                                Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeNotSettable", "Remanence"));
                        }
                        member.Remanence = pa;
                    }
                } else {
                    // A member that already existed cannot get its own remanence changed. Only the
                    // global area may be switched.
                    if (Utilities.UseGlobalRemanence(member)) {
                        this.SwitchGlobalRemanence(member, pa);
                    } else {
                        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                                Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeNotSettable", "Remanence"));
                    }
                }
            }
        }

        protected virtual ParameterArea VerifyParameterArea(string remanenceValue, IMember member) {
            ParameterArea pa;
            // The match is exact and case-sensitive. "retain", an empty string or any other text
            // falls to the default and fails with MsgInvalidAttribute.
            switch (remanenceValue) {
                case "SetInIDB":
                    pa = ParameterArea.SetInIDB;
                    break;
                case "Retain":
                    pa = ParameterArea.Retain;
                    break;
                case "NonRetain":
                    pa = ParameterArea.NonRetain;
                    break;
                default:
                    throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                        Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgInvalidAttribute", "Remanence"));
            }
            return pa;
        }

        protected void SetDefaultRemanence(IMember member) {
            // Applies NonRetain as the global area for members whose MemberID depth is below 2.
            // Because SwitchGlobalRemanence keeps the first value, a different area requested
            // later fails.
            if (member.MemberID.Depth < 2 && Utilities.UseGlobalRemanence(member)) {
                this.SwitchGlobalRemanence(member, ParameterArea.NonRetain);
            }
        }

        /// <summary>
        /// Empty hook. Derived importers put their offset handling here.
        /// </summary>
        protected virtual void ProcessOffsets(XPathNavigator node, IMember member) { }

        private static void ThrowODKException(string msg, IMember member) {
            // Uses the fixed "MsgUnknownOpennessError" base id, unlike the other errors in this
            // class.
            throw new RecoverableOpennessXmlException("MsgUnknownOpennessError",
                Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), msg);
        }

        internal void ProcessSlotNumberAnnotation(XPathNavigator node, IMember member) {
            // For parameters other than Input, InOut and In_, a SlotDefault entry is an error.
            // Without one, nothing happens.
            if (member.ParameterAccess != ParameterAccess.Input && member.ParameterAccess != ParameterAccess.InOut && member.ParameterAccess != ParameterAccess.In_) {
                if (node.HasAnyAttributeListEntries("SlotDefault")) {
                    throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                        Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgSlotNumberNotSupported", member.Name));
                }
                return;
            }

            // A missing or informative SlotDefault leaves the slot unchanged. A given value is
            // passed to the library adapter as an unsigned number.
            var slot = GetSystemAttributeVT<int>(node, member, OffsetAttributes.SlotDefault, true);
            if (!slot.HasValue)
                return;
            var pdbManagementService = member.GetService<IMemberLibraryAdapter>();
            pdbManagementService.SetSlotNumber((uint)slot.Value);
        }

        internal void ProcessOffsetsTComVolatile(XPathNavigator node, IMember member) {
            // Runs for Temp parameters and for nested members. A first-level member outside Temp
            // returns at once.
            if (member.ParameterAccess != ParameterAccess.Temp && member.FirstLevelMember == member) {
                return;
            }

            int? offsetOptimized = this.GetSystemAttributeVT<int>(node, member, OffsetAttributes.Offset, true);
            int? offsetVolatile = this.GetSystemAttributeVT<int>(node, member, OffsetAttributes.Volatile, true);
            // Offset and OffsetOptimizedVolatile go together. Neither present means nothing to do,
            // exactly one present is an error, and both present are stored.
            if (!offsetOptimized.HasValue && !offsetVolatile.HasValue) {
                return;
            }
            if (offsetOptimized == null || offsetVolatile == null) {
                OfficialImporterBase.ThrowODKException(GetOpennessString("MsgInvalidOffsetsOfMember", member.Name), member);
            }

            var pdbManagementService = member.GetService<IMemberLibraryAdapter>();
            pdbManagementService.SetDatatypeMemberOffsets((uint)offsetVolatile.Value, (uint)offsetOptimized.Value);
        }

        internal void ProcessOffsetsMultiinstance(XPathNavigator node, IMember member) {
            // Applies only to multi-instance members.
            if (!member.TypeData.IsMultiInstance)
                return;

            int? offset = this.GetSystemAttributeVT<int>(node, member, OffsetAttributes.Offset, true);
            int? offsetVolatile = this.GetSystemAttributeVT<int>(node, member, OffsetAttributes.Volatile, true);
            int? offsetRetain = this.GetSystemAttributeVT<int>(node, member, OffsetAttributes.Retain, true);
            int? offsetClassic = this.GetSystemAttributeVT<int>(node, member, OffsetAttributes.Classic, true);
            // All four offsets or none. Any partial set fails with MsgInvalidOffsetsOfMember
            // before a value is stored.
            if (!offset.HasValue && !offsetVolatile.HasValue && !offsetRetain.HasValue && !offsetClassic.HasValue) {
                return;
            }
            if (offset == null || offsetVolatile == null || offsetRetain == null || offsetClassic == null) {
                OfficialImporterBase.ThrowODKException(GetOpennessString("MsgInvalidOffsetsOfMember", member.Name), member);
            }

            var pdbManagementService = member.GetService<IMemberLibraryAdapter>();
            pdbManagementService.SetMultiinstanceRelativeBitOffsets((uint)offsetClassic.Value, (uint)offsetVolatile.Value, (uint)offsetRetain.Value, (uint)offset.Value);
        }

        internal void ProcessStructAnnotations(XPathNavigator node, IMember member) {
            int? structPaddedSize = this.GetSystemAttributeVT<int>(node, member, OffsetAttributes.StructPaddedSize, true);
            var pdbManagementService = member.GetService<IMemberLibraryAdapter>();
            // Struct types must carry StructPaddedSize, and the same value is stored as both the
            // padded size and the padded element size. For other types the entry is not allowed.
            if (member.TypeData.IsAnyStruct()) {
                if (!structPaddedSize.HasValue) {
                    OfficialImporterBase.ThrowODKException(GetOpennessString("MsgInvalidOffsetsOfMember", member.Name), member);
                }
                pdbManagementService.SetPaddedBitsize((uint)structPaddedSize.Value);
                pdbManagementService.SetPaddedElementBitsize((uint)structPaddedSize.Value);
            } else {
                if (structPaddedSize.HasValue) {
                    throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                        Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgStructPaddedSizeNotAllowed"));
                }
            }
        }

        internal void ProcessFBTAnnotations(XPathNavigator node, IMember member) {
            var pdbManagementService = member.GetService<IMemberLibraryAdapter>();
            // Slot numbers are handled only for In_ parameters of an FBT type, and the other
            // members are left unchanged.
            if (member.ParameterAccess == ParameterAccess.In_ && member.TypeData.IsFBT()) {
                int? slotdefault = this.GetSystemAttributeVT<int>(node, member, OffsetAttributes.SlotDefault, true);
                int? volatileSlot = this.GetSystemAttributeVT<int>(node, member, OffsetAttributes.SlotVolatile, true);
                int? retainSlot = this.GetSystemAttributeVT<int>(node, member, OffsetAttributes.SlotRetain, true);

                // All three slots or none. A partial set fails before SetSlotNumbers is called.
                if (!slotdefault.HasValue && !volatileSlot.HasValue && !retainSlot.HasValue) {
                    return;
                }
                if (slotdefault == null || volatileSlot == null || retainSlot == null) {
                    OfficialImporterBase.ThrowODKException(GetOpennessString("MsgInvalidOffsetsOfMember", member.Name), member);
                }

                pdbManagementService.SetSlotNumbers((uint)slotdefault, (uint)volatileSlot, (uint)retainSlot);
            }
        }

        /// <summary>
        /// Processes the optimized offset and paddedsize.
        /// </summary>
        private void ProcessOffsetAndPaddedsize(XPathNavigator node, IMember member) {
            // isSettable is false here, so a non-informative Offset or PaddedSize entry fails in
            // GetSystemAttributeVT with MsgInformativeFlagValueInvalid. An informative entry
            // yields null, so the missing setter is never used. Both entries are therefore
            // accepted only as informative.
            this.ProcessSystemAttribute<Int32>(node, member, null, "Offset", false, false);
            this.ProcessSystemAttribute<Int32>(node, member, null, "PaddedSize", false, false);
        }
        #endregion

        #region check-methods

        protected virtual void CheckStructure() {
            // The descendant axis finds an AttributeList under any Sections element in the
            // document, not just the top-level one, and any match rejects the whole import.
            var attrList = Navigator.SelectSingleNode("//SPL:Sections/SPL:AttributeList", OpennessXmlHandling.Instance);
            if (attrList != null) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(View), OfficialImporterBase.GetOpennessString("MsgAttributeList", "AttributeList", "Sections"));
            }
        }

        public virtual void CheckNode(XPathNavigator node, IMemberContainer parent) {
            CheckNodeIsMemberElement(node);
        }

        protected void CheckNodeIsMemberElement(XPathNavigator node) {
            // Exact, case-sensitive element name. A Section or any other element in a member list
            // fails with MsgNoAddToParent.
            if (!node.Name.Equals("Member")) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(View), GetOpennessString("MsgNoAddToParent", node.Name));
            }
        }

        private static void CheckString(IMemberContainer parent, string value, string propertyName) {
            // An empty value fails with MsgIsEmpty.
            if (value.IsEmpty()) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(parent), GetOpennessString("MsgIsEmpty", propertyName));
            }

            // The limit is 4096 characters. A 4097-character name or type fails with MsgTooLong.
            if (value.Length > 4096) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(parent), GetOpennessString("MsgTooLong", propertyName));
            }
        }

        protected static void CheckSectionNameValid(IMemberContainer parent, IMemberContainer section, string xmlSectionName) {
            // A null section means the name from the XML is not a section of this block.
            if (section == null) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(parent), GetOpennessString("MsgSectionIsNotValidInThisBlock", xmlSectionName));
            }
        }

        private static void CheckDuplicateMemberName(IMemberContainer parent, string destName, string sourceName) {
            // Only the XML name is trimmed, and the comparison is ordinal. For example, " Speed "
            // matches a member called Speed, but "speed" fails with MsgMemberIsNotUnique.
            sourceName = sourceName.Trim();
            if (destName != sourceName) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(parent), GetOpennessString("MsgMemberIsNotUnique", sourceName));
            }
        }

        private static void CheckAt(IMember member) {
            // The overlay check needs the concrete Member class, so the interface is cast before
            // the call.
            if (!((Siemens.Welrator.Lang.BlockInterface.MemberAccess.Member)member).CanOverlayOtherMember()) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeNotSettable", "At"));
            }
        }

        private void CheckArray(IMember member) {
            // Only type, element-count, subtype and dimension errors count, as fetched with the
            // second argument false.
            var errors = member.GetErrors(MemberProperty.Type | MemberProperty.NumberOfElements | MemberProperty.Subtype | MemberProperty.Dimension, false);
            if (errors == null || errors.Count == 0) {
                return;
            }

            var md = Declaration.GetMDD();
            MultiLanguageString feedback;
            // Only the first error decides the message. An id not listed below ends the check
            // without an exception, so the import goes on.
            switch (errors[0].FeedbackMessageId) {
                case "MsgTypeNotAllowedAsArray":
                    feedback = Utilities.GetFeedbackString(errors[0].FeedbackMessageId, member.TypeName);
                    break;
                case "MsgTooManyArrayElements":
                    // The limit is stored in bits and reported in bytes. For example, a
                    // MaxOptimizedDbBitSize of 65536 appears as 8192.
                    feedback = Utilities.GetFeedbackString(errors[0].FeedbackMessageId, member.TypeName, md.MaxOptimizedDbBitSize / 8);
                    break;
                case "MsgTypeDimensionUpperBoundLower":
                    feedback = Utilities.GetFeedbackString(errors[0].FeedbackMessageId);
                    break;
                case "MsgTypeTooManyArrayDimensions":
                    feedback = Utilities.GetFeedbackString(errors[0].FeedbackMessageId, md.MaxArrayDimensions);
                    break;
                case "MsgTypeDepth":
                    feedback = Utilities.GetFeedbackString(errors[0].FeedbackMessageId, md.MaxStructureNesting);
                    break;
                case "MsgTypeDynamicDimensionNotAllowed":
                    feedback = Utilities.GetFeedbackString(errors[0].FeedbackMessageId);
                    break;
                default:
                    return;
            }

            // The location is built from the view name and the member name, not from the member
            // object as elsewhere.
            throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member.MemberView.Name, member.Name),
                feedback.ToString(Thread.CurrentThread.CurrentUICulture));
        }

        public void CheckName(IMemberContainer parent, IMember member, CreationParameters cps) {
            // For a UDT's THIS member, the visible name is the view's name, so the XML must use
            // the type name there.
            string memberName = this.GetVisibleName(member);
            CheckDuplicateMemberName(parent, memberName, cps.Name);
        }

        public bool IsDatatypeValid(XPathNavigator node, IMember member) {
            var childmembers = node.Select("descendant::SPL:Member", OpennessXmlHandling.Instance);
            // Without any descendant Member elements the type is not checked and the result is
            // true. With them, an invalid type throws, or returns false under upgrade support.
            return childmembers.Count <= 0 || this.ValidateComplexType(member);
        }

        protected static bool CheckValidChilds(XPathNavigator navi, string xPath, int maxcount, params string[] validNames) {
            int counter = 0;
            foreach (XPathNavigator s in navi.Select(xPath, OpennessXmlHandling.Instance)) {
                // A maxcount of -1 turns the count limit off. With maxcount 2, the third matching
                // node makes the result false.
                if (maxcount != -1) {
                    if (++counter > maxcount)
                        return false;
                }

                var name = s.ParseStringAttribute("Name");
                // A node whose Name attribute is not in validNames makes the result false. A
                // selection that finds no nodes gives true.
                if (!validNames.Contains(name)) {
                    return false;
                }
            }

            return true;
        }

        private bool ValidateComplexType(IMember member) {
            bool isValid = member.TypeData.IsValid;
            // Under upgrade support an invalid type only returns false. Otherwise the first type
            // error is reported, or MsgInvalidDataType if no error list exists.
            if (!isValid && !this.ImportOptions.HasFlag(BlockInterfaceImportOptions.ImportWithDLCBlockUpgradeSupport)) {
                var errors = member.GetErrors(MemberProperty.Type, false);
                throw new RecoverableOpennessXmlException("MsgOpennessImportFailed",
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), (errors == null ? OfficialImporterBase.GetOpennessString("MsgInvalidDataType", member.Name) : errors[0].Description.ToString(Thread.CurrentThread.CurrentUICulture)));
            }
            return isValid;
        }

        private bool ValidateExistingMember(IMember member, CreationParameters cps, string version) {
            var typesEqual = true;
            // Types are compared only when the member's type is valid. For an invalid type the
            // comparison is skipped and typesEqual stays true.
            if (member.TypeData.IsValid) {
                // Spaces and double quotes are removed on both sides before comparing, so
                // "\"MyUdt\"" and MyUdt compare equal.
                var memberTypeName = member.TypeName.Replace(" ", "").Replace("\"", "");
                var cpsType = cps.Type.Replace(" ", "").Replace("\"", "");

                // For example, Array[0..9] of Int against Array[1..10] of Int becomes
                // Array[0..9]ofInt against Array[1..10]ofInt. These differ, and cutting everything
                // before "]" leaves "]ofInt" on both sides, which gives DifferentArrayDimension.
                // That counts as equal only under AllowDivergentDatatype.
                if (cpsType.StartsWith("Array") && memberTypeName.StartsWith("Array")) {
                    ArrayTypeComparison cmp = OfficialImporterBase.CompareArrayType(ref cpsType, ref memberTypeName);
                    typesEqual = cmp == ArrayTypeComparison.IdenticalArrayType;
                    if (ImportOptions.HasFlag(BlockInterfaceImportOptions.AllowDivergentDatatype))
                        typesEqual |= cmp == ArrayTypeComparison.DifferentArrayDimension;
                } else {
                    // String lengths are cut off before comparing, so String[20] and String[254]
                    // both become String and match.
                    OfficialImporterBase.ExctractSizeFromStringType(ref cpsType, ref memberTypeName);

                    // The comparison ignores case, so Int and INT match.
                    typesEqual = memberTypeName.Equals(cpsType, StringComparison.InvariantCultureIgnoreCase);
                }

                // A type mismatch is an error unless AllowDivergentDatatype is set. In that case
                // false is returned and the caller skips the member's attributes.
                if (!typesEqual && !ImportOptions.HasFlag(BlockInterfaceImportOptions.AllowDivergentDatatype)) {
                    throw new RecoverableOpennessXmlException("MsgOpennessImportFailed",
                        Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgInvalidDataType", member.Name));
                }
            }

            // Without a Version attribute only the type comparison counts.
            if (string.IsNullOrEmpty(version))
                return typesEqual;

            string blockVersion = string.Empty;
            // A member with no library block reference keeps an empty block version, so any
            // non-empty Version in the XML fails.
            if (member.TypeData.LibBlockRef != null) {
                blockVersion = member.TypeData.LibBlockRef.StripSubMinor();
            }

            // The XML version must equal the referenced version with its sub-minor part stripped.
            if (blockVersion != version) {
                throw new RecoverableOpennessXmlException("MsgOpennessImportFailed",
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgInvalidDataType", cps.Name ?? cps.Type ?? ""));
            }

            return typesEqual;
        }

        private static void ExctractSizeFromStringType(ref string cpsType, ref string memberTypeName) {
            // Both sides must start with String. Each side is then cut at its first "[" if it has
            // one, for example String[20] becomes String.
            if (cpsType.StartsWith("String") && memberTypeName.StartsWith("String")) {
                if (memberTypeName.Contains("[")) {
                    memberTypeName = memberTypeName.Remove(memberTypeName.IndexOf("[", StringComparison.InvariantCultureIgnoreCase));
                }

                if (cpsType.Contains("[")) {
                    cpsType = cpsType.Remove(cpsType.IndexOf("[", StringComparison.InvariantCultureIgnoreCase));
                }
            }
        }

        /// <summary>
        /// Result of CompareArrayType. DifferentArrayDimension means the text from the first "]"
        /// onward matches while the bounds before it differ.
        /// </summary>
        enum ArrayTypeComparison { NotArrayType, IdenticalArrayType, DifferentArrayDimension, DifferentArrayType }

        private static ArrayTypeComparison CompareArrayType(ref string cpsType, ref string memberTypeName) {
            if (cpsType.StartsWith("Array") && memberTypeName.StartsWith("Array")) {
                if (memberTypeName.Equals(cpsType, StringComparison.InvariantCultureIgnoreCase)) {
                    return ArrayTypeComparison.IdenticalArrayType;
                } else {
                    // Remove keeps the "]" and the rest, so only the bounds part is dropped before
                    // the second comparison.
                    memberTypeName = memberTypeName.Remove(0, memberTypeName.IndexOf("]", StringComparison.InvariantCultureIgnoreCase));
                    cpsType = cpsType.Remove(0, cpsType.IndexOf("]", StringComparison.InvariantCultureIgnoreCase));

                    if (memberTypeName.Equals(cpsType, StringComparison.InvariantCultureIgnoreCase))
                        return ArrayTypeComparison.DifferentArrayDimension;
                    else
                        return ArrayTypeComparison.DifferentArrayType;
                }
            }
            // Returned when either side does not start with Array.
            return ArrayTypeComparison.NotArrayType;
        }

        private void ValidateAttributeList(IMember member, XPathNavigator attributeListNode) {
            // A missing or empty list needs no check.
            if (attributeListNode == null || !attributeListNode.HasChildren)
                return;

            var memberAttrService = member.GetService<IUserAttributeService>();
            // Every element entry is verified in document order, and the first failure throws.
            foreach (XPathNavigator currentAttributeNode in attributeListNode.SelectChildren(XPathNodeType.Element)) {
                //can throw an exception
                this.VerifyMemberAttribute(currentAttributeNode, memberAttrService, member);
            }
        }

        protected virtual void VerifyMemberAttribute(XPathNavigator attributeNode, IUserAttributeService memberAttrService, IMember member) {
            string _;
            var name = attributeNode.GetAttribute("Name", string.Empty);

            // The name must appear in s_AllowedAttributes or be supported by the member's user
            // attribute service. Otherwise it fails with MsgInvalidAttribute.
            if (!OfficialImporterBase.s_AllowedAttributes.TryGetValue(name, out _) && !memberAttrService.IsAttributeSupported(name)) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgInvalidAttribute", name));
            }

            var isInformative = attributeNode.IsInformative(member) ?? false;
            // On a member with an invalid type, only informative entries are accepted unless
            // upgrade support is set.
            if (!isInformative && !member.TypeData.IsValid && !this.ImportOptions.HasFlag(BlockInterfaceImportOptions.ImportWithDLCBlockUpgradeSupport)) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeForConcreteInvalidType", name, member.TypeData));
            }
        }

        private static void ValidateAccessibility(XPathNavigator node, IMember member) {
            // A missing Accessibility attribute gives null and needs no check.
            var accessibility = node.ParseAttributeEnum<Accessibility>(member, "Accessibility");
            if (accessibility == null)
                return;

            // Accessibility cannot be changed by import, so a value that differs from the member's
            // current one is an error.
            if (accessibility != member.Accessibility) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeNotSettable", "Accessibility"));
            }
        }
        #endregion

        #region helpers

        private void InitHmiAccessibleSetting() {
            // The setting is read only where the declaration supports extended HMI attributes.
            // Otherwise the field stays null.
            if (Declaration.Features.SupportsExtendedHmiAttributes) {
                try {
                    this.SetHMIAccessibleSetting = Declaration.PLC.Services.Settings.GetValue<bool>("Simatic/Lang/Interface/SetHMIAccessible");
                } catch (SettingsServiceException) {
                    // When the settings service throws, the fallback is true, which makes members
                    // HMI accessible.
                    this.SetHMIAccessibleSetting = true;
                }
            }
        }

        protected virtual IMember GetMember(XPathNavigator node, IMemberContainer parent,
            CreationParameters cps, bool createMember, string version) {

            IMember member;
            // createMember decides between looking up an existing child by name and adding a new
            // one.
            if (!createMember) {
                member = this.FindMember(cps, parent);
            } else {
                member = this.CreateMember(cps, version, parent);
            }

            return member;
        }

        public CreationParameters GetCreationParameters(IMemberContainer memberContainer, XPathNavigator node) {
            // Both values come from attributes of the member node and are checked at once for
            // being empty or too long.
            var cps = new CreationParameters("") {
                Name = node.ParseStringAttribute("Name"),
                Type = node.ParseStringAttribute("Datatype")
            };

            OfficialImporterBase.CheckString(memberContainer, cps.Name, "Name");
            OfficialImporterBase.CheckString(memberContainer, cps.Type, "Datatype");
            return cps;
        }

        /// <summary>
        /// Creates a member with properties set in <see cref="CreationParameters"/>.
        /// Members of external types are created in accordance with the version.
        /// </summary>
        /// <returns>A new <see cref="IMember"/> object.</returns>
        public IMember CreateMember(CreationParameters cps, string version, IMemberContainer parent) {
            // Use a very explicit feedback text here,
            // because the parent block type is usually not known based on the import action.
            if (parent == null) {
                // Both a missing parent and a missing name are reported before the parent's
                // changeability is checked.
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(cps.Type, cps.Name), GetOpennessString("MsgParentNotFound"));
            }
            if (string.IsNullOrEmpty(cps.Name)) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(parent), GetOpennessString("MsgIsEmpty", "Name"));
            }
            // The parent must allow adding children, for example a section that is not locked.
            if (!parent.IsChangeable(MemberProperty.AddChild)) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(parent), GetOpennessString("MsgNoAddToParent", cps.Name));
            }

            IMember member;
            var type = cps.Type;
            // With a Version, the type string is replaced by the one resolved for that version.
            // The type as written in the XML is restored below, so callers holding cps see it
            // again afterwards.
            if (!string.IsNullOrEmpty(version)) {
                cps.Type = this.GetTypeStringForVersion(cps, version, parent);
            }

            try {
                // Any exception from AddChild becomes MsgInternalCreateError with the member name.
                // The original exception text is not passed on.
                member = parent.AddChild(cps);
                // Runs only after a successful add, so the structure change version counts members
                // actually created.
                Declaration.UpdateStructureChangeVersion();
            } catch {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(parent), GetOpennessString("MsgInternalCreateError", cps.Name));
            }

            // Restores the type string saved before the version lookup.
            cps.Type = type;

            // A null result from AddChild is reported the same way as an exception.
            if (member == null) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(parent), GetOpennessString("MsgInternalCreateError", cps.Name));
            }

            return member;
        }

        protected IMember FindMember(CreationParameters cps, IMemberContainer parent) {
            if (parent == null) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(cps.Type, cps.Name), GetOpennessString("MsgParentNotFound"));
            }
            if (string.IsNullOrEmpty(cps.Name)) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(parent), GetOpennessString("MsgIsEmpty", "Name"));
            }

            IMember member;
            try {
                // Any exception from the name lookup becomes MsgInternalFindError.
                member = parent.Children[cps.Name];
            } catch {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(parent), GetOpennessString("MsgInternalFindError", cps.Name));
            }

            // A missing member is tolerated under AllowDivergentDatatype, and null is returned to
            // the caller.
            if (member == null && !this.ImportOptions.HasFlag(BlockInterfaceImportOptions.AllowDivergentDatatype)) { //i.e. Tolerate InterfaceUpdate
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(parent), GetOpennessString("MsgInternalFindError", cps.Name));
            }

            return member;
        }

        protected virtual string GetTypeStringForVersion(CreationParameters cps, string version, IMemberContainer parent) {
            // The resolved type depends on the block's logic as well as on the version. A null
            // result means the version cannot be resolved, and the import fails with
            // MsgInvalidDataType.
            var type = Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities.GetTypeStringForVersion(cps.Type, version, View.BlockBL);
            if (type == null) {
                throw new RecoverableOpennessXmlException("MsgOpennessImportFailed",
                           Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(parent), GetOpennessString("MsgInvalidDataType", cps.Name));
            }

            return type;
        }

        private string GetVisibleName(IMember member) {
            var declaration = Declaration;
            // Only in UDTs is the THIS member compared by MemberID, and it is then named after the
            // view.
            if (declaration.BlockTypeFamily == BlockTypeFamily.UDT) {
                var thisMember = this.View.Children["THIS"];
                if (member.MemberID == thisMember.MemberID) {
                    return this.View.Name;
                }
            }

            return member.Name;
        }

        private static void CheckAndSetAttributeValue(IMember member, XPathNavigator element, IUserAttributeService memberAttrService, UDA supportedMemberAttribute, string importedAttribute) {
            var attributeValue = element.Value;
            // The element kind must match the attribute's type: BooleanAttribute for Bool,
            // StringAttribute for String. Any other pairing, such as a StringAttribute for a Bool
            // attribute, fails with MsgInvalidAttributeType.
            if (!element.Name.Equals("BooleanAttribute") || supportedMemberAttribute.Type != UdaType.Bool) {
                if (!element.Name.Equals("StringAttribute") || supportedMemberAttribute.Type != UdaType.String) {
                    throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                        Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgInvalidAttributeType", importedAttribute, element.Name));
                }
            }

            // The element text is passed unchanged, and the service decides whether it is valid. A
            // false result fails with MsgAttributeValueInvalid.
            if (!memberAttrService.SetAttributeValue(supportedMemberAttribute.Name, attributeValue)) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeValueInvalid", importedAttribute));
            }
        }

        private IMember LookupMember(IMember member, string lookupName) {
            AccessPath accessPath;
            try {
                // A name that AccessPath cannot parse raises ArgumentException, which is reported
                // as a member not found through lookup.
                accessPath = AccessPath.FromString(lookupName);
            } catch (ArgumentException) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgMemberNotFoundViaLookup", lookupName));
            }

            // The lookup runs in the data view, not in the structural view, so the result can be
            // an array element.
            var accessResult = this.DataView.Lookup(accessPath);
            var lookupDataMember = accessResult.Member;
            // A missing member is tolerated under AllowDivergentDatatype, and the caller skips the
            // value.
            if (lookupDataMember == null && !this.ImportOptions.HasFlag(BlockInterfaceImportOptions.AllowDivergentDatatype)) { //i.e. Tolerate InterfaceUpdate
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgMemberNotFoundViaLookup", lookupName));
            }
            return lookupDataMember;
        }

        private static string ConstructLookupName(IMember member, string indicesString) {
            IList<IMember> memberChain = new List<IMember>();

            // Walks up from the member to the root, putting each ancestor at the front. Sections
            // and Base members are left out, so the chain holds only the named members of the
            // path.
            for (var current = member; current != null; current = current.Parent as IMember) {
                var currentIMember = current;
                if (!currentIMember.IsSection && !currentIMember.IsBase) {
                    memberChain.Insert(0, currentIMember);
                }
            }

            // Empty parts are dropped, so "1,,2" gives the indices 1 and 2.
            var indices = indicesString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var actIndex = 0;
            var lookupNameBuilder = new StringBuilder(10);

            // For example, take member Values (1-D array) inside Data (2-D array) with Path
            // "1,2,3". Data takes 2 indices and gives "Data"[1,2], then Values takes 1 and gives
            // "Values"[3]. The result is "Data"[1,2]."Values"[3]. With too few indices, an array
            // takes only what is left.
            foreach (var currentMember in memberChain) {
                lookupNameBuilder.Append(".");
                lookupNameBuilder.Append("\"" + currentMember.Name + "\"");

                if (currentMember.TypeData.IsArray && indices.Length != 0) {
                    var maxDims = currentMember.TypeData.ArrayDimensions.Length;

                    if (actIndex < indices.Length) {
                        lookupNameBuilder.Append("[");
                        // count is the array's dimension count, or fewer when fewer indices
                        // remain.
                        var count = ((actIndex + maxDims) <= indices.Length) ? maxDims : indices.Length - actIndex;
                        lookupNameBuilder.Append(string.Join(",", indices, actIndex, count));
                        actIndex += count;
                        lookupNameBuilder.Append("]");
                    }
                }
            }

            // Drops the leading dot written before the first name.
            lookupNameBuilder = lookupNameBuilder.Remove(0, 1);
            return lookupNameBuilder.ToString();
        }

        private static string GetStartValue(XPathNavigator startValueNode) {
            var startValue = startValueNode.Value;

            // A null or empty text means the value is given by the ConstantName attribute.
            if (string.IsNullOrEmpty(startValue)) {
                startValue = startValueNode.ParseStringAttribute("ConstantName");
            }

            return startValue;
        }

        private void SwitchGlobalRemanence(IMember member, ParameterArea pa) {
            // For example, a first call with Retain stores Retain and sets the DB retain flag to
            // true. A later call with NonRetain fails with MsgAttributeNotSettable, and a later
            // Retain passes without change.
            if (this.GlobalRemanence == ParameterArea.Undefined) {
                this.GlobalRemanence = pa;
                Utilities.SetDbRetainFlag(this.Declaration, pa == ParameterArea.Retain);
            } else {
                if (this.GlobalRemanence != pa) {
                    throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                        Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeNotSettable", "Remanence"));
                }
            }
        }

        protected IEnumerable<XPathNavigator> ReorderSections(XPathNodeIterator iter) {
            // check if we have duplicates
            var sectionNames = new List<string>(1);
            // Section names must be unique. The first repeated name fails with
            // MsgSectionIsNotUnique before any section is yielded.
            foreach (XPathNavigator sectionNode in iter) {
                var sectionName = sectionNode.ParseStringAttribute("Name");
                if (sectionNames.Contains(sectionName)) {
                    throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                        Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(this.View), GetOpennessString("MsgSectionIsNotUnique", sectionName));
                }
                sectionNames.Add(sectionName);
            }

            bool hasConstantSection = false;
            // Constant sections are yielded first, so constants exist before the other sections
            // that are imported after them.
            foreach (XPathNavigator sectionNode in iter) {
                var sectionName = sectionNode.ParseStringAttribute("Name");
                if (sectionName.Equals("Constant")) {
                    hasConstantSection = true;
                    yield return sectionNode;
                }
            }

            foreach (XPathNavigator sectionNode in iter) {
                var sectionName = sectionNode.ParseStringAttribute("Name");
                // The remaining sections follow in document order, and the Constant section is
                // left out because it was already yielded.
                if (!(sectionName.Equals("Constant") && hasConstantSection))
                    yield return sectionNode;
            }
        }

        private void ParseImportMode(XPathNavigator al) {
            // An ImportMode entry in the attribute list fails with
            // MsgImportModeSupportDeactivated.
            if (al.HasAnyAttributeListEntries("ImportMode")) {
                throw new RecoverableOpennessXmlException("MsgUnknownOpennessError",
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(View), GetOpennessString("MsgImportModeSupportDeactivated"));
            }

            // GetSystemAttribute returns null for a missing or inheritable entry, and the mode
            // then stays Default.
            var importMode = GetSystemAttribute<string>(al, View, "ImportMode", true);
            if (string.IsNullOrEmpty(importMode)) {
                return;
            }

            // Offset switches to offset import mode. Any other non-empty value fails with
            // MsgUnknownImportMode.
            if (importMode == "Offset") {
                this.ImportMode = ImportOption.Offset;
                return;
            }

            throw new RecoverableOpennessXmlException("MsgUnknownOpennessError",
                Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(View), GetOpennessString("MsgUnknownImportMode", importMode));
        }

        /// <summary>
        /// Processes a member system attribute described by the provided expression.
        /// </summary>
        /// <typeparam name="T"> value type of the attribute</typeparam>
        /// <param name="propExpression">Expression describing the attribute</param>
        /// <param name="attribute">Attribute name</param>
        public void ProcessSystemAttribute<T>(XPathNavigator attributeList, IMember member,
            Expression<Func<IMember, T>> propExpression,
            string attribute,
            bool isChangeable,
            bool isSettable) where T : struct {

            // Null when the entry is absent or informative, in which case nothing is set or
            // compared.
            var systemDefinedVal = this.GetSystemAttributeVT<T>(attributeList, member, attribute, isSettable);

            if (systemDefinedVal.HasValue) {
                if (propExpression == null) {
                    // A caller that passes no expression must make sure the entry can never yield
                    // a value. ProcessOffsetAndPaddedsize does this by passing isSettable false.
                    throw new BlockInterfaceException("A settable attribute has to provide an appropriate setter");
                }
                // The expression must be a plain property access such as x => x.SetPoint, because
                // its body is cast to MemberExpression and its member to PropertyInfo.
                MemberExpression expression = (MemberExpression)propExpression.Body;
                PropertyInfo propertyInfo = (PropertyInfo)expression.Member;
                if (isChangeable) {
                    propertyInfo.SetValue(member, systemDefinedVal, null);
                } else if (!this.ImportOptions.HasFlag(BlockInterfaceImportOptions.ImportWithDLCBlockUpgradeSupport)) {
                    if (member.TypeData.Kind == TypeDataKind.Undefined) {
                        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                            Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeForInvalidType", attribute));
                    }
                    if (!systemDefinedVal.Value.Equals(propertyInfo.GetValue(member, null))) {
                        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                            Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeNotSettable", attribute));
                    }
                }
            }
        }

        private T? GetSystemAttributeVT<T>(XPathNavigator attributeList, IMember member, string attribute, bool isSettable) where T : struct {
            // A missing entry means no value.
            var att = attributeList.GetAttributeListEntry(member, attribute);
            if (att == null)
                return null;
            bool? systemDefined, inheritable;
            T value = att.ParseAttribute<T>(member,
                out inheritable,
                out systemDefined);

            // Every entry read here must carry a system-defined flag of true. A missing or false
            // flag fails with MsgSystemDefinedFlagCannotBeSet.
            if (!(systemDefined ?? false)) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgSystemDefinedFlagCannotBeSet", attribute));
            }

            var isInformative = this.CheckIsInformativeAttribute(att, member, attribute);

            // A non-informative value is returned only when the caller allows setting it.
            // Otherwise it fails with MsgInformativeFlagValueInvalid. An informative value gives
            // null.
            if (!isInformative) {
                if (!isSettable) {
                    throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                                Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgInformativeFlagValueInvalid", attribute));
                }
                return value;
            }
            return null;
        }

        private void VerifyInformativeAttributeAtExtension(IMember member, string attributeName, bool isInformative) {
            // Every interceptor learns the informative state of the attribute. The first one that
            // requires it to be informative when the XML does not mark it so ends the import.
            if (member == null) {
                throw new ArgumentNullException("member");
            }

            IEnumerable<IAldeDorImportInterceptor> interceptors = this.Declaration.GetExtensionManager().GetImportInterceptors();
            foreach (var item in interceptors) {
                item.ReportInformativeAttribute(member, attributeName, isInformative);
                if (item.IsInformativeAttribute(member, attributeName) && !isInformative) {
                    throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgInformativeFlagValueInvalid", attributeName));
                }
            }

        }

        private static T GetSystemAttribute<T>(XPathNavigator attributeList, IMemberContainer member, string attribute, bool isSettable) where T : class {
            bool? systemDefined, inheritable;
            // Here the flag read into inheritable, not the informative check, decides the outcome:
            // when it is true the result is null.
            T returnValue = attributeList.ParseAttributeListEntry<T>(member, attribute, out inheritable, out systemDefined);

            if (returnValue != null) {
                if (!(systemDefined ?? false)) {
                    throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                        Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgSystemDefinedFlagCannotBeSet", attribute));
                }

                // With that flag false or absent, the value is returned when isSettable is true
                // and fails with MsgInformativeFlagValueInvalid otherwise.
                if (!(inheritable ?? false)) {
                    if (!isSettable) {
                        throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                            Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgInformativeFlagValueInvalid", attribute));
                    }
                    return returnValue;
                }
            }
            return null;
        }

        public static string GetOpennessString(string resId, params object[] parameters) {
            return OfficialImportUtil.GetOpennessString(resId, parameters);
        }
        #endregion

        #region InternalId and LocalId processing

        protected void ProcessInternalId(IMemberContainer parent, XPathNavigator node, CreationParameters cps) {
            // The Id entry is optional. Without it the member gets a member ID chosen by the
            // system.
            var internalId = this.GetInternalId(parent, node);
            if (internalId == null) {
                return;
            }

            this.CheckInternalId(internalId.Value, parent, cps);
            // The ID is only proposed through PasteData. The member is created with it later by
            // AddChild.
            cps.PasteData = new PasteData();
            cps.PasteData.ProposedMemberID = this.GetMemberId(parent, internalId.Value);
        }

        protected int? GetInternalId(IMemberContainer parent, XPathNavigator node) {
            XPathNavigator attributeList = node.GetAttributeList();
            XPathNavigator att = attributeList.GetAttributeListEntry(parent, "Id");
            if (att == null) {
                return null;
            }
            return att.GetAttributeValue<int>(parent);
        }

        private void CheckInternalId(int internalId, IMemberContainer parent, CreationParameters cps) {
            // Ids below 49 are rejected.
            this.CheckInternalIdIsValid(internalId, parent);

            // A sibling with the same Id but a different name makes the Id a duplicate. A sibling
            // with the same name is the member being imported again and is accepted.
            foreach (IMember member in parent) {
                if (member.Id == (uint)internalId && member.Name != cps.Name) {
                    throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                        Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(parent), GetOpennessString("MsgDuplicatedAttributeValue", "Id", Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member)));
                }
            }
        }

        protected void CheckInternalIdIsValid(int internalId, IMemberContainer parent) {
            if (internalId < 49) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(parent), GetOpennessString("MsgAttributeValueInvalid", "Id"));
            }
        }

        protected virtual MemberID GetMemberId(IMemberContainer parent, int memberId) {
            // The new ID is the parent's ID path with the Id appended. For example, a parent path
            // of [3, 50] and an Id of 60 give [3, 50, 60].
            List<uint> idPath = new List<uint>(parent.MemberID.IdPath) { (uint)memberId };
            return new MemberID(idPath.ToArray());
        }

        protected void ProcessLocalID(XPathNavigator node, IMember member) {
            // The LocalId entry is optional.
            XPathNavigator localIdListEntry = node.GetAttributeListEntry(member, "LocalId");
            if (localIdListEntry == null) {
                return;
            }

            int localId = localIdListEntry.GetAttributeValue<int>(member);
            // Values of 8 or less are rejected.
            if (localId <= 8) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeValueInvalid", "LocalId"));
            }
            this.CheckLocalId(localId, member);
            // Written straight to the member's line after the uniqueness check.
            Utilities.GetLine(member).LocalId = (uint)localId;
        }

        protected virtual void CheckLocalId(int localId, IMember member) {
            IMember memberWithSameId;
            if (OfficialImporterBase.IsLocalIdDuplicated(localId, member, out memberWithSameId)) {
                throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                    Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgDuplicatedAttributeValue", "LocalId",
                     Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(memberWithSameId)));
            }
        }

        private static bool IsLocalIdDuplicated(int localId, IMember member, out IMember memberWithSameId) {
            memberWithSameId = null;
            // Siblings are compared by LocalId. The member itself, recognised by an equal
            // MemberID, does not count as a duplicate.
            foreach (IMember currentMember in member.Parent) {
                if (currentMember.LocalId == (uint)localId) {
                    if (!currentMember.MemberID.Equals(member.MemberID)) {
                        memberWithSameId = currentMember;
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion

        #region TypeRID

        protected void ProcessTypeRID(XPathNavigator node, IMember member) {
            XPathNavigator listEntry = node.GetAttributeListEntry(member, "TypeRID");
            if (listEntry == null) {
                return;
            }

            // The XML value is parsed, and a malformed RID fails as an invalid TypeRID.
            string typeRid = listEntry.GetAttributeValue<string>(member);
            RId2 rid = OfficialImporterBase.ParseToRid(typeRid, member);

            bool isSame = false;
            // For plain structs, only the upper byte of the 16-bit High parts must match, and Low
            // must be 0. The parsed RID then replaces the one on the member's line. For other
            // types the RID must be equal in full.
            if (member.TypeData.IsPlainStruct()) {
                if (((ushort)rid.High & 65280) == ((ushort)member.TypeData.RId.High & 65280) && rid.Low == 0) {
                    Utilities.GetLine(member).TypeData.RId = rid;
                    isSame = true;
                }
            } else {
                if (rid.Equals(member.TypeData.RId)) {
                    isSame = true;
                }
            }

            // A RID that does not match fails the import, and the member's RID stays as it was.
            if (!isSame) {
                OfficialImporterBase.ThrowTypeRidException(member);
            }
        }

        private static RId2 ParseToRid(string typeRid, IMember member) {
            RId2 rid = RId2.Undef;
            try {
                // RidException from parsing becomes the TypeRID error. The value Undef assigned
                // before is never returned, because ThrowTypeRidException always throws.
                rid = RId2.Parse(typeRid);
            } catch (RidException) {
                ThrowTypeRidException(member);
            }

            return rid;
        }

        private static void ThrowTypeRidException(IMember member) {
            throw new RecoverableOpennessXmlException(OfficialImporterBase.ExceptionBaseMessage,
                Siemens.Welrator.Lang.BlockInterface.ExportImport.XmlExportImport.CreateExceptionLocation(member), GetOpennessString("MsgAttributeValueInvalid", "TypeRID"));
        }
        #endregion
        #region External type processing

        protected void ProcessExternalTypeNameAndNumber(XPathNavigator node, IMember member) {
            XPathNavigator listEntryName = node.GetAttributeListEntry(member, "ExternalTypeName");
            XPathNavigator listEntryNumber = node.GetAttributeListEntry(member, "ExportTimeLibBlockNumber");
            // Nothing to do unless at least one of the two entries is present, and nothing for
            // members without an external type.
            if (listEntryNumber == null && listEntryName == null) {
                return;
            }
            ICoreObject externalType = member.TypeData.GetExternalType();
            if (externalType == null) {
                return;
            }

            // The defaults are the current library part name and block number, so an entry left
            // out keeps its current value.
            string name = member.TypeData.LibBlockRef.PartName;
            int number = member.TypeData.GetExternalBlockLogic().Number;
            if (listEntryName != null) {
                name = listEntryName.GetAttributeValue<string>(member);
            }
            if (listEntryNumber != null) {
                number = listEntryNumber.GetAttributeValue<int>(member);
            }

            // The external type is renamed and renumbered with the merged name and number in one
            // call.
            PLCLibraryUtilities.RenumberAndRenameLibBlockDuringImport(externalType, number, name);
        }
        #endregion
    }
}
