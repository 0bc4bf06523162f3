/*
 * Implements the behaviour shared by user-defined PLC data types on top of IecplObjectBase:
 * protection, property adapters, XML import and export, load-memory size estimation, naming,
 * support state, service lookup, command handling, property-page descriptions and reaction to
 * model changes. Most data is read from and written to the wrapped core object (attribute sets,
 * expando attributes, business logic), while the class keeps lazy caches that Dispose or
 * ResetPropertyPageDescription clear. ImportXML walks an XmlReader in one loop and then runs fixed
 * follow-up steps, and ExportXML writes either a unit-type form or a normal form. OnModelChanged
 * turns committed and undo notifications into deletion, tag-link and property-changed events, and
 * these funnel into FirePropertyChangedEvent.
 */
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.AttributeSet;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Automatic.Extension;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Online;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.DomainServices.Online.ONSInternal;
using Siemens.Automation.FrameApplication.PropertyEditor;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Internal.Automatic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta.Constraint;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Model.Equipment.Equipment;
using Siemens.Welrator.Lang.Block.Compiler.DOLExternal;
using Siemens.Welrator.Lang.Block.Compiler.DOLInternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DAC.Namespaces;
using Siemens.Welrator.Lang.Blocks.DACPrivate.Namespaces;
using Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider;
using Siemens.Welrator.Lang.Blocks.DOL.Namespaces;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.Documents.DOL;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOLInternal.Plus;
using Siemens.Welrator.Lang.BlockLogic.Properties;
using Siemens.Welrator.Lang.BlockLogic.UI;
using Siemens.Welrator.Lang.Common.BlockOwner.DOLInternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using Siemens.Welrator.Lang.Documents.DOLExternal;
using Siemens.Welrator.Lang.IPI.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Online.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ResourceHandling.DOLExternal.MlcContext;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLExternal;
using Siemens.Welrator.Lang.SystemType.Tag.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal.DataType.Storage.Base;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.OnlineOffline;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.BlockLogic.UIPropertyAdapters;
using Siemens.Welrator.PlcLanguages.BlockLogic.TIALoginAdjustment;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Automation.OMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;

using IExpandoAttributeAccess = Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess;
using TargetGroup = Siemens.Welrator.Lang.Model.Blocks.TargetGroup;
using StandardLocationNavigator = Siemens.Welrator.PlcLanguages.BlockLogic.StandardLocationNavigator;
using TargetContextUtilities = Siemens.Welrator.PlcLanguages.BlockLogic.TargetContextUtilities;
using ExpandoAttributeSet = Siemens.Welrator.PlcLanguages.BlockLogic.ExpandoAttributeSet;
using ProgrammingLanguage = Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage;
using Value = Siemens.Automation.OMSPlus.Managed.Value;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Abstract base that always registers with the base class as BlockClass.Datatype. Several
    /// interfaces are implemented explicitly, so those members are reachable only through a
    /// reference of the interface type, not through the class itself.
    /// </summary>
    [SuppressMessage("ReSharper", "ClassSmellTooLargeControversial")]
    internal abstract class UserDatatypeBase : IecplObjectBase, IInternalUserDataType, IUserDataType,
        IExpandoAttributeAccess, IPropertyDirectAccess, IUpdateAllCoreTextsAccessRights, ISupportState, IBusinessLogicNotification, IInitializeHook, IServiceProvider, ICommandTarget, IBrowsableExtender, IConvertInstanceHook, IPvcContentDescriptionEx
    {
        #region Properties

        /// <summary>
        /// Fetched from the core object on every access and never cached here, so it always
        /// reflects the current attribute set.
        /// </summary>
        protected Siemens.Automation.DomainModel.ILoadObject LoadObject
        {
            get
            {
                return this.CoreObject.GetAttributeSet<Siemens.Automation.DomainModel.ILoadObject>();
            }
        }

        /// <summary>
        /// Lazily created by GetPropertyAdapterDictionary and set back to null by
        /// ResetPropertyAdapterDictionary during Dispose. It stays null until something requests
        /// the IIecplPropertyContainer language service or calls the creating method.
        /// </summary>
        private IPropertyAdapterDictionary m_PropertyAdapterDictionary;

        /// <summary>
        /// Never creates the dictionary. It only refreshes the read-only states of an existing one
        /// before returning it, so it yields null until GetPropertyAdapterDictionary has run once.
        /// FirePropertyChangedEvent relies on this and forwards nothing while no dictionary exists.
        /// </summary>
        protected IPropertyAdapterDictionary PropertyAdapterDictionary
        {
            get
            {
                if (m_PropertyAdapterDictionary != null)
                {
                    m_PropertyAdapterDictionary.UpdateReadOnlyStates();
                }

                return m_PropertyAdapterDictionary;
            }
        }

        /// <summary>
        /// Creates the dictionary at most once, passing the IsOnlineObject value current at that
        /// moment. Later calls return the same instance without refreshing read-only states, which
        /// the PropertyAdapterDictionary getter does instead.
        /// </summary>
        protected IPropertyAdapterDictionary GetPropertyAdapterDictionary()
        {
            return m_PropertyAdapterDictionary ?? (m_PropertyAdapterDictionary = new PropertyAdapterDictionaryPLCDatatype(this, IsOnlineObject, null));
        }

        private void ResetPropertyAdapterDictionary()
        {
            m_PropertyAdapterDictionary = null;
        }

        /// <summary>
        /// Lazily created by CurrentTypeInstanceState and disposed and nulled in Dispose. Any
        /// access after disposal therefore builds a fresh instance.
        /// </summary>
        private TypeInstanceState m_CurrentTypeInstanceState;

        internal TypeInstanceState CurrentTypeInstanceState
        {
            get
            {
                if (m_CurrentTypeInstanceState == null)
                {
                    m_CurrentTypeInstanceState = new TypeInstanceState(this);
                }
                return m_CurrentTypeInstanceState;
            }
        }

        /// <summary>
        /// Depends on the ordering of ProtectionMode values: every mode at or above ReadOnly counts
        /// as write-protected. IsReadOnly tests only for equality with ReadOnly, so a higher mode
        /// makes this property true while IsReadOnly may still be false.
        /// </summary>
        public bool IsWriteProtected
        {
            get
            {
                return CoreAttributes.Protection >= Automation.ObjectFrame.ProtectionMode.ReadOnly;
            }
        }

        ILibraryConformanceProviderBase IInternalUserDataType.LibraryConformanceProvider
        {
            get
            {
                return LibraryConformanceProvider;
            }
        }

        /// <summary>
        /// Builds a new provider on every access and keeps no reference to it. Reading and writing
        /// LibraryConformance, as ImportXML and ExportXML do, therefore always goes through a fresh
        /// provider bound to this object.
        /// </summary>
        internal UserDataTypeLibraryConformanceProvider LibraryConformanceProvider
        {
            get
            {
                return new UserDataTypeLibraryConformanceProvider(this);
            }
        }

        #endregion

        #region Delete

        private BlockDeleted m_BlockDeletedHandler;

        /// <summary>
        /// Custom accessors keep the subscribers in m_BlockDeletedHandler, which
        /// FireBlockDeletedEvent invokes. Removing a handler that was never added leaves the list
        /// unchanged, because Delegate.Remove returns the source when nothing matches.
        /// </summary>
        public virtual event BlockDeleted BlockDeleted
        {
            add
            {
                m_BlockDeletedHandler = (BlockDeleted)Delegate.Combine(m_BlockDeletedHandler, value);
            }
            remove
            {
                m_BlockDeletedHandler = (BlockDeleted)Delegate.Remove(m_BlockDeletedHandler, value);
            }
        }

        /// <summary>
        /// OnModelChanged calls this when the core object is reported deleted, right before
        /// Dispose, so subscribers run while this object is still usable.
        /// </summary>
        protected void FireBlockDeletedEvent()
        {
            if (m_BlockDeletedHandler != null)
            {
                m_BlockDeletedHandler();
            }
        }

        #endregion

        /// <summary>
        /// The optional flag marks an online object. It later selects the online variant of the
        /// property adapter dictionary and suppresses the user-library state check in XmlNode.
        /// </summary>
        protected UserDatatypeBase(Automation.ObjectFrame.ICoreObject coreObject, int serviceCookie, bool isOnlineObject = false) :
                base(coreObject, BlockClass.Datatype, serviceCookie, isOnlineObject)
        {
        }

        /// <summary>
        /// Creates a new text provider on every call, so the text is computed from the current
        /// state each time rather than cached.
        /// </summary>
        public override string SyntacticalText
        {
            get
            {
                var provider = new BlockSyntacticalTextProviderForUserDatatypeBase(this);
                return provider.SyntacticalText;
            }
        }

        /// <summary>
        /// Declares the expando attributes with their defaults, LanguageId as int 0 and
        /// TargetContext as an empty string, then adds the download history attribute for this
        /// block type. ImportXML later overwrites LanguageId from the HEADER Language attribute.
        /// </summary>
        protected override ExpandoAttributeSet InitExpandInformation()
        {
            var expandoInfo = new ExpandoAttributeSet(CoreObject);

            expandoInfo.AddAttribute("LanguageId", typeof(int), 0);
            expandoInfo.AddAttribute("TargetContext", typeof(string), string.Empty);

            InitDownloadHistoryAttribute(Blocktype, expandoInfo);

            return expandoInfo;
        }

        /// <summary>
        /// Writes straight to the core object's expando attributes, not through the
        /// ExpandoInformation set. ImportXML uses it for OpnsCustomer, which ExportXML reads back
        /// with CoreObject.GetExpandoAttribute. An empty name is rejected with
        /// ArgumentNullException, the same as null.
        /// </summary>
        protected void SetCoreExpandoBlockAttribute(string coreExpandoAttribute, object newValue)
        {
            if (string.IsNullOrEmpty(coreExpandoAttribute))
            {
                throw new ArgumentNullException("coreExpandoAttribute");
            }

            CoreObject.SetExpandoAttribute(coreExpandoAttribute, newValue);
        }

        public override bool IsLockedInstanceOfLibraryUserType
        {
            get
            {
                return CurrentTypeInstanceState.IsLockedInstanceOfLibraryUserType;
            }
        }

        /// <summary>
        /// True if the core object itself is read-only, if the protection mode is exactly ReadOnly,
        /// or if the object state reports itself unsupported, for example after UpdateSupportState
        /// found the type unsupported on the target.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return CoreObject.IsReadOnly || CoreAttributes.Protection == Automation.ObjectFrame.ProtectionMode.ReadOnly || !ObjectState.IsSupported;
            }
        }

        /// <summary>
        /// Maps the public protection level onto a core protection mode before applying it.
        /// ReadLock always drops the caller's password. The level allowing the TOPS password forces
        /// an empty string, and the custom-password level keeps the given one. For example,
        /// WriteProtected gives ReadWritePasswordForbidden with the password unchanged. Any other
        /// enum value throws ArgumentOutOfRangeException.
        /// </summary>
        void IUserDataType.SetProtection(ProtectionLevel level, string password)
        {
            Automation.ObjectFrame.ProtectionMode mode;

            switch (level)
            {
                case ProtectionLevel.NoProtection:
                    mode = Automation.ObjectFrame.ProtectionMode.None;
                    break;
                case ProtectionLevel.ReadLock:
                    mode = Automation.ObjectFrame.ProtectionMode.ReadOnly;
                    password = null;
                    break;
                case ProtectionLevel.WriteProtected:
                    mode = Automation.ObjectFrame.ProtectionMode.ReadWritePasswordForbidden;
                    break;
                case ProtectionLevel.WriteProtectedWithTOPSPasswordAllowed:
                    mode = Automation.ObjectFrame.ProtectionMode.ReadWriteAllowed;
                    password = string.Empty;
                    break;
                case ProtectionLevel.WriteProtectedWithCustomPasswordAllowed:
                    mode = Automation.ObjectFrame.ProtectionMode.ReadWriteAllowed;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("level", level, null);
            }

            InternalUtilities.SetProtection(CoreObject, mode, password);
        }

        #region IUserDataType Implementation

        public event PropertyChanged PropertyChanged;

        /// <summary>
        /// Stored as the expando attribute AlarmingRelevant. When the attribute is unset,
        /// Convert.ToBoolean of a null object gives false, so the getter never fails on a missing
        /// value.
        /// </summary>
        public bool AlarmingRelevant
        {
            get { return Convert.ToBoolean(GetExpandoBlockAttribute("AlarmingRelevant")); }
            set { SetExpandoBlockAttribute("AlarmingRelevant", value); }
        }

        #endregion IUserDataType Implementation

        #region LoadableBinary

        /// <summary>
        /// Returns only an already existing loadable binary and never creates one. Use
        /// GetOrCreateLoadablePlusBinary to obtain one that is created on demand.
        /// </summary>
        [SuppressMessage("ReSharper", "ConvertToAutoProperty")]
        public override IBaseLoadableBinary LoadableBinary
        {
            get
            {
                return PlusTypeLoadableBinary.GetExistingLoadableBinary(this);
            }
        }

        /// <summary>
        /// When PLC.IsPlusPLC is false, no lookup happens and null is returned. Otherwise the
        /// result is whatever TryGetOrCreateLoadableBinary puts into its out parameter; its boolean
        /// result is ignored.
        /// </summary>
        IPlusTypeLoadableBinary IInternalUserDataType.GetOrCreateLoadablePlusBinary()
        {
            IPlusTypeLoadableBinary loadablePlusBinary = null;

            if (PLC.IsPlusPLC)
            {
                PlusTypeLoadableBinary.TryGetOrCreateLoadableBinary(this, out loadablePlusBinary);
            }

            return loadablePlusBinary;
        }

        #endregion LoadableBinary

        /// <summary>
        /// Explicit interface entry point that lets internal callers raise the same notifications
        /// as the protected FirePropertyChangedEvent.
        /// </summary>
        void IInternalUserDataType.FirePropertyChangedEvent(string attributeSetName, string attributeName)
        {
            FirePropertyChangedEvent(attributeSetName, attributeName);
        }

        public override IFeedbackContext FeedbackContext { get; set; }

        #region IOpenMode Members

        [ExcludeFromCodeCoverage]
        public virtual IMessageCell CanOpen(bool readOnly)
        {
            return null;
        }

        #endregion IOpenMode Members

        /// <summary>
        /// The two service names behave differently. IIecplPropertyContainer creates the property
        /// adapter dictionary if needed, while IPropertyAdapterDictionary only returns an existing
        /// one with refreshed read-only states, or null. Every other name goes to the base class.
        /// </summary>
        public override object GetLanguageService(string serviceName)
        {
            if (serviceName == typeof (IIecplPropertyContainer).FullName)
            {
                return GetPropertyAdapterDictionary();
            }

            if (serviceName == typeof (IPropertyAdapterDictionary).FullName)
            {
                return PropertyAdapterDictionary;
            }

            return base.GetLanguageService(serviceName);
        }

        /// <summary>
        /// The first constant is used when PlcLibraryInfo is null and the second otherwise. Number
        /// is truncated to ushort, so a number above 65535 wraps around, for example 70000 becomes
        /// 4464.
        /// </summary>
        public override Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 RId
        {
            get
            {
                if (PlcLibraryInfo == null)
                {
                    return new Welrator.Lang.Types.DOLExternal.RuntimeId.RId2(35325, (ushort) Number);
                }
                else
                {
                    return new Welrator.Lang.Types.DOLExternal.RuntimeId.RId2(35364, (ushort) Number);
                }
            }
        }

        /// <summary>
        /// Liefert die Ladespeichergröße des UDT's.
        /// </summary>
        /// <returns>Länge in Byte.
        /// Auf S7 wird -1 zurückgegeben, da nur S7 Plus-UDT's eine Ladespeichergröße
        /// haben können.</returns>
        public override long GetLoadMemoryLength()
        {
            // Even when PLC.IsPlusPLC is true, a real length is computed only while
            // CurrentChangeState is Changed. In every other state the method returns -1 as well.
            if (PLC.IsPlusPLC && CurrentChangeState == ChangeState.Changed)
            {
                return CalculateLoadMemoryLength();
            }

            return -1;
        }

        /// <summary>
        /// Passes true to a freshly built provider, which then recomputes and stores the
        /// conformance state.
        /// </summary>
        public override void RefreshLibraryTypeConformance()
        {
            LibraryConformanceProvider.UpdateLibraryConformance(true);
        }

        #region Import/Export/Upgrade Logic

        /// <summary>
        /// Reads one data type from the XML stream in a single loop. Each recognised element branch
        /// advances the reader itself, and any other node is skipped by the final else branch,
        /// which ends the loop once Read reports the end of the stream. After the loop it clears
        /// the make-block flag, applies either unit-type protection with the create hook or the
        /// core-text access rights, then runs a delayed upgrade if a version was read and the
        /// failsafe create hook if the header was marked failsafe.
        /// </summary>
        protected override void ImportXML(XmlReader reader, ImportFlags flags, string version, bool schemaValid, VELVOTROLibraryCreationLog log)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // Unit-type imports differ in several places: the title and comment come only from
            // attributes, a missing target context defaults to the cross-platform group,
            // EXTENDED_HEADER must directly follow HEADER, and protection is forced after the
            // loop.
            bool isImportUnitType = (flags & ImportFlags.ImportUnitTypes) != 0;
            bool isHeaderFailSafe = false;
            var coreAttributes = CoreAttributes;
            var generalBlockSourceData = GeneralBlockSourceData;
            Version exportVersion = null;
            // Only the final else branch sets this, from the result of reader.Read(); the other
            // branches leave the loop by continue or break or keep it running.
            var returnFlag = true;

            while (returnFlag)
            {
                if (XmlNodeType.Element == reader.NodeType)
                {
                    // Either root element name is accepted and always sets the subtype to UDT. The
                    // attributes are read first, then the reader moves into the children, and the
                    // branch ends with continue so the loop re-examines whatever node follows.
                    if ("S7TYPE" == reader.Name || "S7USERDATATYPE" == reader.Name)
                    {
                        coreAttributes.Subtype = "UDT";

                        bool hasNamespace = false;

                        // Must be evaluated before the Name attribute is handled, because
                        // ImportSetName takes the flag. Boolean.Parse throws FormatException for
                        // any value other than true or false in any letter case.
                        if (reader.MoveToAttribute("HasNamespace"))
                        {
                            hasNamespace = Boolean.Parse(reader.Value);
                        }

                        if (reader.MoveToAttribute("Name"))
                        {
                            ImportSetName(reader.Value, flags, hasNamespace);
                        }

                        // A non-empty TargetContext is mapped to a target group. Without one, a
                        // unit-type import falls back to the cross-platform group, and a normal
                        // import leaves the existing target group untouched.
                        if (reader.MoveToAttribute("TargetContext") && !string.IsNullOrEmpty(reader.Value))
                        {
                            generalBlockSourceData.TargetGroup = TargetContextUtilities.TargetContextToTargetGroup(reader.Value);
                        }
                        else if (isImportUnitType)
                        {
                            generalBlockSourceData.TargetGroup = TargetGroup.CrossPlattformTargetGroup;
                        }

                        // The comment always goes to the header. For unit-type imports it also
                        // becomes the default text of the categorized block comment, but only if
                        // that comment object already exists.
                        if (reader.MoveToAttribute("Comment"))
                        {
                            Header.Comment = reader.Value;

                            if (isImportUnitType && generalBlockSourceData.Comment != null)
                            {
                                generalBlockSourceData.Comment.DefaultText = reader.Value;
                            }
                        }

                        if (reader.MoveToAttribute("Title"))
                        {
                            Header.Title = reader.Value;

                            // The title text is changed on the comment object taken from the core
                            // attributes and then assigned back through the Comment setter, so the
                            // change is stored the same way as in the Titles branch.
                            if (isImportUnitType && coreAttributes.Comment != null)
                            {
                                var title = coreAttributes.Comment;
                                title.DefaultText = reader.Value;
                                coreAttributes.Comment = title;
                            }
                        }

                        if (reader.MoveToAttribute("Modified"))
                        {
                            // The value is parsed as UTC, and the same instant is written to all
                            // three timestamps, so after import the modified, load-relevant and
                            // code timestamps are equal. For example, 2000-01-01T00:00:00Z sets
                            // all three to that time.
                            var modifiedDate = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Utc);
                            TimestampData.Modified = modifiedDate;
                            TimestampData.LoadRelevantModified = modifiedDate;
                            TimestampData.CodeModified = modifiedDate;
                        }

                        // A value that is not a valid long falls back to 1; for example, abc is
                        // stored as 1. The value is stored as long, which ExportXML depends on
                        // because it unboxes the attribute with a long cast.
                        if (reader.MoveToAttribute("BlockLanguageLevel"))
                        {
                            long blockLanguageLevel;
                            if (!long.TryParse(reader.Value, out blockLanguageLevel))
                            {
                                blockLanguageLevel = 1;
                            }

                            SetExpandoBlockAttribute("BlockLanguageLevel", blockLanguageLevel);
                        }
                        if (reader.MoveToAttribute("LibrarySystemBlockFolder") && !String.IsNullOrEmpty(reader.Value))
                        {
                            SetExpandoBlockAttribute("LibrarySystemBlockFolder", reader.Value);
                        }

                        // Unlike BlockLanguageLevel, an invalid value here is not replaced by a
                        // default but aborts the import with BlockLogicException. The value is
                        // stored under LibraryElementUsableForTags, the name that ExportXML reads.
                        if (reader.MoveToAttribute("UsableForTags"))
                        {
                            bool usableForTags;

                            if (!bool.TryParse(reader.Value, out usableForTags))
                            {
                                throw new BlockLogicException("Error parsing boolean value of attribut UsableForTags!");
                            }

                            SetExpandoBlockAttribute("LibraryElementUsableForTags", usableForTags);
                        }

                        // Moves from the root element's attributes to its first child node, which
                        // the following Titles, Comments, InstanceDB and ExportVersion checks
                        // inspect.
                        reader.Read();

                        // Only normal imports read multilingual Titles and Comments child
                        // elements; unit-type imports have already taken their texts from the root
                        // attributes.
                        if (!isImportUnitType)
                        {
                            if (XmlNodeType.Element == reader.NodeType && "Titles" == reader.Name)
                            {
                                var titles = coreAttributes.Comment;

                                // Reads until the closing Titles element. Each Title element sets
                                // the text for its CultureName, and a title category is created
                                // and attached on first use if the text has none for this core
                                // object. new CultureInfo throws ArgumentNullException when
                                // CultureName is missing.
                                while (XmlNodeType.EndElement != reader.NodeType || !("Titles" == reader.Name))
                                {
                                    if ("Title" == reader.Name)
                                    {
                                        var titleCategory = titles.GetCategory(CoreObject);
                                        if (titleCategory == null)
                                        {
                                            titleCategory = CommentUtilities.GetOrCreateCategory(CoreObject.Context, false, null);
                                            titles.UseCategory(titleCategory);
                                        }

                                        titles[new CultureInfo(reader.GetAttribute("CultureName"))] = reader.GetAttribute("Text");
                                    }
                                    reader.Read();
                                }

                                // Steps past the closing Titles element before the titles object
                                // is assigned back, so the next check starts at the following
                                // sibling.
                                reader.Read();
                                // commit
                                coreAttributes.Comment = titles;
                            }

                            if (XmlNodeType.Element == reader.NodeType && "Comments" == reader.Name)
                            {
                                // Replaces any existing block comment with a new categorized text.
                                // Before each Comment text is stored, its culture is added to the
                                // project's used cultures if it is not yet in that list.
                                generalBlockSourceData.Comment = CommentUtilities.CreateCategorizedCoreText(CoreObject, true);

                                var procunAccess = CommentUtilities.GetCultureManager(CoreObject.Context);
                                while (XmlNodeType.EndElement != reader.NodeType || !("Comments" == reader.Name))
                                {
                                    if ("Comment" == reader.Name)
                                    {
                                        var cultureInfo = new CultureInfo(reader.GetAttribute("CultureName"));
                                        if (!procunAccess.IsUsedCulture(cultureInfo))
                                        {
                                            procunAccess.AddUsedCulture(cultureInfo);
                                        }

                                        generalBlockSourceData.Comment[new CultureInfo(reader.GetAttribute("CultureName"))] = reader.GetAttribute("Text");
                                    }
                                    reader.Read();
                                }

                                reader.Read();
                            }
                        }

                        // Copies only the non-empty InstanceDB attributes into the library DB
                        // expando attributes. The reader is not moved on here.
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
                            if (reader.MoveToAttribute("SystemBlockFolderName") && !String.IsNullOrEmpty(reader.Value))
                            {
                                SetExpandoBlockAttribute("LibraryDBSystemBlockFolder", reader.Value);
                            }
                        }

                        if (XmlNodeType.Element == reader.NodeType && "ExportVersion" == reader.Name)
                        {
                            // ReadElementContentAsString consumes the whole element and leaves the
                            // reader on the following node. Version validation runs only when
                            // flags is exactly ImportFlags.None, so any set import flag skips it.
                            string exportVersionAsString = reader.ReadElementContentAsString();

                            string assemblyVersion;
                            if (flags == ImportFlags.None && !ValidateAssemblyVersion(exportVersionAsString, out assemblyVersion))
                            {
                                throw new InvalidOperationException(
                                    "XML file with version " + exportVersionAsString + " can't be imported with assembly version " + assemblyVersion + ".");
                            }

                            // An empty ExportVersion element leaves exportVersion null, so no
                            // delayed upgrade runs after the loop.
                            if (string.IsNullOrEmpty(exportVersionAsString))
                            {
                                // old export (without versioning) has no ExportVersion tag => start import without upgrade from V11SP1 to V12 (new alignment)
                                continue;
                            }

                            // Only a non-empty version ends up here, and that later enables
                            // DoDelayedUpgradeIfNecessary.
                            exportVersion = BlockUtil.TransformXmlExportVersion(exportVersionAsString);
                        }
                        else
                        {
                            // import of old XML-files (without export version) allowed during V11.0 increment 6 only
                            string assemblyVersion;
                            // A missing ExportVersion element is validated with an empty version
                            // string, again only when flags is exactly ImportFlags.None.
                            if (flags == ImportFlags.None && !ValidateAssemblyVersion("", out assemblyVersion))
                            {
                                throw new InvalidOperationException("XML files without export version can only be imported with V11.0 increment 6. Current is " + assemblyVersion);
                            }
                        }

                        // Restarts the loop at the current node without reading further. This node
                        // is usually HEADER or another child that the branches below handle.
                        continue;
                    }
                }

                // Comments found outside the root element go into the block header per culture.
                // ReadString consumes each Comment's text and moves on, and any other node is
                // stepped over with Read.
                if (XmlNodeType.Element == reader.NodeType && "Comments" == reader.Name)
                {
                    var blockHeader = Header;
                    while (XmlNodeType.EndElement != reader.NodeType || !("Comments" == reader.Name))
                    {
                        if (XmlNodeType.Element == reader.NodeType && "Comment" == reader.Name)
                        {
                            var cultureInfo = new CultureInfo(reader.GetAttribute("CultureName"));
                            blockHeader.SetComment(reader.ReadString(), cultureInfo);
                        }
                        else
                        {
                            reader.Read();
                        }
                    }

                    reader.Read();
                }
                else if (XmlNodeType.Element == reader.NodeType && "Comment" == reader.Name)
                {
                    var blockHeader = Header;
                    while (XmlNodeType.EndElement != reader.NodeType || !("Comment" == reader.Name))
                    {
                        var cultureInfo = new CultureInfo(reader.GetAttribute("CultureName"));
                        blockHeader.SetComment(reader.ReadString(), cultureInfo);
                    }

                    reader.Read();
                }
                else if (XmlNodeType.Element == reader.NodeType && "HEADER" == reader.Name)
                {
                    ImportSubtype(reader, flags);

                    // The value is compared case-insensitively with true. Besides marking the core
                    // object, the flag triggers the failsafe create hook after the loop.
                    if (reader.MoveToAttribute("FailsafeCompliant") && reader.Value.ToLowerInvariant() == "true")
                    {
                        isHeaderFailSafe = true;

                        //Mark the UDT as failsafe
                        CoreObject.GetAttributeSet<IFailSafe>().IsFailsafeCompliant = true;
                    }

                    // The number is checked for uniqueness through the name service, using the
                    // attribute path of IGeneralBlockSourceData.Number, before it is assigned; a
                    // duplicate aborts the import. Convert.ToInt32 with base 10 throws
                    // FormatException for non-numeric text.
                    if (reader.MoveToAttribute("Number"))
                    {
                        // check, if this number is unique
                        string nameOfAttributeSetItemNumber = typeof (IGeneralBlockSourceData)
                                .FullName + ".Number";
                        int number = Convert.ToInt32(reader.Value, 10);

                        if (this.GetCommonService<INameService>(BlockWorkingContext).IsUniqueValue(
                                CoreObject, nameOfAttributeSetItemNumber, number, true)
                                .Return == ReturnCode.NotUnique)
                        {
                            throw new InvalidOperationException(
                                "The xml file contains UDT's with not unique number (Number=\"" + reader.Value +
                                "\")");
                        }

                        generalBlockSourceData.Number = number;                        
                        // Only in a normal import, and only when the block uses automatic
                        // numbering, is the type marked as preferably renumbered, so the imported
                        // number may later be replaced.
                        if ((flags & ImportFlags.ImportUnitTypes) == 0 && generalBlockSourceData.AutoNumber)
                        {
                            SetExpandoBlockAttribute("PreferablyRenumbered", true);
                        }
                    }

                    ImportSignatureMode(reader, flags);

                    if (reader.MoveToAttribute("Language"))
                    {
                        // The numeric language code is cast to ProgrammingLanguage and also kept
                        // as the LanguageId expando attribute declared in InitExpandInformation.
                        // For example, Language="2" stores enum value 2 and LanguageId 2.
                        generalBlockSourceData.BlockLanguage = (ProgrammingLanguage) Convert.ToInt32(reader.Value);
                        ExpandoInformation.SetAttribute("LanguageId",
                            Convert.ToInt32(reader.Value, 10));
                    }

                    ImportTimestamps(reader, flags);

                    if (reader.MoveToAttribute("OpnsCustomer"))
                    {
                        SetCoreExpandoBlockAttribute("OpnsCustomer", reader.Value);
                    }

                    if (reader.MoveToAttribute("LibraryConformance"))
                    {
                        // The integer is cast to LibraryConformanceState without a range check and
                        // written through a fresh provider. ExportXML writes the same integer
                        // form.
                        int val = Convert.ToInt32(reader.Value);
                        LibraryConformanceProvider.LibraryConformance = (LibraryConformanceState) val;
                    }

                    if (reader.MoveToAttribute("AlarmingRelevant"))
                    {
                        AlarmingRelevant = XmlConvert.ToBoolean(reader.Value);
                    }

                    // Unless AllowForceImport is set, protection is applied here already. The next
                    // node must then be EXTENDED_HEADER, otherwise the import fails; the reader
                    // stays on that element, so the next iteration handles it in the
                    // EXTENDED_HEADER branch.
                    if (isImportUnitType)
                    {
                        if ((flags & ImportFlags.AllowForceImport) != ImportFlags.AllowForceImport)
                        {
                            SetProtection(Automation.ObjectFrame.ProtectionMode.ReadWriteAllowed, null);
                        }

                        reader.Read();
                        if (XmlNodeType.Element != reader.NodeType || "EXTENDED_HEADER" != reader.Name)
                        {
                            throw new BlockLogicException("Missing EXTENDED_HEADER-node. Please specify it!");
                        }
                    }
                }
                else if (XmlNodeType.Element == reader.NodeType && "EXTENDED_HEADER" == reader.Name)
                {
                    Header.ImportExtendedHeader(reader, flags);
                }
                else if (XmlNodeType.Element == reader.NodeType && "Interface" == reader.Name)
                {
                    // The interface subtree is handed to the interface import as its own reader,
                    // and the outer reader then steps on past the Interface element.
                    XmlImportBlockInterface(reader.ReadSubtree(), flags, version, schemaValid, log);
                    reader.Read();
                }
                else if (XmlNodeType.Element == reader.NodeType && "AdditionalData" == reader.Name)
                {
                    // The helper first reads library type information at the AdditionalData
                    // element itself. Only if the element has content does the loop below scan its
                    // descendants.
                    var libraryTypeHelper = (ILibraryTypeHelperExpImportUpDownloadFacade)LibraryTypeHelperFacade.Instance;
                    libraryTypeHelper.ImportLibraryTypeInformation(reader, CoreObject);

                    // An empty or already closed AdditionalData element ends the reading loop
                    // right here; the steps after the loop still run.
                    if (reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement)
                    {
                        // The break leaves the main import loop, so any nodes after an empty
                        // AdditionalData element are not read; the follow-up steps after the loop
                        // still run.
                        break;
                    }

                    // AdditionalData einlesen
                    do
                    {
                        // Inside this do-while, continue jumps straight to the reader.Read()
                        // condition, so the opening AdditionalData node is skipped and the closing
                        // one ends the scan. Only IsUserLibraryElement nodes are passed to the
                        // helper.
                        if (reader.Name == "AdditionalData")
                        {
                            if (reader.NodeType == XmlNodeType.EndElement)
                            {
                                break;
                            }

                            continue;
                        }

                        if (reader.Name == "IsUserLibraryElement")
                        {
                            libraryTypeHelper.ImportLibraryTypeInformation(reader, CoreObject);
                        }
                    }
                    while (reader.Read());
                }
                else
                {
                    // Any node no branch recognises is skipped. When Read returns false at the end
                    // of the stream, the loop ends.
                    returnFlag = reader.Read();
                }
            }

            SetMakeBlock(false);

            // Unit-type imports end with ReadWriteAllowed protection whether or not
            // AllowForceImport was set, followed by the type create hook for unit import. Normal
            // imports instead set the comment access flags from the library instance lock state.
            if (isImportUnitType)
            {
                SetProtection(Automation.ObjectFrame.ProtectionMode.ReadWriteAllowed, null);
                ExecuteTypeCreateHook(HookingContext.UnitImport);
            }
            else
            {
                UpdateAllCoreTextAccessRights();
            }

            if (exportVersion != null)
            {
                DoDelayedUpgradeIfNecessary(flags, exportVersion);
            }

            // Runs only when the HEADER carried FailsafeCompliant set to true, and only after the
            // interface and other parts have been imported.
            if (isHeaderFailSafe)
            {
                //Execute the common failsafe onCreate hook - important to keep compatibility with datablocks and diagnostic blocks
                Siemens.Welrator.PlcLanguages.BlockLogic.BlockFactory.ExecuteFailsafeCreateHook(this);
            }
        }

        /// <summary>
        /// Uses the LibraryPartName expando attribute when it is a non-empty string. A missing,
        /// empty or non-string value falls back to Name.
        /// </summary>
        protected string LibraryPartName
        {
            get
            {
                var libraryPartName = ExpandoInformation.GetAttribute("LibraryPartName") as string;

                if (!string.IsNullOrEmpty(libraryPartName))
                {
                    return libraryPartName;
                }

                return Name;
            }
        }

        /// <summary>
        /// Writes the config object type name of the controller target. If the target lacks the
        /// IConfigBaseData attribute set, it throws instead of writing an empty element.
        /// </summary>
        private void ExportConfigObjectTypeName(XmlWriter xw)
        {
            var equipmentConfigBase = ControllerTarget.GetAttributeSet<IConfigBaseData>();

            if (equipmentConfigBase == null)
            {
                throw new BlockLogicException("Error getting attributset HwConfiguration.Model.IConfigBaseData from CoreObject of Type '" + ControllerTarget.GetType() + "'!");

            }

            var configObjectTypeName = equipmentConfigBase.ConfigObjectTypeName;
            xw.WriteStartElement("ConfigObjectTypeName");
            xw.WriteAttributeString("Value", configObjectTypeName);
            xw.WriteEndElement();
        }

        /// <summary>
        /// Serializes this type a second time with ExportFlags.BlockForInstance into a separate
        /// string and embeds it as CDATA inside a Code element. The inner writer is disposed before
        /// the builder is read, so its buffered output is flushed into the string.
        /// </summary>
        private void ExportCode(XmlWriter xw)
        {
            var stringBuilder = new StringBuilder(1024);
            using (var xmlWriter = XmlWriter.Create(stringBuilder))
            {
                ExportXML(xmlWriter, ExportFlags.BlockForInstance);
            }

            xw.WriteStartElement("Code");
            xw.WriteCData(stringBuilder.ToString());
            xw.WriteEndElement();
        }

        /// <summary>
        /// Writes Archive, then Storage containing the config type name followed by the code, then
        /// closes both elements in reverse order. A null writer is rejected before any element is
        /// started.
        /// </summary>
        protected void ExportLibaryArchivXML(XmlWriter xw)
        {
            if (xw == null)
            {
                throw new ArgumentNullException("xw", "A valid, non null XmlWriter has to be specified!");
            }

            xw.WriteStartElement("Archive");

            xw.WriteStartElement("Storage");
            ExportConfigObjectTypeName(xw);
            ExportCode(xw);
            xw.WriteEndElement();

            xw.WriteEndElement();
        }

        /// <summary>
        /// With UnitType or CreateUnitTypeChild set, writes the unit-type form and returns.
        /// Otherwise it writes the normal root element with the unit, name, namespace, timestamps,
        /// title, comment, HEADER, extended header, interface and, for user library types,
        /// AdditionalData.
        /// </summary>
        protected override void ExportXML(XmlWriter xw, ExportFlags flags)
        {
            if (xw == null)
            {
                throw new ArgumentNullException("xw");
            }

            if ((flags & (ExportFlags.UnitType | ExportFlags.CreateUnitTypeChild)) != 0)
            {
                // export for unittype
                AssertBlockIsNotInUnit();

                xw.WriteStartElement("S7USERDATATYPE");
                xw.WriteAttributeString("Name", LibraryPartName);
                xw.WriteAttributeString("Modified", XmlConvert.ToString(CoreAttributes.ModifiedTime, XmlDateTimeSerializationMode.Utc));
                xw.WriteAttributeString("Title", Header.Title);
                // Written only when the attribute exists and is not zero. The long cast requires
                // that the stored value is a boxed long, which ImportXML ensures.
                if (GetExpandoBlockAttribute("BlockLanguageLevel") != null && (long)GetExpandoBlockAttribute("BlockLanguageLevel") != 0)
                {
                    xw.WriteAttributeString("BlockLanguageLevel", GetExpandoBlockAttribute("BlockLanguageLevel").ToString());
                }
                // Written only when true, as lowercase true. A missing attribute on import leaves
                // the expando attribute unset, which this check treats as false.
                if (GetExpandoBlockAttribute("LibraryElementUsableForTags") != null && (bool)GetExpandoBlockAttribute("LibraryElementUsableForTags"))
                {
                    xw.WriteAttributeString("UsableForTags", GetExpandoBlockAttribute("LibraryElementUsableForTags").ToString().ToLowerInvariant());
                }

                ExportLibrarySpecificXml(xw);

                // The unit-type HEADER is smaller than the normal one: a fixed Type of UDT,
                // number, interface timestamp, symbolic access and alarming flag. Booleans are
                // lowercased so they parse back as XML booleans.
                xw.WriteStartElement("HEADER");
                xw.WriteAttributeString("Type", "UDT");
                xw.WriteAttributeString("Number", Number.ToString());
                xw.WriteAttributeString("InterfaceModified", XmlConvert.ToString(TimestampData.InterfaceModified, XmlDateTimeSerializationMode.Utc));
                bool onlySymbolicAccessFlag = GeneralBlockSourceData.OnlySymbolicAccess;
                xw.WriteAttributeString("OnlySymbolicAccess", onlySymbolicAccessFlag.ToString().ToLowerInvariant());
                xw.WriteAttributeString("AlarmingRelevant", AlarmingRelevant.ToString().ToLowerInvariant());
                xw.WriteEndElement();

                Header.ExportExtendedHeader(xw);

                // The interface is always exported as a unit-type child here, whichever of the two
                // unit flags the caller passed.
                XmlExportBlockInterface(xw, ExportFlags.CreateUnitTypeChild);

                ExportLibaryArchivXML(xw);

                xw.WriteEndElement();
                // Returning here keeps the normal export below from also being written.
                return;
            }

            // normal export:
            xw.WriteStartElement("S7TYPE");

            // Unit and Access
            var unitCodeElement = UnitCodeElement;
            // Unit and Access are written only when the type belongs to a unit.
            if (unitCodeElement != null)
            {
                xw.WriteAttributeString("Unit", unitCodeElement.Unit.Name);
                xw.WriteAttributeString("Access", unitCodeElement.AccessQualifier.ToString());
            }
            xw.WriteAttributeString("Name", Name);

            ExportNamespaceUsageData(xw);
            // The normal export takes the Modified time from TimestampData, while the unit-type
            // branch uses CoreAttributes.ModifiedTime. On import the value is written back to
            // three TimestampData timestamps.
            xw.WriteAttributeString("Modified", XmlConvert.ToString(TimestampData.Modified, XmlDateTimeSerializationMode.Utc));

            // OpnsCustomer is read directly from the core object's expando attributes, the same
            // place SetCoreExpandoBlockAttribute writes it during import.
            var libraryConform = CoreObject.GetExpandoAttribute<object>("OpnsCustomer");
            if (libraryConform != null)
            {
                xw.WriteAttributeString("OpnsCustomer", libraryConform.ToString());
            }

            if (GetExpandoBlockAttribute("LibraryElementUsableForTags") != null && (bool)GetExpandoBlockAttribute("LibraryElementUsableForTags"))
            {
                xw.WriteAttributeString("UsableForTags", GetExpandoBlockAttribute("LibraryElementUsableForTags").ToString().ToLowerInvariant());
            }

            Header.ExportTitleAndComment(xw);

            ExportCurrentProjectVersion(xw);

            // Block Header:
            xw.WriteStartElement("HEADER");

            xw.WriteAttributeString("Subtype", CoreAttributes.Subtype);

            // Written only when true, matching the import, which acts only on the value true.
            if (CoreObject.GetAttributeSet<IFailSafe>().IsFailsafeCompliant)
            {
                xw.WriteAttributeString("FailsafeCompliant", "true");
            }

            xw.WriteAttributeString("Number", Number.ToString());

            ExportSignatureMode(xw, flags);

            xw.WriteAttributeString("InterfaceModified", XmlConvert.ToString(TimestampData.InterfaceModified, XmlDateTimeSerializationMode.Utc));
            xw.WriteAttributeString("OMSpTypeModified", XmlConvert.ToString(TimestampData.OMSpTypeModified, XmlDateTimeSerializationMode.Utc));

            // Exported as the integer value of the enum, which ImportXML casts back unchecked.
            var libraryConformance = (int) LibraryConformanceProvider.LibraryConformance;
            xw.WriteAttributeString("LibraryConformance", libraryConformance.ToString());

            xw.WriteEndElement();

            Header.ExportExtendedHeader(xw);

            // interface
            XmlExportBlockInterface(xw, flags);

            // AdditionalData is written only for user library types; ImportXML reads it back
            // through the same helper.
            if (((ILibraryTypeHelperCommonFacade)LibraryTypeHelperFacade.Instance).IsUserLibraryType(CoreObject))
            {
                xw.WriteStartElement("AdditionalData");
                ((ILibraryTypeHelperExpImportUpDownloadFacade)LibraryTypeHelperFacade.Instance).ExportLibraryTypeInformation(ExportMode.COMMON, CoreObject, xw);
                xw.WriteEndElement();
            }

            xw.WriteEndElement();
        }
        /// <summary>
        /// Throws when the type is assigned to a unit other than the default unit. Types without a
        /// unit code element pass.
        /// </summary>
        private void AssertBlockIsNotInUnit()
        {
            var unitCodeElement = UnitCodeElement;
            if (unitCodeElement != null && !unitCodeElement.Unit.IsDefaultUnit)
            {
                throw new BlockLogicException("Units in SysLib-export?");
            }
        }

        /// <summary>
        /// The title in the core attributes and the block comment become read-only exactly when the
        /// type is a locked instance of a library user type, and writable otherwise.
        /// </summary>
        public void UpdateAllCoreTextAccessRights()
        {
            var readOnly = IsLockedInstanceOfLibraryUserType;

            CommentUtilities.SetCommentAccessFlags(CoreAttributes, readOnly);
            CommentUtilities.SetCommentAccessFlags(GeneralBlockSourceData.Comment, readOnly);
        }

        #endregion
        #region object naming

        /// <summary>
        /// Renaming goes through the namespace entity resolved by the protected GetService
        /// override; when none is available it throws BlockLogicException instead of changing the
        /// name directly.
        /// </summary>
        public override void SetEntityName(string name)
        {
            var namespaceEntity = GetService(typeof (INamespaceEntity)) as INamespaceEntity;
            if (namespaceEntity == null)
            {
                throw new BlockLogicException("Could not retrieve INamespaceEntity implementation for block");
            }

            namespaceEntity.SetEntityName(name);
        }

        #endregion

        /// <summary>
        /// The base check runs first, and any restriction it reports is returned with its message
        /// unchanged. Otherwise, when the classifier says the type is not supported on the current
        /// PLC, the message is taken from the unsupported-reason property adapter or created as a
        /// feedback message naming this type, and opening is prohibited.
        /// </summary>
        protected override ProhibitedActions UpdateSupportState(out IMessageCell message)
        {
            var prohibitedActions = base.UpdateSupportState(out message);

            if (prohibitedActions != ProhibitedActions.None)
            {
                return prohibitedActions;
            }

            if (this.GetCommonService<IClassifier>(BlockWorkingContext).HasDomainProperty(CoreObject, "PlcSupported") == ClassifierResult.False)
            {
                var plcSupportedPropertyAdapter = CoreObject.TryGetPropertyAdapter("PlcLanguages.BlockLogic.PLCDatatype.IsBlockUnsupportedReason");
                message = plcSupportedPropertyAdapter?.PropertyValue as IMessageCell;

                if (message == null)
                {
                    var feedbackService = this.GetCommonService<IFeedbackService>(BlockWorkingContext);
                    var messageCellParameters = new MessageCellParameters(StandardLocationNavigator.SelectInPNV(this), new object[] {Name});
                    message = feedbackService.CreateMessageCell("FeedbackBlocklogic", "BL_OBJECT_NOT_SUPPORTED_IN_PLC", null, messageCellParameters);
                }

                DetailedSupportInformation = "region check failsafe property - the datatype is not supported on the current target";
                return ProhibitedActions.OpenMode;
            }

            return ProhibitedActions.None;
        }

        /// <summary>
        /// Loads the ident consistency manager by its DLC id and passes this object twice, once as
        /// the data type and once in a second role of the provider.
        /// </summary>
        protected override OpenModeProviderBase CreateOpenModeProvider()
        {
            var identConsistencyManager = BlockWorkingContext.DlcManager.LoadByDlcId<IIdentConsistencyManager>(DlcIds.Iecpl.Frame.IdentConsistencyManager);
            return new UserDatatypeOpenModeProvider(this, identConsistencyManager, this);
        }

        /// <summary>
        /// Only INamespaceEntity is redirected to the generic service lookup; every other type goes
        /// to the base class.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            if (serviceType == typeof(INamespaceEntity))
            {
                return this.GetService<INamespaceEntity>();
            }

            return base.GetService(serviceType);
        }

        #region Event

        public event EventHandler<EventArgs> SupportStateChanged;

        /// <summary>
        /// Raises SupportStateChanged after the base invalidation. The handler is copied to a local
        /// first, so an unsubscribe between the null check and the call cannot cause a
        /// NullReferenceException.
        /// </summary>
        public override void Invalidate()
        {
            base.Invalidate();
            var handler = SupportStateChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        #region IPropertyDirectAccess Members

        /// <summary>
        /// Sets a property without creating an undoable command. A null value is ignored entirely,
        /// and so are unknown attribute names. The MLC mapper is resolved up front, although only
        /// the Title and Comment cases use it.
        /// </summary>
        void IPropertyDirectAccess.SetValueWithoutCommand(string attribute, object value)
        {
            if (value == null)
            {
                return;
            }

            var mlcMapper = CoreObject.GetWorkingContext().DlcResolver.Get<IMlcEnvironmentFactory>().GetMlcMapper(CoreObject.GetWorkingContext(), CoreObject);

            string stringValue = value as string;
            int number;
            ChangeState oldChangeState;

            switch (attribute)
            {
                case "Name":
                    // For a type in a non-default unit, the name is compared with and set on the
                    // namespace entity; otherwise it is compared with Name and set through
                    // SetEntityName. In both cases an unchanged or non-string value leaves
                    // everything as it was.
                    if (UnitCodeElement != null && !UnitCodeElement.Unit.IsDefaultUnit)
                    {
                        var nameSpace = this.GetService<INamespaceEntity>();

                        if (stringValue != null && stringValue != nameSpace.EntityName)
                        {
                            nameSpace.SetEntityName(stringValue);
                        }
                    }
                    else if (stringValue != null && stringValue != Name)
                    {
                        SetEntityName(stringValue);
                    }

                    break;

                case "Title":
                    if (stringValue != null && Header.Title != stringValue)
                    {
                        Header.Title = stringValue;
                    }

                    // The MLC context for the title is marked changed even when the title was not
                    // changed or the value was not a string.
                    if (mlcMapper != null)
                    {
                        mlcMapper.Create("S7_BlockTitle", MlcContextType.Changed);
                    }

                    break;
                case "Comment":
                    if (stringValue != null && Header.Comment != stringValue)
                    {
                        Header.Comment = stringValue;
                    }

                    if (mlcMapper != null)
                    {
                        mlcMapper.Create("S7_BlockComment", MlcContextType.Changed);
                    }

                    break;
                case "XMLInterface":
                    // A non-string value is ignored. The interface XML is imported only if the
                    // block interface offers the classic migration import service.
                    if (stringValue == null)
                    {
                        break;
                    }

                    var classicMigrationImport = BlockInterface.GetService<IClassicMigrationImport>();

                    if (classicMigrationImport != null)
                    {
                        classicMigrationImport.ImportInterface(stringValue);
                    }

                    break;
                case "Number":
                    // Accepts a boxed int or a numeric string; int.Parse throws FormatException
                    // for non-numeric text, and any other value type returns without a change. For
                    // example, "12" when Number is already 12 changes nothing.
                    if (value is int)
                    {
                        number = (int) value;
                    }
                    else if (stringValue != null)
                    {
                        number = int.Parse(stringValue);
                    }
                    else
                    {
                        return;
                    }

                    if (number == Number)
                    {
                        break;
                    }

                    var deltaDisposable = Kind == BlockKind.DB ? TimeStamps.LockoutChanges() : null;
                    // The change state is captured before Number is assigned, so the compile
                    // artifacts are derived from the state the type had before this direct write.
                    oldChangeState = CurrentChangeState;
                    Number = number;
                    // Hier muss selbst nachgestuert werden, weil der direkte Zugriff ohne Command theoretisch 
                    // den Changestate überschreiben kann, was ein ziemlich bescheuertes Verhalten wäre.
                    GeneralBlockSourceData.CompileArtifacts = oldChangeState.ToCompileNeededFor();

                    if (deltaDisposable != null)
                    {
                        deltaDisposable.Dispose();
                    }

                    break;
            }
        }

        #endregion IPropertyDirectAccess Members

        /// <summary>
        /// PropertyChanged subscribers receive only the attribute name, while the property adapter
        /// dictionary receives both names. The dictionary comes from the PropertyAdapterDictionary
        /// getter, so nothing is forwarded until a dictionary has been created.
        /// </summary>
        protected void FirePropertyChangedEvent(string attributeSetName, string attributeName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(attributeName);
            }

            var propertyAdapterDictionary = PropertyAdapterDictionary;

            if (propertyAdapterDictionary != null)
            {
                propertyAdapterDictionary.FirePropertyChangedEvent(attributeSetName, attributeName);
            }
        }

        /// <summary>
        /// Adds up the estimated load memory: the name in UTF-16, a fixed 21 bytes, the
        /// sparse-array sizes of the title, comment and line-comment IFR values, the interface
        /// description length, and the compressed ES ident when one exists. For example, the name
        /// Motor contributes 10 bytes, giving 31 before the IFR parts. Every IFR value is disposed
        /// right after its size is read.
        /// </summary>
        private long CalculateLoadMemoryLength()
        {
            long result = 0;

            IFRManager ifrMan = IFRManager.Create(BlockWorkingContext);
            if (!string.IsNullOrEmpty(Name))
            {
                result += Encoding.Unicode.GetByteCount(Name); // Name des UDT's auf der SPS wird in UTF-16 abgelegt
            }
            result += 21; // Interne Länge zur Doppelwortausrichtung
            using (Value blockTitle = ifrMan.GetIfrForBlockTitle(this, ScalarValueType.Utf16))
            {
                result += blockTitle.SparseArrayGetSize(); // Size of Blocktitle in IFR
            }
            using (Value blockComment = ifrMan.GetIfrForBlockComment(this,
                                                                     ScalarValueType.Utf16))
            {
                result += blockComment.SparseArrayGetSize(); // Size of Blockcomment in IFR
            }
            result += ifrMan.GetIFRForInterfaceDescription(this).Length; // Size of Interface in IFR
            using (Value lineComments = ifrMan.GetIfrForLineComments(this,
                                                                     ScalarValueType.Utf16))
            {
                result += lineComments.SparseArrayGetSize(); // Size of Normalcomments in IFR
            }
            var byteArray = OmsPlusBlockUtilities2.GetIdentES(this, CoreObject);

            if (byteArray != null)
            {
                result += ifrMan.CompressByteArray(DictTypes.IdentES, byteArray).Length; // Size of ES-Ident in IFR
            }
            return result;
        }

        #region Implementierung BackendIntegrationHandling.BLDataType

        /// <summary>
        /// When true, OnModelChanged skips FireWriteNotification for committed attribute changes;
        /// undo notifications are still forwarded.
        /// </summary>
        protected bool SuspendWriteNotifications
        {
            get
            {
                return m_SuspendWriteNotifications;
            }
            set
            {
                m_SuspendWriteNotifications = value;
            }
        }

        protected EventHandler ExtenderObjectChangedHandler
        {
            get
            {
                return m_ExtenderObjectChangedHandler;
            }
            set
            {
                m_ExtenderObjectChangedHandler = value;
            }
        }

        protected EventHandler ForwarderObjectChangedHandler
        {
            get
            {
                return m_ForwarderObjectChangedHandler;
            }
            set
            {
                m_ForwarderObjectChangedHandler = value;
            }
        }

        /// <summary>
        /// Holds the config type name that XmlNode last built its description for; a different
        /// current value discards the cached description.
        /// </summary>
        protected string TargetConfigTypeName
        {
            get
            {
                return m_TargetConfigTypeName;
            }
            set
            {
                m_TargetConfigTypeName = value;
            }
        }

        /// <summary>
        /// Cleans up only once, guarded by m_Disposed: it flushes pending business logic first,
        /// then releases the property adapter dictionary, the body ident manager, the interface
        /// business logic (disposed, then reset), the data type factory, the type instance state
        /// and the block service. base.Dispose is called on every call, including repeated ones.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                if (disposing)
                {
                    ((IBusinessLogicFlush)CoreObject).Flush();

                    ResetPropertyAdapterDictionary();

                    IecplObjectBase.DisposeBodyIdentManager(CoreObject);

                    // Businesslogik fuer Interface entsorgen bzw. zuruecksetzen.
                    if (CoreObject.HasBusinessLogic("BlockInterface.Factory"))
                    {
                        ((IDisposable)BlockInterface).Dispose();
                        CoreObject.ResetBusinessLogic("BlockInterface.Factory");
                    }
                    // Businesslogik fuer IecplDataType-Subfunktionalitaet entsorgen bzw. zuruecksetzen.
                    CoreObject.ResetBusinessLogic("Iecpl.BlockInterface.IBLDataTypeFactory");

                    if (m_CurrentTypeInstanceState != null)
                    {
                        m_CurrentTypeInstanceState.Dispose();
                        m_CurrentTypeInstanceState = null;
                    }

                    CoreObject.ResetBusinessLogic("PlcLanguages.BlockLogic.BlockService");
                }

                m_Disposed = true;
            }

            base.Dispose(disposing);
        }
        #endregion Implementierung BackendIntegrationHandling.BLDataType

        #region IConvertInstanceHook implementation

        /// <summary>
        /// Every conversion is accepted without inspecting the object or the conversion info.
        /// </summary>
        public bool OnConvert(ICoreObject objectToConvert, IConvertInfo conversionInfo)
        {
            return true;
        }

        #endregion

        #region Implementation of IBrowsableExtender

        /// <summary>
        /// For the block interface relation the collection holds the core object itself and uses
        /// the requested collection behaviour. Any other relation gives an empty collection with
        /// default behaviour. Filter, sorter and preload attributes are ignored.
        /// </summary>
        public IBrowsableCollection GetRelatedObjects(
            string relationName,
            IBrowsingFilter filter,
            IBrowsingSorter sorter,
            string[] preloadAttributes,
            BrowsableCollectionBehavior collectionBehavior)
        {
            if (relationName == "PlcLanguages.BlockLogic.BlockInterface")
            {
                var bLDataTypeInterfaceBrowsableCollection = new BrowsableCollection(collectionBehavior);
                bLDataTypeInterfaceBrowsableCollection.Add((IBrowsable)CoreObject);

                return bLDataTypeInterfaceBrowsableCollection;
            }

            return new BrowsableCollection();
        }

        #endregion
        #region IInitializeHook Member

        /// <summary>
        /// Does nothing in the RemovePctOnActivation operation context; otherwise it applies the
        /// custom initializers from the parameters.
        /// </summary>
        public virtual void OnInitialize(ICoreObject obj, IInitializeParams initParams)
        {
            if (GlobalContext.CurrentContext == OperationContext.RemovePctOnActivation)
            {
                return;
            }

            InitializeObjectFromInitializer(obj, initParams);
        }

        /// <summary>
        /// A collection of initializers is checked first, so an object that is both a collection
        /// and a single initializer is treated as a collection. Null parameters or an initializer
        /// of any other type leave the object unchanged.
        /// </summary>
        protected virtual void InitializeObjectFromInitializer(ICoreObject obj, IInitializeParams initParams)
        {
            var customInitializer = (initParams != null) ? initParams.CustomInitializer : null;

            if (customInitializer is IEnumerable<ICustomObjectInitializer>)
            {
                InitializeObjectFromInitializer(obj, (IEnumerable<ICustomObjectInitializer>)customInitializer);
            }
            else if (customInitializer is ICustomObjectInitializer)
            {
                ((ICustomObjectInitializer)customInitializer).Initialize(obj);
            }
        }

        /// <summary>
        /// Applies the initializers one after another in enumeration order to the same core object.
        /// </summary>
        protected static void InitializeObjectFromInitializer(ICoreObject obj, IEnumerable<ICustomObjectInitializer> initializerEnum)
        {
            foreach (var init in initializerEnum)
            {
                init.Initialize(obj);
            }
        }

        #endregion

        #region IServiceProvider Member

        /// <summary>
        /// Checks the requested type in a fixed order. Namespace entities, uniqueness validators
        /// and document providers are newly created on every request, and the namespace entity may
        /// be null. Unmatched types go to the attribute provider implementor and then to the base
        /// class.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(ICoreObject))
            {
                return this.CoreObject;
            }

            if (serviceType == typeof(IPropertyContainer))
            {
                return this.CoreObject.GetCoreService(serviceType);
            }

            if (serviceType == typeof(IPropertyContainerExtender))
            {
                return this;
            }

            if (serviceType == typeof(IPropertyContainerForwarder))
            {
                return this;
            }

            if (serviceType == typeof(IBusinessLogicNotification))
            {
                return this;
            }

            if (serviceType == typeof(IBLDataType))
            {
                return this.CoreObject.GetService<IBLDataType>();
            }

            if (serviceType == typeof(IDocumentProvider))
            {
                return new UdtDocumentProvider(CoreObject);
            }

            if (serviceType == typeof(INamespaceEntity))
            {
                return GetUdtNamespaceEntity();
            }

            if (serviceType == typeof(IUniquenessValidator))
            {
                return GetUniquenessValidator();
            }

            return AttributeProviderImplementor.TryGetInstance(this, serviceType) ?? base.GetService(serviceType);
        }

        #endregion

        #region Implemenation interface ICommandTarget

        string ICommandTarget.CreateMacro(ICommand command)
        {
            return null;
        }

        /// <summary>
        /// Handles only Common.SetProperty, and only the first non-null string among the Name,
        /// Title and Comment arguments is applied, so one command changes a single property.
        /// Everything else, including a SetProperty without any of these strings, returns
        /// Unsupported.
        /// </summary>
        CommandResult ICommandTarget.Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // set commands
            if (command.CommandID == "Common.SetProperty")
            {
                string propertyValue = command.Arguments["Name"] as string;
                if (propertyValue != null)
                {
                    this.SetEntityName(propertyValue);
                    return new CommandResult(CommandReturnCodes.Okay);
                }

                propertyValue = command.Arguments["Title"] as string;
                if (propertyValue != null)
                {
                    this.Header.SetTitle(propertyValue);
                    return new CommandResult(CommandReturnCodes.Okay);
                }

                propertyValue = command.Arguments["Comment"] as string;
                if (propertyValue != null)
                {
                    this.Header.SetComment(propertyValue);
                    return new CommandResult(CommandReturnCodes.Okay);
                }
            }

            // unknown command
            return new CommandResult(CommandReturnCodes.Unsupported);
        }

        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
        }

        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.NoUndo;
        }

        /// <summary>
        /// Always false, so this target never claims commands by itself.
        /// </summary>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            return false;
        }

        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            return false;
        }

        #endregion

        #region Implemention of IPvcContentDescriptionEx

        /// <summary>
        /// Returns the cached property page description, discarding it when the core object is
        /// gone, when the PLC's config type name changes, or, for offline objects, when the user
        /// library edit state changes. A discarded description is rebuilt from the factory on the
        /// next access.
        /// </summary>
        public System.Xml.XmlNode XmlNode
        {
            get
            {
                if (CoreObject == null)
                {
                    m_PropertyPageDescription = null;
                    return null;
                }

                // The direct cast throws InvalidCastException if VersionInfo has another type;
                // only a null VersionInfo gives a null config name, which is compared like any
                // other value.
                var currentConfig = ((VelvoTroVersionInfoAllPlcs)PLC.VersionInfo)?.ConfigTypeName;

                if (TargetConfigTypeName != currentConfig)
                {
                    TargetConfigTypeName = currentConfig;
                    m_PropertyPageDescription = null;
                }

                if (!IsOnlineObject)
                {
                    // Reset cached propertypage description if the user library is put into test mode or ended.
                    if (HasUserLibEditStateChanged(CoreObject, ref m_LastLibInTestState))
                        m_PropertyPageDescription = null;
                }

                if (m_PropertyPageDescription == null)
                {
                    m_PropertyPageDescription = PvcContentDescriptionFactory.GetUdtPvcXmlDescription(this);
                }
                return m_PropertyPageDescription;
            }
        }

        /// <summary>
        /// Encodes the library state as 0 (not an instance, or not an enabled library type), 2 (the
        /// library version is in work) or 1 (any other instance), stores it in stateMemory and
        /// returns whether it differs from the previous value. For example, a stored 0 followed by
        /// an instance that is not in work gives 1 and returns true.
        /// </summary>
        private static bool HasUserLibEditStateChanged(ICoreObject coreObj, ref int stateMemory)
        {
            var oldStateMemory = stateMemory;

            // is the block instance controlled?
            var isInstanceCoreObj = coreObj.GetLinkedObject(SWObjectData.IsInstanceOf);
            if (isInstanceCoreObj == null || !LibraryTypeHelper.EnabledCoreObjectType(coreObj, out _))
            {
                stateMemory = 0;
                return !(oldStateMemory == stateMemory);
            }

            // handle the instance controlled blocks versions
            var automaticVersionObj = IecplLibraryTypeHelper.GetVersionObjectForCoreObjectInLibrary(isInstanceCoreObj, true);
            if (automaticVersionObj != null && automaticVersionObj.IsInWork())
                stateMemory = 2;
            else
                // actually, we do not know here for certain that this coreobject has an automatic version...
                stateMemory = 1;
            return !(oldStateMemory == stateMemory);
        }
        #endregion

        #region Implementation of IPvcContentDescriptionEx

        /// <summary>
        /// The factory may create or replace m_CallbackProviderInstances through the ref parameter.
        /// A null result returns null; otherwise the dictionary is returned as is if it already
        /// implements IReadOnlyDictionary, or wrapped in a ReadOnlyDictionary.
        /// </summary>
        IReadOnlyDictionary<string, object> IPvcContentDescriptionEx.CreateTargetObjects(IWorkingContext uiWorkingContext, PropertyPageConfiguration propertyPageConfiguration)
        {
            PvcContentDescriptionFactory.GetUdtPvcCallbackHandler(this, uiWorkingContext, ref m_CallbackProviderInstances);

            if (m_CallbackProviderInstances == null)
            {
                return null;
            }

            return m_CallbackProviderInstances as IReadOnlyDictionary<string, object>
                   ?? new ReadOnlyDictionary<string, object>(m_CallbackProviderInstances);
        }

        /// <summary>
        /// Clears both caches, so the next XmlNode access rebuilds the description and the next
        /// CreateTargetObjects call passes null to the factory.
        /// </summary>
        void IInternalUserDataType.ResetPropertyPageDescription()
        {
            m_PropertyPageDescription = null;
            m_CallbackProviderInstances = null;
        }

        #endregion

        #region IBusinessLogicNotification

        /// <summary>
        /// Ignores notifications during RemovePctOnActivation and any that carry none of the
        /// created, changed or link-changed flags. For this object's changes it handles deletion
        /// first, then tag link changes on committed notifications, then attribute changes per
        /// notification type.
        /// </summary>
        void IBusinessLogicNotification.OnModelChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            if (GlobalContext.CurrentContext == OperationContext.RemovePctOnActivation)
            {
                return;
            }

            var relevantChangeTypes = ModelChangeTypes.Created | ModelChangeTypes.Changed | ModelChangeTypes.LinksChanged;
            if ((modelChangeTypes & relevantChangeTypes) == ModelChangeTypes.None)
            {
                return;
            }

            // ModelChanges can't be null in this case because they were declared as "in" parameter in METAEngine interface
            if (modelChanges == null)
            {
                throw new ArgumentNullException("modelChanges");
            }

            // On deletion the event is fired before Dispose, and the method returns so no link or
            // attribute handling runs on a disposed object.
            IObjectChanges objectChanges = modelChanges.GetObjectChanges(CoreObject.Id);

            if (objectChanges.IsDeleted)
            {
                FireBlockDeletedEvent();
                Dispose();
                return;
            }

            // Only committed link changes to tag objects are handled. For an added link, offsets
            // are recalculated first if the object is not a TRef and its offsets are invalid, then
            // the type ids are copied to the tag; a removed link clears them, but only when the
            // object is not a TRef.
            if (notificationType == NotificationType.CommittedNotification && objectChanges.IsLinksChanged)
            {
                foreach (ILinkChange linkChange in objectChanges.GetChangedLinks())
                {
                    if (linkChange.LinkDestination.IsExactTypeOf(EAMTZTagData.TypeId))
                    {
                        if (linkChange.IsAdded)
                        {
                            if ((! CoreObject.IsTRef) && (! TimeStamps.OffsetsValid))
                            {
                                BlockInterface.CalculateOffsets();
                            }

                            AddSystemTypeLinkToTag(linkChange);
                        }
                        else if (linkChange.IsRemoved && (! CoreObject.IsTRef))
                        {
                            RemoveSystemTypeLinkFromTag(linkChange);
                        }
                    }
                }
            }

            if (objectChanges.IsAttributesChanged)
            {
                foreach (IAttributeChange attributeChange in objectChanges.GetChangedAttributes())
                {
                    switch (notificationType)
                    {
                        case NotificationType.CommittedNotification:
                            // For an online type, an own compare state of NotYetCompared is
                            // replaced by a fresh comparison result, and the break then skips the
                            // write notification for this change. The loop continues with the next
                            // attribute.
                            if (IsOnlineObject && attributeChange.AttributeName == "OwnCompareState" && !CoreObject.IsDeleted)
                            {
                                // Set compare state explicitly for online Datatype
                                var onlineDataAttrSet = CoreObject.GetAttributeSet<IOnlineObjectData>();

                                if (onlineDataAttrSet.OwnCompareState == Automation.DomainModel.OnlineCompareState.NotYetCompared)
                                {
                                    OnlineCompareState compareState = IECPLCompareManager.Compare(CoreObject).OnlineCompareState;
                                    onlineDataAttrSet.OwnCompareState = compareState;
                                    break;
                                }
                            }

                            if(!SuspendWriteNotifications)
                                FireWriteNotification(attributeChange);

                            break;

                        // Undo notifications are always forwarded, regardless of
                        // SuspendWriteNotifications and of the attribute set.
                        case NotificationType.UndoNotification:
                            FireUpdateBLNotification(attributeChange);
                            break;
                    }
                }
            }
        }

        #endregion IBusinessLogicNotification Members

        #region Events

        /// <summary>
        /// Add ignores null and any delegate already present in the invocation list (found by
        /// Array.IndexOf, which uses delegate equality), so each handler is registered at most
        /// once. Remove ignores null.
        /// </summary>
        protected event EventHandler ExtenderObjectChanged
        {
            add
            {
                if (value != null)
                {
                    if ((ExtenderObjectChangedHandler == null) ||
                        (Array.IndexOf(ExtenderObjectChangedHandler.GetInvocationList(), value) < 0))
                    {
                        ExtenderObjectChangedHandler = (EventHandler)Delegate.Combine
                            (ExtenderObjectChangedHandler, value);
                    }
                }
            }
            remove
            {
                if (value != null)
                {
                    ExtenderObjectChangedHandler = (EventHandler)Delegate.Remove
                        (ExtenderObjectChangedHandler, value);
                }
            }
        }

        /// <summary>
        /// Same rules as ExtenderObjectChanged: null and duplicate handlers are not added, and
        /// removing null does nothing.
        /// </summary>
        protected event EventHandler ForwarderObjectChanged
        {
            add
            {
                if (value != null)
                {
                    if ((ForwarderObjectChangedHandler == null) ||
                        (Array.IndexOf(ForwarderObjectChangedHandler.GetInvocationList(), value) < 0))
                    {
                        ForwarderObjectChangedHandler =
                            (EventHandler)Delegate.Combine(ForwarderObjectChangedHandler, value);
                    }
                }
            }
            remove
            {
                if (value != null)
                {
                    ForwarderObjectChangedHandler = (EventHandler)Delegate.Remove
                        (ForwarderObjectChangedHandler, value);
                }
            }
        }

        /// <summary>
        /// Forwards only changes to the ITimestampData attribute set, compared by its short name
        /// while the full name is passed on. The block-modified event is skipped when BlockFactory
        /// is null.
        /// </summary>
        protected virtual void FireWriteNotification(IAttributeChange attributeChange)
        {
            if (attributeChange.AttributeSetInfo.Name != "ITimestampData")
            {
                return;
            }

            FirePropertyChangedEvent(attributeChange.AttributeSetInfo.FullName, attributeChange.AttributeName);
            BlockFactory?.InvokeBlockModifiedEvent(ControllerTarget, CoreObject, BlockClass.Datatype, attributeChange.AttributeSetInfo.FullName, attributeChange.AttributeName);
        }

        /// <summary>
        /// Unlike FireWriteNotification, forwards every attribute change without filtering on the
        /// attribute set.
        /// </summary>
        private void FireUpdateBLNotification(IAttributeChange attributeChange)
        {
            FirePropertyChangedEvent(attributeChange.AttributeSetInfo.FullName, attributeChange.AttributeName);
            BlockFactory?.InvokeBlockModifiedEvent(ControllerTarget, CoreObject, BlockClass.Datatype, attributeChange.AttributeSetInfo.FullName, attributeChange.AttributeName);
        }

        #endregion Events

        #region tag type reference link

        /// <summary>
        /// Writes the type object id and version id into the tag's expando attributes, but only
        /// when the type attribute set exists and carries a version id.
        /// </summary>
        private void AddSystemTypeLinkToTag(ILinkChange linkChange)
        {
            ICoreObject destinationTagObject = linkChange.LinkDestination;
            var typeAttributeSet = CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();

            if (typeAttributeSet != null && typeAttributeSet.VersionId != Guid.Empty)
            {
                IGenericAttributeSet destinationTagCollection = destinationTagObject.GetExpandoAttributes();

                destinationTagCollection.SetAttribute("Siemens.Simatic.Lang.SystemType.TypeObjectId", typeAttributeSet.TypeObjectId);
                destinationTagCollection.SetAttribute("Siemens.Simatic.Lang.SystemType.VersionId", typeAttributeSet.VersionId);
            }
        }

        /// <summary>
        /// Tags that are deleted or being deleted are left alone; otherwise both type id attributes
        /// on the tag are set to null.
        /// </summary>
        private static void RemoveSystemTypeLinkFromTag(ILinkChange linkChange)
        {
            ICoreObject sourceTagObject = linkChange.LinkDestination;

            if (sourceTagObject.IsDeleted || sourceTagObject.IsDeleting)
            {
                return;
            }

            IGenericAttributeSet su = sourceTagObject.GetExpandoAttributes();

            su.SetAttribute("Siemens.Simatic.Lang.SystemType.TypeObjectId", null);
            su.SetAttribute("Siemens.Simatic.Lang.SystemType.VersionId", null);
        }

        #endregion

        /// <summary>
        /// Returns null when the working context has no name service; otherwise a new validator is
        /// built on every call.
        /// </summary>
        private Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint.IUniquenessValidator GetUniquenessValidator()
        {
            var nameService = BlockWorkingContext.GetCommonService<INameService>();

            if (nameService != null)
            {
                return new UserDataTypeUniquenessValidator(this, nameService);
            }

            return null;
        }
        /// <summary>
        /// Returns null for a missing, TRef, deleted or deleting core object. The data access
        /// variant depends on whether the PLC environment is a type library, and the notification
        /// strategy on whether the core object is an online user type.
        /// </summary>
        private INamespaceEntity GetUdtNamespaceEntity()
        {
            if (CoreObject == null || CoreObject.IsTRef || CoreObject.IsDeleted || CoreObject.IsDeleting)
            {
                return null;
            }

            INamespaceDataAccess namespaceDataAccess;
            if (PLC.Environment != TargetEnvironment.TypeLibrary)
            {
                namespaceDataAccess = new NamespaceDataAccess(CoreObject);
            }
            else
            {
                namespaceDataAccess = new NamespaceDataAccessTypeLibrary(CoreObject);
            }

            INamespaceNotificationStrategy namespaceNotification;
            if (!CoreObject.IsTypeOf(OnlineUserTypeData.FullName))
            {
                namespaceNotification = new NamespaceNotificationStrategyDefault(SplTransactionManager);
            }
            else
            {
                namespaceNotification = new NamespaceNotificationStrategyOnlineUserDataType(this);
            }

            return new NamespaceEntity(this, namespaceDataAccess, namespaceNotification);
        }

        /// <summary>
        /// Set by the first Dispose call so that later calls skip the cleanup and only forward to
        /// the base class.
        /// </summary>
        private bool m_Disposed;
        private bool m_SuspendWriteNotifications;
        private EventHandler m_ExtenderObjectChangedHandler;
        private EventHandler m_ForwarderObjectChangedHandler;
        private string m_TargetConfigTypeName;
        private XmlDocument m_PropertyPageDescription;
        private IDictionary<string, object> m_CallbackProviderInstances;
        /// <summary>
        /// State memory for HasUserLibEditStateChanged, holding 0, 1 or 2 from the previous XmlNode
        /// access; it starts at 0.
        /// </summary>
        private int m_LastLibInTestState;
    }
}
