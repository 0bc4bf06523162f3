/*
 * Wraps one persisted core object that holds a program unit's code XML, titles, comments,
 * per-element comments, additional XML data, a link to debug information and the last compiled
 * bytes. The constructor builds helper objects over the core object, and most properties simply
 * forward to them. Compiler and language-service requests go through GetLanguageService, which
 * tries a per-unit cache, then a DLC named by the compiler description service, then the parent
 * block. AttachToBlock links the unit to a collection and a protection-state provider. While
 * attached, XML blobs are encrypted and decrypted through the provider's session, and data,
 * comment, title and language changes set timestamps on the parent. Static initializer builders
 * plus CreateCoreObject create new core objects, and Clone uses them to copy a unit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOL.UnitFeatures;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOL.UnitFeatures;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.SafetyCompileTree;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.LangConvertCompileUnit;
using Siemens.Welrator.Lang.IdentManager.DOL.UnitFeatures;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.IPI.DOL.UnitFeatures;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit
{
    internal partial class CompileUnit
        : IBrowsable,
          ICompileUnitInternal,
          ICompileUnit,
          ICloneable,
          ILanguageServiceProvider,
          IElementCommentDictionary,
          IDisposable,
          IPropertyContainer,
          IPropertyDirectAccess,
          IServiceProvider,
          IWorkingContextProvider,
          ICompileUnitForSerializer,
          IUpdateAllCoreTextsAccessRights
    {
        #region Private fields

        /// <summary>
        /// Constant defining a default additional info
        /// </summary>
        private const string XmlElementDefaultAdditionalInfo = "<AdditionalInformation/>";
        /// <summary>
        /// The persisted object behind this unit; every data helper, the browsing members and
        /// several services read from it, and it is set only in the constructor.
        /// </summary>
        private readonly ICoreObject m_CoreObject;
        /// <summary>
        /// Owning block: source of the DLC locator, feedback context, timestamps, ident manager and
        /// working context used throughout this class.
        /// </summary>
        private readonly IBlock m_Parent;
        /// <summary>
        /// Set by Dispose; CheckDisposed, which runs at the start of GetLanguageService(string),
        /// throws once it is true.
        /// </summary>
        private bool m_Disposed;
        /// <summary>
        /// True only between AttachToBlock and DetachFromBlock or Dispose; it gates session-based
        /// encryption and decryption and whether change handlers set timestamps.
        /// </summary>
        private bool m_IsAttached;
        /// <summary>
        /// Collection the unit is attached to; Clone takes a new net id from its NetIdProvider, and
        /// TriggerTimestamp writes its LastLoadRelevantChange.
        /// </summary>
        private CompileUnitCollection m_Collection;
        /// <summary>
        /// Provider whose Session encrypts and decrypts blobs while attached; its SessionChanged
        /// event is subscribed to SyncCachedXmlData.
        /// </summary>
        private IProtectionStateProvider m_ProtectionState;
        /// <summary>
        /// Helper over the core attribute set (subtype, title, protection, password);
        /// CoreAttributes exposes its attribute set.
        /// </summary>
        private CompileUnitCoreAttributes m_CoreAttributes;
        /// <summary>
        /// Helper for the language, context, code XML, additional data and debug data blobs; it
        /// receives this unit so it can call back into it.
        /// </summary>
        private CompileUnitDataAccess m_CompileUnitData;
        /// <summary>
        /// Helper over the separate comment attribute set; it backs Comment, CommentDictionary and
        /// the culture-based comment getters.
        /// </summary>
        private CommentData m_CompileUnitCommentData;
        /// <summary>
        /// Per-unit service cache; the constructor registers creators for three services and
        /// GetCompileUnitCompiler also stores the unit compiler here.
        /// </summary>
        private LanguageServiceContainer m_LanguageServiceContainer;
        /// <summary>
        /// Created on the first GetAwlCompiler call and reused afterwards; CreateAwlCompiler itself
        /// does not store into this field.
        /// </summary>
        private IAwlStatementCompilerInternal m_AwlCompiler;
        /// <summary>
        /// Created on the first GetPlusCompiler call and reused afterwards.
        /// </summary>
        private PlusStatementListCompiler m_PlusCompiler;
        /// <summary>
        /// Created on first access through Jumps, so that property never returns null.
        /// </summary>
        private List<LabelOffset> m_Jumps;
        // lazy init value for DBInfo
        private DebugUnitInformation m_DebugInformation;
        /// <summary>
        /// Per-element comment store; public ids handed out by this class are its zero-based
        /// indexes plus one.
        /// </summary>
        private ElementComments m_ElementComments;
        /// <summary>
        /// Starts as an empty array; Compile replaces it with a copy of the compiler's output,
        /// while SetCompilationResult and the Compilation setter store the given array reference.
        /// </summary>
        private byte[] m_Compilation;
        /// <summary>
        /// Only stored and returned through UsedLStack; nothing in this class reads it otherwise.
        /// </summary>
        private int m_UsedLStack;
        /// <summary>
        /// Created on first access through PropertyAdapterDictionary.
        /// </summary>
        private IPropertyAdapterDictionary m_PropertyAdapterDictionary;
        // this will be set while deleting
        private bool m_IsDeleting;

        /// <summary>
        /// Changed only through the internal IsDeleted setter; IBrowsable.IsDeleted reports the
        /// core object's flag instead of this one.
        /// </summary>
        private bool m_IsDeleted;
        #endregion //fields

        #region ICompileUnit

        /// <summary>
        /// Returns the stored additional data as a complete XML element string, including its
        /// AdditionalInformation root, or null when the blob is empty.
        /// </summary>
        public string RawAdditionalInformation
        {
            get
            {
                if (m_CompileUnitData.AdditionalData.Length == 0)
                {
                    return (null);
                }
                // MoveToContent skips any declaration or whitespace, so ReadOuterXml returns the
                // root element; for a blob holding
                // "<AdditionalInformation><A/></AdditionalInformation>" the getter returns that
                // whole string.
                XmlTextReader xmlReader = m_CompileUnitData.AdditionalData.GetXmlReader();
                xmlReader.MoveToContent();
                return (xmlReader.ReadOuterXml());
            }
            set
            {
                // Replaces the blob with the given text as is; unlike the private
                // SetAdditionalData, no check of the root element name is made here.
                m_CompileUnitData.AdditionalData = new CoreXmlBlob(value);
            }
        }


        /// <summary>
        /// Stores the array reference itself, whereas Compile copies the compiler's bytes into a
        /// new array.
        /// </summary>
        public void SetCompilationResult(byte[] mc7DataBytes)
        {
            Compilation = mc7DataBytes;
        }

        #endregion

        #region Properties

        private ICoreAttributes CoreAttributes
        {
            // changes to attributes result in internal structure changes (new objects being created)
            // no setter wanted, as this could only work with changing the core blob of the core object
            // (which is not wanted), as attributes are instantiated at constructor time of the core object
            get { return m_CoreAttributes.AttributeSet; }
        }

        /// <summary>
        /// Comment attribute set whose Comment core text gets its access flags in
        /// UpdateAllCoreTextAccessRights.
        /// </summary>
        private ICompileUnitCommentData CompileUnitCommentData
        {
            get { return m_CompileUnitCommentData.AttributeSet; }
        }

        /// <summary>
        /// A new serializer over this unit is built on every access, so each XML import or export
        /// call works through a fresh instance.
        /// </summary>
        internal CompileUnitSerializer XmlHelper
        {
            get { return new CompileUnitSerializer(this); }
        }

        internal IPropertyAdapterDictionary PropertyAdapterDictionary
        {
            // Built once on first use and reused; both IPropertyContainer members route through
            // it.
            get { return m_PropertyAdapterDictionary ?? (m_PropertyAdapterDictionary = new PropertyAdapterDictionaryCompileUnit(this)); }
        }

        #endregion

        #region construction / destruction
        /// <summary>
        /// Raised by OnTitleChange with EventArgs.Empty before the Idents timestamp is set, even
        /// when the unit is not attached.
        /// </summary>
        public event TitleChanged TitleChanged;

        /// <summary>
        /// Takes the core object and parent from the builder and runs the main constructor.
        /// </summary>
        internal CompileUnit(ICompileUnitBuilder builder)
            : this(builder.CoreObjectValue, builder.Parent)
        {
        }

        /// <param name="parent">Parent is an IIECPLObject since this can be a block or a type declaration, UDT, e.g.</param>
        internal CompileUnit(ICoreObject coreObject, IBlock parent)
        {
            // The core object and parent are stored before anything else because every helper
            // created below is built over them.
            m_CoreObject = coreObject;
            m_Parent = parent;
            // LanguageServiceContainer is for optimization, so that the DLCs must be loaded only one time
            m_LanguageServiceContainer = new LanguageServiceContainer("CompileUnit");
            // Each creator runs only when its service is first requested from the container; the
            // two data bag creators fetch the service from the core object.
            m_LanguageServiceContainer.AddService(typeof(ICommonUIdProvider), LanguageServiceCreatorCompileUnit);
            m_LanguageServiceContainer.AddService(typeof(IDataBagHostSerializer), LanguageServiceCreatorDataBagHostSerializer);
            m_LanguageServiceContainer.AddService(typeof(IDataBagHostDeserializer), LanguageServiceCreatorDataBagHostDeserializer);

            // The three data helpers receive this unit as well as the core object, so they can
            // call back into it, for example for encryption or change notification.
            m_CompileUnitData = new CompileUnitDataAccess(m_CoreObject, this);
            m_CompileUnitCommentData = new CommentData(m_CoreObject, this);
            m_CoreAttributes = new CompileUnitCoreAttributes(m_CoreObject, this);
            m_ElementComments = new ElementComments(m_CoreObject);
            // RefID is copied from the data's net id only here; its private setter is not used
            // anywhere else in this class, so later reads return this snapshot.
            RefID = m_CompileUnitData.NetId;
            // An empty array, so Compilation returns something other than null before any compile.
            m_Compilation = new byte[0];
            m_IsDeleting = false;
            m_IsDeleted = false;
        }

        /// <summary>
        /// Builds the value set for a new core attribute set: the subtype as its enum name,
        /// creation and modified times, an optional title, and the protection values; returns it
        /// keyed by typeof(ICoreAttributes) for CreateCoreObject.
        /// </summary>
        internal static KeyValuePair<Type, PEDictionary<string, object>> CreateCoreAttributesInitializer(
            ICoreContext coreContext,
            UnitSubtype subType,
            string title,
            ProtectionMode protectionMode,
            string passwordHash,
            bool isOnline)
        {
            // Read once so both timestamps hold exactly the same instant.
            DateTime utcNow = DateTimeExtensions.EnhancedUtcNow;
            var coreAttributeInitializer = new PEDictionary<string, object>
            {
                { "Subtype", subType.ToString() },
                { "CreationTime", utcNow },
                { "ModifiedTime", utcNow }
            };

            // CoreTextAttribute title can be null
            if (!string.IsNullOrEmpty(title))
            {
                // The title is stored only under the current project language; a clone made from a
                // unit's Title therefore carries just that one culture.
                CoreTextAttribute coreTextAttribute = CreateCoreTextAttribute(coreContext, isOnline);
                coreTextAttribute[CommentUtilities.CurrentProjectLanguage(coreContext)] = title;
                coreAttributeInitializer.Add("Comment", coreTextAttribute);
            }

            // Every mode other than Unprotected counts as know-how protected; for example, passing
            // Unprotected stores false here alongside the mode itself.
            bool isKnowHowProtected = ProtectionMode.Unprotected != protectionMode;
            coreAttributeInitializer.Add("IsKnowHowProtected", isKnowHowProtected);
            coreAttributeInitializer.Add("Protection", protectionMode);
            coreAttributeInitializer.Add("Password", passwordHash);
            return Misc.MakePair<Type, PEDictionary<string, object>>(typeof(ICoreAttributes), coreAttributeInitializer);
        }

        /// <summary>
        /// Builds the value set for the separate comment attribute set, keyed by
        /// typeof(ICompileUnitCommentData); callers such as Clone add it only when a comment
        /// exists.
        /// </summary>
        internal static KeyValuePair<Type, PEDictionary<string, object>> CreateCompileUnitCommentDataInitializer(
            ICoreContext coreContext,
            string comment,
            bool isOnline)
        {
            // A null or empty comment throws ArgumentException, since a comment attribute set
            // without text is not to be created.
            if (string.IsNullOrEmpty(comment))
            {
                throw new ArgumentException("use Initializer only if a nonempty string exists", "comment");
            }

            // The online flag decides only whether the core text gets the block-comment category;
            // the text itself is stored under the current project language.
            ICoreText coreText = CreateCoreText(coreContext, isOnline);
            coreText[CommentUtilities.CurrentProjectLanguage(coreContext)] = comment;

            var commentAttributeInitializer = new PEDictionary<string, object>
            {
                { "Comment", coreText }
            };

            return Misc.MakePair<Type, PEDictionary<string, object>>(typeof(ICompileUnitCommentData), commentAttributeInitializer);
        }

        /// <summary>
        /// The values of a new unit's compile unit data: its language, net id, context and XML, with the versions
        /// encoded as the data keeps them. The additional data comes as inner XML and is stored under its
        /// AdditionalInformation root. The XML is stored as given: a unit not yet attached has no session to
        /// encrypt it (as EncryptCoreXmlBlob passes it through then).
        /// </summary>
        internal static Tuple<Type, PEDictionary<string, object>> CreateCompileUnitDataInitializer(
            ProgrammingLanguage language,
            int refId,
            string programmingContext,
            string xml,
            Version dataVersion,
            string additionalData,
            Version additionalDataVersion)
        {
            // A null or empty xml gives an empty Data blob. Additional data is wrapped in the root
            // element; "<A/>" becomes "<AdditionalInformation><A/></AdditionalInformation>", and
            // null or empty becomes "<AdditionalInformation/>". Both versions are stored in
            // encoded form.
            var compileUnitDataInitializer = new PEDictionary<string, object>
            {
                { "ProgrammingLanguage", language.ToModelLanguage() },
                { "RefID", refId },
                { "ProgrammingContext", programmingContext },
                { "Data", string.IsNullOrEmpty(xml) ? new CoreXmlBlob() : new CoreXmlBlob(xml) },
                { "DataVersion", Siemens.Welrator.Lang.Model.ModelAccess.VersionEncoding.EncodeVersion(dataVersion) },
                { "AdditionalData", new CoreXmlBlob(string.IsNullOrEmpty(additionalData) ? XmlElementDefaultAdditionalInfo : "<AdditionalInformation>" + additionalData + "</AdditionalInformation>") },
                { "AdditionalDataVersion", Siemens.Welrator.Lang.Model.ModelAccess.VersionEncoding.EncodeVersion(additionalDataVersion) }
            };

            // This builder returns a Tuple rather than a KeyValuePair, so callers read Item1 and
            // Item2 instead of Key and Value.
            return Tuple.Create(typeof(ICompileUnitData), compileUnitDataInitializer);
        }

        /// <summary>
        /// Creates the core object from a map of attribute-set type to initial values; the core
        /// attribute and compile unit data sets are required, the comment set is optional, and a
        /// missing required set throws ArgumentException naming it.
        /// </summary>
        internal static ICoreObject CreateCoreObject(
            ICoreContext coreContext,
            bool transient,
            PEDictionary<Type, PEDictionary<string, object>> attributeSetsValues)
        {
            // Assert.
            if (!attributeSetsValues.ContainsKey(typeof(ICoreAttributes)))
            {
                throw new ArgumentException("missing ICoreAttributes initializer", "attributeSetsValues");
            }


            if (!attributeSetsValues.ContainsKey(typeof(ICompileUnitData)))
            {

                throw new ArgumentException("missing ICompileUnitData initializer", "attributeSetsValues");
            }

            //create CoreObject from initializer
            // remark: assuming that the current core context is transaction active (ReadWriteInTransaction state)

            CreateParams createParams = new CreateParams();
            // The initializer map is handed over whole; the Transient flag decides how the new
            // object is persisted.
            createParams.Initializer = attributeSetsValues;
            createParams.Transient = transient;

            // The new instance is created with a null parent argument.
            return CompileUnitData.CreateInstance(coreContext, null, createParams);
        }




        /// <summary>
        /// Standard dispose pattern: releases owned helpers, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true, owned disposables are released and the SessionChanged handler is
        /// removed; the helper references are cleared in either case, while the core object, parent
        /// and service container remain.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // dispose of managed resources
            if (disposing)
            {
                // dispose partly unmanaged containing ElementComments dictionary/dispose of any unmanaged resources
                if (m_ElementComments != null)
                {
                    // Element comments own disposable state, so they are released before the
                    // reference is dropped.
                    m_ElementComments.Dispose();
                }

                // dispose partly unmanaged containing ElementComments dictionary/dispose of any unmanaged resources
                if (m_DebugInformation != null)
                {
                    m_DebugInformation.Dispose();
                }

                // unregister from protection state
                if (m_ProtectionState != null)
                {
                    // Removing the handler keeps the provider from calling SyncCachedXmlData after
                    // m_CompileUnitData has been cleared below.
                    m_ProtectionState.SessionChanged -= SyncCachedXmlData;
                }
            }

            // empty references
            m_ElementComments = null;
            m_DebugInformation = null;

            // detach all internal objects from core object
            m_ProtectionState = null;
            m_Collection = null;
            m_CompileUnitCommentData = null;
            m_CompileUnitData = null;
            m_CoreAttributes = null;
            // Cleared so encryption and decryption pass blobs through and change handlers set no
            // timestamps.
            m_IsAttached = false;

            // flag as disposed, if not called from disposed
            m_Disposed = true;
        }

        /// <summary>
        /// Guard used at the start of GetLanguageService(string); it throws ObjectDisposedException
        /// once Dispose has run.
        /// </summary>
        private void CheckDisposed()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException("CompileUnit", "The compile unit has been disposed already!");
            }
        }

        // called from Compileunitcollection.Attach
        internal void AttachToBlock(CompileUnitCollection collection, IProtectionStateProvider protectionState)
        {
            // check args
            if (collection == null)
            {
                // Both arguments are required; a null for either throws before any state changes.
                throw new ArgumentNullException("collection");
            }
            if (protectionState == null)
            {
                throw new ArgumentNullException("protectionState");
            }

            // detach from current block
            if (m_IsAttached)
            {
                // Detaching first removes the handler from the previous provider, so the unit
                // never listens to two sessions or gets subscribed twice.
                DetachFromBlock();
            }

            // attach to new collection
            m_Collection = collection;

            // subscribe to protection events
            m_ProtectionState = protectionState;
            // Every later session change makes the data helper rebuild its cached blob.
            m_ProtectionState.SessionChanged += SyncCachedXmlData;

            // Set flag for instances will be called to get the crypt provider. 
            m_IsAttached = true;
        }

        /// <summary>
        /// Decrypts through the current session while attached; a detached unit returns the blob
        /// unchanged.
        /// </summary>
        internal CoreXmlBlob DecryptCoreXmlBlob(CoreXmlBlob blob)
        {
            if (m_IsAttached)
            {
                return m_ProtectionState.Session.DecryptCoreXmlBlob(blob);
            }
            return (blob);
        }

        /// <summary>
        /// Works when not attached as well: the null check skips unsubscribing and the fields are
        /// simply reset.
        /// </summary>
        internal void DetachFromBlock()
        {
            if (m_ProtectionState != null)
            {
                m_ProtectionState.SessionChanged -= SyncCachedXmlData;
            }

            m_ProtectionState = null;
            m_Collection = null;

            // flag as detached
            m_IsAttached = false;
        }

        /// <summary>
        /// Encrypts through the current session while attached; a detached unit, such as one just
        /// created from initializers, returns the blob unchanged.
        /// </summary>
        internal CoreXmlBlob EncryptCoreXmlBlob(CoreXmlBlob blob)
        {
            if (m_IsAttached)
            {
                return m_ProtectionState.Session.EncryptCoreXmlBlob(blob);
            }
            return (blob);
        }

        #endregion

        #region ElementComments

        // we dont know of a moment to set session state handling at core data, core and/or crypto providers
        // so we make a explicit written valid cached state

        internal void SyncCachedXmlData()
        {
            // Called on each SessionChanged of the attached provider; the data helper refreshes
            // its cached blob for the new session.
            m_CompileUnitData.UpdateCachedBlob();
        }

        #endregion


        /// <summary>
        /// Gets/sets a dictionary of titles for this compile unit.
        /// </summary>
        public IDictionary<CultureInfo, string> TitleDictionary
        {
            get
            {
                // Delegates to the core attribute helper, which holds titles per culture.
                return m_CoreAttributes.TitleDictionary;
            }

            set
            {
                m_CoreAttributes.TitleDictionary = value;
            }
        }


        /// <summary>
        /// Gets/sets a dictionary of comments for this compile unit.
        /// </summary>
        public IDictionary<CultureInfo, string> CommentDictionary
        {
            get
            {
                // Delegates to the comment helper, which holds comments per culture.
                return m_CompileUnitCommentData.CommentDictionary;
            }
            set
            {
                m_CompileUnitCommentData.CommentDictionary = value;
            }
        }

        /// <summary>
        /// Builds one entry per requested culture from the comment helper's indexer. A culture
        /// listed twice makes ToDictionary throw ArgumentException, and a null sequence throws
        /// ArgumentNullException.
        /// </summary>
        public IDictionary<CultureInfo, string> GetCommentDictionaryForCultures(IEnumerable<CultureInfo> requestedCultures)
        {
            // Get all translations for the requested culture from core
            return requestedCultures.ToDictionary(requestedCulture => requestedCulture,
                                           requestedCulture => m_CompileUnitCommentData[requestedCulture]);
        }




        /// <summary>
        /// Gets/sets the visibility of the compile unit.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                // The subtype is stored as text, so visibility is derived by parsing it each time.
                string value = CoreAttributes.Subtype;
                // empty string should be always visible
                // no assert since CoreAttributes might yield string.empty (no exception)
                if (string.IsNullOrEmpty(value))
                {
                    return true;
                }
                UnitSubtype subType;
                // Parsing ignores case; "network" and "Network" both give visible, "Invisible"
                // gives hidden, and unparseable text such as "xyz" falls through to visible.
                if (Enum.TryParse<UnitSubtype>(value, true, out subType))
                {
                    return subType == UnitSubtype.Network;
                }
                return true;
            }
            set
            {
                // Only two subtypes are written: true stores "Network" and false stores
                // "Invisible".
                UnitSubtype subType = value ? UnitSubtype.Network : UnitSubtype.Invisible;
                CoreAttributes.Subtype = subType.ToString();
            }
        }


        #region ICompileUnitInternal Members in arbitrary order
        public ICoreObject CoreObject
        {
            get
            {
                // The same object passed to the constructor; it never changes over the unit's
                // life.
                return m_CoreObject;
            }
        }

        public Siemens.Automation.DomainModel.Mnemonic Mnemonic
        {
            get
            {
                // Requires the parent to implement ITargetInfoProvider and the parser utilities
                // service to implement IMnemonicSettingProvider; otherwise the casts throw
                // InvalidCastException.
                return ((IMnemonicSettingProvider)((ITargetInfoProvider)Parent).PLC.Services.Get<IParserUtilities>()).CurrentMnemonic;
            }
        }

        public bool IsUnprotected
        {
            get
            {
                // Reads protection from the core object's attributes; true only for
                // ProtectionMode.Unprotected.
                return CoreObject.GetCoreAttributes().Protection == ProtectionMode.Unprotected;
            }
        }

        public IBlock Parent
        {
            get
            {
                return m_Parent;
            }
        }

        public ProgrammingLanguage ProgrammingLanguage
        {
            get
            {
                // The data keeps the model's language enum; this converts it to the block-handling
                // enum, and the setter converts back.
                return m_CompileUnitData.ProgrammingLanguage.ToBlockHandlingLanguage();
            }

            set
            {
                m_CompileUnitData.ProgrammingLanguage = value.ToModelLanguage();
            }
        }

        public MultiLanguageString ProgrammingLanguageString
        {
            get
            {
                // The service is resolved through GetLanguageService, so it may come from the unit
                // cache, a DLC or the parent block.
                IProgrammingLanguageService service = GetLanguageService(typeof(IProgrammingLanguageService)) as IProgrammingLanguageService;
                MultiLanguageString mlString = service == null
                                                   ? null
                                                   : service.GetProgrammingLanguageString(ProgrammingLanguage, Parent.Subtype);
                if (mlString == null)
                {
                    // Both a missing service and a null string from it yield the placeholder "???"
                    // instead of null.
                    return new MultiLanguageString("???");
                }
                return mlString;
            }
        }

        public string ProgrammingContext
        {
            get
            {
                return m_CompileUnitData.ProgrammingContext;
            }
            set
            {
                m_CompileUnitData.ProgrammingContext = value;
            }
        }


        public string Xml
        {
            get
            {
                // Reads and writes the internal code XML; SetExternalXml stores its converted
                // result through this property.
                return m_CompileUnitData.Xml;
            }
            set
            {
                m_CompileUnitData.Xml = value;
            }
        }

        /// <summary>
        /// Hidden from debugger views, so inspecting the unit in a debugger does not evaluate this
        /// getter.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public XmlReader XmlReader
        {
            get
            {
                // Each get calls GetXmlReader on the data helper; GetExternalXml wraps the result
                // in a using block.
                return m_CompileUnitData.GetXmlReader();
            }
        }


        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public XmlWriter XmlWriter
        {
            get
            {
                return m_CompileUnitData.XmlWriter;
            }
            set
            {
                m_CompileUnitData.XmlWriter = value;
            }
        }

        public XmlDocument XmlDocument
        {
            get
            {
                // The document form of the same code XML as Xml and RawData, all stored by the
                // data helper.
                return m_CompileUnitData.XmlDocument;
            }
            set
            {
                m_CompileUnitData.XmlDocument = value;
            }
        }

        public CoreXmlBlob RawData
        {
            get
            {
                // The code XML as a core blob.
                return m_CompileUnitData.RawData;
            }
            set
            {
                m_CompileUnitData.RawData = value;
            }
        }

        public Version DataVersion
        {
            get
            {
                // Version of the code XML as read from the data helper.
                return m_CompileUnitData.DataVersion;
            }
            set
            {
                m_CompileUnitData.DataVersion = value;
            }
        }

        public bool IsEmpty
        {
            get
            {
                // Decided by the data helper; GetExternalXml returns an empty string without
                // reading XML when this is true.
                return m_CompileUnitData.IsEmpty;
            }
        }

        /// <summary>
        /// Net id of the unit, captured in the constructor; log locations and cross-reference
        /// locations use it.
        /// </summary>
        public int RefID { get; private set; }

        public List<LabelOffset> Jumps
        {
            // Created on first access, so callers can add jumps without a null check.
            get { return m_Jumps ?? (m_Jumps = new List<LabelOffset>()); }
        }

        public IDebugUnitInformation DebugUnitInformation
        {
            // Never creates debug information; returns null when no debug object is linked yet.
            get { return GetDebugUnitInformation(false); }
        }

        public void ResetDebugInfo()
        {
            // Dropping the cached wrapper makes the next GetDebugUnitInformation read the linked
            // object again.
            m_DebugInformation = null;
            m_CompileUnitData.ResetDebugInfo();
        }

        /// <summary>
        /// The ByteArrayReader and byte Array of the wrapped DebugInformation XML blob
        /// </summary>
        public CoreXmlBlob DebugData
        {
            get
            {
                // Debug information XML blob held by the data helper.
                return m_CompileUnitData.DebugData;
            }

            set
            {
                m_CompileUnitData.DebugData = value;
            }
        }

        public Version DebugDataVersion
        {
            get
            {
                return m_CompileUnitData.DebugDataVersion;
            }

            set
            {
                m_CompileUnitData.DebugDataVersion = value;
            }
        }

        public byte[] Compilation
        {
            get
            {
                // Never returns null; a null stored through the setter reads as an empty array.
                return m_Compilation ?? new byte[0];
            }
            set
            {
                m_Compilation = value;
            }
        }

        public bool IsDeleting
        {
            get
            {
                // Set internally while the unit is being deleted; this class only stores and
                // reports it.
                return m_IsDeleting;
            }

            internal set
            {
                m_IsDeleting = value;
            }
        }

        public bool IsDeleted
        {
            get
            {
                return m_IsDeleted;
            }

            internal set
            {
                m_IsDeleted = value;
            }
        }

        #endregion
        #region ICompileUnit members in arbitrary order

        #region Multilingual support

        /// <summary>
        /// Gets/sets the title of the compile unit.
        /// </summary>
        public string Title
        {
            get
            {
                // The title string as kept by the core attribute helper; setting it raises
                // OnTitleChange when the helper reports a change.
                return m_CoreAttributes.TitleString;
            }

            set
            {
                m_CoreAttributes.TitleString = value;
            }
        }


        /// <summary>
        /// Gets/sets the comment of the compile unit.
        /// </summary>
        public string Comment
        {
            get
            {
                // The comment string as kept by the comment helper.
                return m_CompileUnitCommentData.CommentString;
            }

            set
            {
                m_CompileUnitCommentData.CommentString = value;
            }
        }


        /// <summary>
        /// Gets the title of the compile unit for the requested culture.
        /// </summary>
        public string GetTitle(CultureInfo culture)
        {
            // Looks up the title for one culture in the core attribute helper.
            return m_CoreAttributes.GetTitleString(culture);
        }


        /// <summary>
        /// Sets the title of the compile unit.
        /// </summary>
        public void SetTitle(string title)
        {
            // Same as assigning Title.
            Title = title;
        }


        /// <summary>
        /// Sets the title of the compile unit for the requested culture.
        /// </summary>
        public void SetTitle(CultureInfo culture, string title)
        {
            // Stores a title for one culture only, leaving other cultures untouched.
            m_CoreAttributes.SetTitleString(culture, title);
        }


        /// <summary>
        /// Gets the comment of the compile unit for the requested culture.
        /// </summary>
        public string GetComment(CultureInfo culture)
        {
            // Reads the comment helper's value for the given culture.
            return m_CompileUnitCommentData[culture];
        }


        /// <summary>
        /// Sets the comment of the compile unit.
        /// </summary>
        public void SetComment(string comment)
        {
            // Same as assigning Comment.
            Comment = comment;
        }


        /// <summary>
        /// Sets the comment of the compile unit for the requested culture.
        /// </summary>
        public void SetComment(CultureInfo culture, string comment)
        {
            // Stores a comment for one culture only.
            m_CompileUnitCommentData.SetCommentString(culture, comment);
        }
        #endregion


        /// <summary>
        /// Builds a new classic tree accessor for this unit on each call and returns whether a root
        /// node could be obtained; a root obtained here is released through
        /// FreeAllocatedNativeTemps.
        /// </summary>
        public bool getRootNode(out IClassicNode root)
        {
            bool ret = FLDClassicTreeDlcAccess.GetNewClassicTree(this).TryGetClassicRootNode(out root);
            return ret;
        }

        public void FreeAllocatedNativeTemps(IClassicNode root)
        {
            // Also builds a fresh accessor, then releases the native temporaries under the given
            // root.
            FLDClassicTreeDlcAccess.GetNewClassicTree(this).FreeAllocatedNativeTemps(root, null);
        }

        public IPlusStatementCompiler GetPlusCompiler()
        {
            // Created once and reused, so each call returns the same compiler instance.
            return m_PlusCompiler ?? (m_PlusCompiler = new PlusStatementListCompiler(this));
        }


        /// <summary>
        /// Throws NotSupportedException when no unit compiler can be resolved for the current
        /// language and context.
        /// </summary>
        IUnitCompiler ICompileUnit.GetUnitCompiler()
        {
            // do not provide IUnitCompiler via language service provider yet, this might break consumers 
            // who didn't expect to get an IUnitCompiler here
            return GetUnitCompiler(true);
        }

        /// <summary>
        /// Returns null instead of throwing when no unit compiler exists; a deferred
        /// unknown-language message is logged to the parent's feedback context.
        /// </summary>
        IUnitCompiler ICompileUnit.TryGetUnitCompiler()
        {
            // do not provide IUnitCompiler via language service provider yet, this might break consumers 
            // who didn't expect to get an IUnitCompiler here
            return GetUnitCompiler(false);
        }

        public IAwlStatementCompiler GetAwlCompiler()
        {
            // Cached with setDebugUnitInfoCreator false; a compiler wanting the other setting must
            // come from CreateAwlCompiler.
            return m_AwlCompiler ?? (m_AwlCompiler = CreateAwlCompiler(false));
        }

        public IAwlStatementCompilerInternal CreateAwlCompiler(bool setDebugUnitInfoCreator)
        {
            // Makes a new compiler on every call through the PLC's extraction service; requires
            // the parent to implement ITargetInfoProvider.
            IBlockLogicExtractionInterface provider = ((ITargetInfoProvider)Parent).PLC.Services.Get<IBlockLogicExtractionInterface>();
            return provider.CreateAwlStatmentCompiler(this, setDebugUnitInfoCreator);

        }

        public IBaseStatementListCompiler GetCompiler()
        {
            // A GD target type selects the cached plus compiler; every other target type selects
            // the cached AWL compiler.
            return CompilerSettingsFLD.GetTargetType(m_Parent, ProgrammingLanguage) == TargetType.GD ? (IBaseStatementListCompiler)GetPlusCompiler() : (IBaseStatementListCompiler)GetAwlCompiler();
        }

        public bool Compile()
        {
            // Goes through GetLanguageService, which routes IUnitCompiler requests to
            // GetCompileUnitCompiler, so the compiler is attached to this unit before use.
            IUnitCompiler unitCompiler = GetLanguageService(typeof(IUnitCompiler)) as IUnitCompiler;
            if (unitCompiler == null)
            {
                throw new NotSupportedException("Error: Couldn't get appropiate unit compiler for language " + this.ProgrammingLanguage.ToString()
                    + " and context " + this.ProgrammingContext);
            }
            // A failed compile leaves the previous compilation bytes unchanged and returns false.
            if (unitCompiler.Compile())
            {
                if (unitCompiler.Compilation != null)
                {
                    // The bytes are copied into a new array, so later changes to the compiler's
                    // buffer do not reach this unit; a successful compile with null output keeps
                    // the previous bytes.
                    this.m_Compilation = new byte[unitCompiler.Compilation.Length];
                    unitCompiler.Compilation.CopyTo(this.m_Compilation, 0);
                }
                return true;
            }
            return false;
        }


        public bool ConvertTo(ProgrammingLanguage language, bool sendEvents)
        {
            // Delegates to the language-convert frame that the parent's DLC resolver provides for
            // this unit.
            return Parent.DlcLocater().WorkingContext.DlcResolver.Get<ILangConvertCompileUnitDlc>().GetNewCompileUnitLanguageConvertFrame(this).ConvertTo(language);
        }

        public void LogMessage(string serviceId, string messageId, DisplayStrategy displayStrategy
            , int uid, params object[] messageArguments)
        {
            // Uses the parent's feedback context and attaches a location navigator for the given
            // uid.
            LogMessage(serviceId, messageId, displayStrategy, uid, m_Parent.FeedbackContext, messageArguments);
        }

        public void LogMessage(string serviceId, string messageId, DisplayStrategy displayStrategy
            , IFeedbackContext feedbackContext, params object[] messageArguments)
        {
            // Logs with uid 0 and no location navigator.
            LogMessage(serviceId, messageId, displayStrategy, 0, feedbackContext, false, messageArguments);
        }

        public void LogMessage(string serviceId, string messageId, DisplayStrategy displayStrategy
            , int uid, IFeedbackContext feedbackContext, params object[] messageArguments)
        {
            // Logs to the given context with a location navigator for the uid.
            LogMessage(serviceId, messageId, displayStrategy, uid, feedbackContext, true,  messageArguments);
        }

        private void LogMessage(string serviceId, string messageId, DisplayStrategy displayStrategy,
            int uid, IFeedbackContext feedbackContext, bool useLocationNavigator, object[] messageArguments)
        {
            // Without a feedback context nothing is logged.
            if (feedbackContext != null)
            {
                IMessageCell messageCell;
                if (messageArguments != null)
                {
                    // Only the message arguments are filled; a null argument array logs without
                    // parameters.
                    MessageCellParameters parameters = new MessageCellParameters(null, null,
                        false, messageArguments);
                    messageCell = feedbackContext.Log(serviceId, messageId, displayStrategy, parameters);
                }
                else
                {
                    messageCell = feedbackContext.Log(serviceId, messageId, displayStrategy, null);
                }
                if (messageCell != null)
                {
                    if (useLocationNavigator)
                    {
                        // The navigator points at the parent block, this unit's RefID and the
                        // element uid.
                        messageCell.LocationNavigator = StandardLocationNavigator.Create(m_Parent,
                            RefID, uid, 1);
                    }
                    // Flushing is skipped when Log returns no cell.
                    messageCell.FlushDelayed(feedbackContext, displayStrategy);
                }
            }
        }

        public UpdateForEditToken PrepareForEdit(IList<IdentCheckResult> invalidIdents)
        {
            if (invalidIdents == null)
            {
                // The list is required even when no compiler exists.
                throw new ArgumentNullException("invalidIdents");
            }

            IUnitCompiler unitCompiler = GetUnitCompiler(false);
            if (unitCompiler != null)
            {
                // The returned token is later passed to UpdateForEdit.
                return unitCompiler.PrepareForEdit(invalidIdents);
            }

            // No compiler, after logging the unknown-language message, gives the default token.
            return UpdateForEditToken.Default;
        }

        /// <summary>
        /// Resolves the unit compiler through GetLanguageService; on failure either throws
        /// NotSupportedException or logs a deferred message and returns null, depending on
        /// throwOnError.
        /// </summary>
        private IUnitCompiler GetUnitCompiler(bool throwOnError = false)
        {
            IUnitCompiler unitCompiler = GetLanguageService(typeof(IUnitCompiler)) as IUnitCompiler;
            if (unitCompiler == null)
            {
                if (throwOnError)
                {
                    throw new NotSupportedException("Error: Couldn't get appropiate unit compiler for language " + this.ProgrammingLanguage.ToString()
                        + " and context " + this.ProgrammingContext);
                }
                else
                {
                    // The single message argument joins language and context with a backslash, so
                    // language "X" with context "Y" gives "X\Y".
                    MessageCellParameters parameters = new MessageCellParameters(null, new object[] { this.ProgrammingLanguage.ToString() + "\\" + this.ProgrammingContext });
                    // Without a feedback context on the parent nothing is logged and null is still
                    // returned.
                    m_Parent.FeedbackContext?.Log("FeedbackBlocklogic", "BL_UNKNOWN_BLOCK_LANGUAGE", DisplayStrategy.Deferred, parameters);
                }
            }
            return unitCompiler;
        }

        public bool UpdateForEdit(OperandUpdateInfo[] changedIdents, UpdateForEditToken updateEditToken)
        {
            // Both arguments are checked before the compiler is resolved.
            if (changedIdents == null)
            {
                throw new ArgumentNullException("changedIdents");
            }
            if (updateEditToken == null)
            {
                throw new ArgumentNullException("updateEditToken");
            }

            IUnitCompiler unitCompiler = GetUnitCompiler(false);
            // Returns false when no compiler exists; otherwise returns the compiler's result.
            return unitCompiler != null && unitCompiler.UpdateForEdit(changedIdents, updateEditToken);
        }

        public bool UpdateMake(OperandUpdateInfo[] updateInfos, bool updateCalls)
        {
            IUnitCompiler unitCompiler = GetUnitCompiler(false);
            // Same pattern: false without a compiler, otherwise the compiler decides.
            return unitCompiler != null && unitCompiler.UpdateMake(updateInfos, updateCalls);
        }

        public bool Update(OperandUpdateInfo[] updateInfos)
        {
            IUnitCompiler unitCompiler = GetUnitCompiler(false);
            // False without a compiler.
            return unitCompiler != null && unitCompiler.Update(updateInfos);
        }

        public bool UpdateAllCalls(CallUpdateType callUpdateType, IUpdateAllCallsStructure updateAllCallsStructure, out bool modified)
        {
            // Set first so the out value is defined when no compiler exists and the method returns
            // false.
            modified = false;
            IUnitCompiler unitCompiler = GetUnitCompiler(false);
            return unitCompiler != null && unitCompiler.UpdateAllCalls(callUpdateType, updateAllCallsStructure, out modified);
        }

        public CallUpdateType GetCallUpdateType(int uid)
        {
            IUnitCompiler unitCompiler = GetUnitCompiler(false);
            if (unitCompiler != null)
            {
                return unitCompiler.GetCallUpdateType(uid);
            }

            // No compiler means no call update is needed.
            return CallUpdateType.None;
        }

        public bool UpdateCall(CallUpdateType callUpdateType, int uid, ref string xml, bool keepOldAndForce,
            IUIdProvider provider = null)
        {
            IUnitCompiler unitCompiler = GetUnitCompiler(false);
            // The XML is passed by reference, so the compiler may rewrite it for the caller.
            return unitCompiler != null && unitCompiler.UpdateCall(callUpdateType, uid, ref xml, keepOldAndForce, provider);
        }

        public string GetExternalXml(string internalXml)
        {
            if (string.IsNullOrEmpty(internalXml))
            {
                // Null or empty internal XML maps to an empty string without parsing.
                return string.Empty;
            }

            // The standard reader settings from the secure XML extensions are used for parsing the
            // given string.
            XmlReaderSettings settings = SecureXmlExtensions.CreateStandardXmlReaderSettings();

            using (TextReader stringReader = new StringReader(internalXml))
            using (XmlReader xmlReader = XmlReader.Create(stringReader, settings))
            {
                return XmlHelper.GetExternalXml(xmlReader);
            }
        }

        public void WriteExternalXml(XmlWriter writer)
        {
            // Writes this unit's external form through a fresh serializer.
            XmlHelper.WriteExternalXml(writer);
        }

        public void ExportXml(XmlWriter writer, CompileUnitExportFlags exportFlags)
        {
            // Export output is shaped by the given flags through the serializer.
            XmlHelper.ExportXml(writer, exportFlags);
        }

        public string GetInternalXml(string externalXml, ImportExportFlags flags)
        {
            // Uses a uid offset of 0.
            return GetInternalXml(externalXml, 0, flags);
        }

        public string GetInternalXml(string externalXml, int uIdOffset, ImportExportFlags flags)
        {
            // The serializer converts external XML to the internal form, shifting uids by the
            // offset.
            return XmlHelper.GetInternalXml(externalXml, uIdOffset, flags);
        }

        public string RenumberUIds(string externalXml, RenumberUIdsContext context)
        {
            // Uid renumbering is done by the serializer within the given context.
            return XmlHelper.RenumberUIds(externalXml, context);
        }

        public string GetExternalXml()
        {
            // An empty unit gives an empty string without creating a reader.
            if (IsEmpty)
            {
                return string.Empty;
            }
            using (XmlReader currentReader = XmlReader)
            {
                // A null reader or one already at end also gives an empty string.
                if (currentReader == null || currentReader.EOF)
                {
                    return string.Empty;
                }
                return XmlHelper.GetExternalXml(currentReader);
            }
        }

        public bool SetExternalXml(string xml)
        {
            return SetExternalXml(xml, false);
        }

        internal bool SetExternalXml(string xml, bool inheritLibVersion)
        {
            // Imports always renumber uids, import idents and create links for unconvertible
            // content; the overload taking only xml passes false for inheritLibVersion.
            ImportExportFlags flags = ImportExportFlags.RenumberUIds |
                                      ImportExportFlags.ImportIdents |
                                      ImportExportFlags.CreateLinksUnconvertible;

            if (inheritLibVersion)
            {
                flags |= ImportExportFlags.InheritLibVersion;
            }

            // Conversion errors propagate as exceptions; the method otherwise always returns true
            // after storing the result as the internal XML.
            string internalXml = GetInternalXml(xml, flags);
            Xml = internalXml;
            return true;
        }

        public void SetAndValidateEOMXml(string xml)
        {
            try
            {
                // The serializer both validates and stores the XML.
                XmlHelper.SetAndValidateEOMXml(xml);
            }
            catch (UserException)
            {
                // User exceptions pass through unchanged so their own message reaches the caller.
                throw;
            }
            catch (Exception)
            {
                // Every other exception becomes one generic import-error UserException, and the
                // original exception is not attached to it.
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_ImportError");
            }
        }

        #endregion

        #region method
        public void SetXmlWriter(XmlWriter value, bool onlySetWhenDifferent)
        {
            // The data helper decides whether to store; onlySetWhenDifferent is passed through.
            m_CompileUnitData.SetXmlWriter(value, onlySetWhenDifferent);
        }

        public void SetXmlString(string value, bool onlySetWhenDifferent)
        {
            m_CompileUnitData.SetXmlString(value, onlySetWhenDifferent);
        }

        public void SetXmlDocument(XmlDocument value, bool onlySetWhenDifferent)
        {
            m_CompileUnitData.SetXmlDocument(value, onlySetWhenDifferent);
        }

        public string GetXmlForIdents(IList<Int32> refIds, string[] str)
        {
            IIdentManagerExportImport identManagerExportImport = Parent.IdentManager.XmlExportImport;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The writer fills the StringBuilder, which supplies the returned text.
            var wr = XmlWriter.Create(sb);

            // A List<int> is passed on directly; any other IList is copied into a List<int>.
            identManagerExportImport.GetXmlForIdents(wr, refIds as List<int> ?? refIds?.ToList());
            // Flushing pushes buffered output into the StringBuilder before ToString reads it; a
            // null refIds is passed on as null.
            wr.Flush();

            return sb.ToString();
        }

        public int CanGetIdentsForXml(string externalXml)
        {
            // Returns the number the ident manager reports for this XML.
            return Parent.IdentManager.XmlExportImport.GetNumberofIdentsForXml(externalXml);
        }

        public IList<Int32> GetIdentsForXml(string externalXml)
        {
            // Ident lookup uses no import flags.
            return Parent.IdentManager.XmlExportImport.GetIdentsForXml(externalXml, ImportExportFlags.None);
        }

        /// <exception cref="ArgumentNullException"><paramref name="refIds"/> is null </exception>
        /// <exception cref="ArgumentNullException"><paramref name="uIds"/> is null </exception>
        public void CreateXrefLocationsForIdents(IList<Int32> refIds, IList<Int32> uIds, bool clean)
        {
            // One location object is built up front and its UId is overwritten on each loop pass.
            CrossRefLocation location =
                new CrossRefLocation(CrossRefAccessKind.Parameter, 0, null, RefID
                                     , 0, 0, false);
            if (refIds == null)
            {
                throw new ArgumentNullException("refIds");
            }
            if (uIds == null)
            {
                throw new ArgumentNullException("uIds");
            }

            // uIds is indexed in step with refIds, so it needs at least refIds.Count entries; for
            // refIds [5, 7] and uIds [10, 11], ident 5 gets uid 10 and ident 7 gets uid 11.
            for (int i = 0; i < refIds.Count; i++)
            {
                location.UId = uIds[i];

                IIdent ident = Parent.IdentManager.Get(refIds[i]);

                if (clean == true)
                {
                    // In clean mode the location is added when no update took place, and then
                    // CleanLocations is called on the ident.
                    if (!Parent.IdentManager.UpdateLocation(location, refIds[i]))
                    {
                        Parent.IdentManager.AddLocation(location, refIds[i]);
                    }
                    ident.CleanLocations();
                }
                else
                {
                    // Without clean mode only an update is tried, and its result is ignored.
                    Parent.IdentManager.UpdateLocation(location, refIds[i]);
                }
            }
        }
        #region Debug

        public IDebugUnitInformation GetDebugUnitInformation(bool create)
        {

            // Only a missing cache triggers a lookup; once a wrapper is cached, later calls return
            // it and ignore create.
            if (m_DebugInformation == null)
            {
                ICoreObject dbgCoreObject = CoreObject.GetLinkedObject(CompileUnitData.CompileUnitToDebugInformations);
                if (dbgCoreObject == null && create)
                {
                    // With create true and no linked debug object, a new one is created in the
                    // unit's context linked to this core object.
                    dbgCoreObject = DebugInformationData.CreateInstance(CoreObject.Context, CoreObject);
                }
                if (dbgCoreObject != null)
                {
                    // With create false and no linked object the cache stays null, so the next
                    // call looks again.
                    m_DebugInformation = new DebugUnitInformation(this, dbgCoreObject);
                }
            }
            return m_DebugInformation;
        }

        #endregion


        #region Additional data

        public bool GetAdditionalData(out string additionalData)
        {
            // For a blob "<AdditionalInformation><A/></AdditionalInformation>" the out value is
            // "<A/>"; an empty blob gives an empty string and false.
            if (m_CompileUnitData.AdditionalData.Length > 0)
            {
                XmlTextReader source = m_CompileUnitData.AdditionalData.GetXmlReader();
                source.MoveToContent();
                additionalData = source.ReadInnerXml();
                return true;
            }
            additionalData = string.Empty;
            return false;
        }

        public bool GetAdditionalData(string elementNode, out string elementContent)
        {
            // The out value is an empty string unless an element is found.
            elementContent = "";
            if (m_CompileUnitData.AdditionalData.Length > 0)
            {
                XmlTextReader source = m_CompileUnitData.AdditionalData.GetXmlReader();
                source.MoveToContent();
                // A blob whose root is not AdditionalInformation throws InvalidDataException.
                if (source.Name != "AdditionalInformation")
                {
                    throw new InvalidDataException("The core XML blob \"AdditionalData\" contains invalid data");
                }
                // ReadToFollowing finds the first element with that name in document order at any
                // depth below the root, and its full outer XML is returned.
                if (source.ReadToFollowing(elementNode))
                {
                    elementContent = source.ReadOuterXml();
                    return true;
                }
            }
            return false;
        }

        /// <exception cref="InvalidDataException">The core XML blob "AdditionalData" contains invalid data</exception>
        public bool GetAdditionalData(string elementNode, out XmlReader elementContentReader)
        {
            // Null unless a matching element is found.
            elementContentReader = null;
            if (m_CompileUnitData.AdditionalData.Length > 0)
            {
                XmlTextReader source = m_CompileUnitData.AdditionalData.GetXmlReader();
                source.MoveToContent();
                // Same root check as the string overload.
                if (source.Name != "AdditionalInformation")
                {
                    throw new InvalidDataException("The core XML blob \"AdditionalData\" contains invalid data");
                }
                if (source.ReadToFollowing(elementNode))
                {
                    // The subtree reader starts at the found element and covers it and its
                    // descendants.
                    elementContentReader = source.ReadSubtree();
                    return true;
                }
            }
            return false;
        }

        public bool SetAdditionalData(string elementContent, TimestampRelevance timestamp)
        {
            // The new content must be a well-formed XML document; LoadXml throws XmlException
            // before anything is stored.
            SecureXmlDocument xmlDocument = new SecureXmlDocument();
            xmlDocument.LoadXml(elementContent);

            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            if (xmlDocument.DocumentElement != null)
            {
                // The new content's root name decides which existing element is replaced.
                string nodeName = xmlDocument.DocumentElement.Name;
                // ReSharper disable once LocalVariableHidesMember
                XmlDocument currentAdditionalData = m_CompileUnitData.AdditionalData.LoadAsXmlDocument();
                // ReSharper disable once ConditionIsAlwaysTrueOrFalse
                if (currentAdditionalData.DocumentElement != null)
                {
                    // The XPath descendant axis matches the first element of that name at any
                    // depth under the root; with "<A>1</A>" stored and "<A>2</A>" given, the old A
                    // is replaced.
                    XmlNode currentNode = currentAdditionalData.DocumentElement.SelectSingleNode(string.Concat("descendant::", nodeName));
                    // The node must be imported into the target document because XmlDocument
                    // refuses to insert nodes owned by another document.
                    XmlNode nodeToAdd = currentAdditionalData.ImportNode(xmlDocument.DocumentElement.CloneNode(true), true);
                    if (currentNode != null)
                    {
                        currentNode.ParentNode.ReplaceChild(nodeToAdd, currentNode);
                    }
                    else
                    {
                        // With no matching element the content is appended under the root; giving
                        // "<B/>" to "<AdditionalInformation><A/></AdditionalInformation>" adds B
                        // after A.
                        currentAdditionalData.DocumentElement?.AppendChild(nodeToAdd);
                    }
                }

                CoreXmlBlob updatedAdditionalData = new CoreXmlBlob();
                updatedAdditionalData.SaveFromXmlDocument(currentAdditionalData);
                // A new blob replaces the old one so the data helper stores the whole updated
                // document.
                m_CompileUnitData.AdditionalData = updatedAdditionalData;
            }

            // The cast keeps the numeric value, so each TimestampRelevance maps to the
            // TimestampType with the same number; the timestamp is set and true returned every
            // time the content parses.
            TimestampType tsType = (TimestampType)timestamp;
            Parent.TimeStamps.Set(tsType);
            return true;
        }

        #endregion
        #region misc

        public int UsedLStack
        {
            get
            {
                // Only stored and returned here.
                return this.m_UsedLStack;
            }
            set
            {
                this.m_UsedLStack = value;
            }
        }

        public object GetLanguageService(String serviceName)
        {
            // Only this overload checks for disposal; the Type overload reaches it too.
            CheckDisposed();

            if (serviceName == typeof(IUnitCompiler).FullName)
            {
                // Unit compiler requests take their own path so the cached compiler can be checked
                // against the current language and context.
                return GetCompileUnitCompiler();
            }

            // return a service if already registered for this compile unit
            object service = m_LanguageServiceContainer.GetLanguageService(serviceName);
            if (service != null)
            {
                return service;
            }

            // try to load Dlc by service name
            DlcLocater dlcLocater = m_Parent.DlcLocater();

            // The compiler description service maps this unit and service name to a DLC id.
            string dlcServiceId = dlcLocater
                .GetCommonService<ICompilerDescriptionService>()
                .GetCompileUnitLanguageServiceId(this, serviceName);

            if (!String.IsNullOrEmpty(dlcServiceId))
            {
                service = dlcLocater.TryLoadDlc<IDlc>(dlcServiceId);

                // A DLC that fails to load throws only when it can run in the current working
                // context; otherwise null is returned, and the parent is not asked once an id was
                // found.
                if (service == null && CompilerDescriptionService.DlcCanRunInWorkingContextEnvironment(dlcServiceId, dlcLocater.WorkingContext))
                    throw new BlockLogicException("Couldn't load DLC with service id " + dlcServiceId);

                return service;
            }

            // try to request service from the containing block
            service = ((ILanguageServiceProvider)m_Parent).GetLanguageService(serviceName);
            return service;
        }

        private IUnitCompiler GetCompileUnitCompiler()
        {
            // An empty DLC id means no unit compiler exists for this unit, and null is returned.
            string dlcServiceId = m_Parent.DlcLocater().GetCommonService<ICompilerDescriptionService>().GetUnitCompiler(this);
            if (string.IsNullOrEmpty(dlcServiceId))
            {
                // Could not load DLC
                return null;
            }

            IUnitCompiler unitCompiler = m_LanguageServiceContainer.GetLanguageService<IUnitCompiler>();
            if (unitCompiler != null)
            {
                // A cached compiler is reused only if its language and context still match this
                // unit; each reuse attaches it again, and a failed attach throws
                // BlockLogicException.
                if (unitCompiler.Language == this.ProgrammingLanguage
                    && unitCompiler.Context == this.ProgrammingContext)
                {
                    if (!unitCompiler.Attach(this))
                    {
                        throw new BlockLogicException("Can't attach " + this.ProgrammingLanguage.ToString()
                            + " and " + this.ProgrammingContext +
                            " to unit compiler instance");
                    }
                    return unitCompiler;
                }
                else
                {
                    // A mismatch, such as after ConvertTo changed the language, removes the stale
                    // compiler so a new one is loaded below.
                    m_LanguageServiceContainer.RemoveService(typeof(IUnitCompiler));
                }
            }

            var dlc = m_Parent.DlcLocater().TryLoadDlc<IDlc>(dlcServiceId);
            IUnitCompilerFactory factory = dlc as IUnitCompilerFactory;
            // A factory DLC creates the compiler with a null argument; otherwise the DLC itself
            // must be the compiler. A DLC that fails to load leaves both null and throws
            // NotSupportedException.
            unitCompiler = (factory == null ? null : factory.CreateUnitCompiler(null)) ?? dlc as IUnitCompiler;

            if (unitCompiler == null)
            {
                throw new NotSupportedException("Unit compiler instance doesn't implement IUnitCompiler");
            }

            if (!unitCompiler.Attach(this))
            {
                throw new BlockLogicException("Can't attach " + this.ProgrammingLanguage.ToString()
                    + " and " + this.ProgrammingContext +
                    " to unit compiler instance");
            }

            // Cached only after a successful attach, so later requests can reuse it.
            m_LanguageServiceContainer.AddService(typeof(IUnitCompiler), unitCompiler);
            return unitCompiler;
        }

        public object GetLanguageService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }

            // Resolved by the type's full name through the string overload.
            return GetLanguageService(serviceType.FullName);
        }
        #endregion
        #region ICloneable Members

        /// <summary>
        /// Creates a copy of the compile unit. 
        /// </summary>
        /// <remarks>
        /// The created copy is attached to the block this compile unit belongs to.
        /// Hence that block needs to be in the Transactional - Write state.
        /// </remarks>
        public object Clone()
        {
            // create CoreObject from attribute initializers
            var coreAttributesInitializers = new PEDictionary<Type, PEDictionary<string, object>>();
            // The clone is created in the same core context as this unit and needs m_Collection,
            // so the unit must be attached.
            ICoreContext backupCoreContext = m_CoreObject.Context;
            bool isOnline = ((ITargetInfoProvider)Parent).PLC.IsOnline;

            // The title and comment are copied only as single strings stored under the current
            // project language; element comments, debug information and compiled bytes are not
            // part of the initializers.
            var coreAttributeInitializer = CreateCoreAttributesInitializer(backupCoreContext, SubType,
                                                                     Title,
                                                                     CoreAttributes.Protection,
                                                                     CoreAttributes.Password, isOnline);
            coreAttributesInitializers.Add(coreAttributeInitializer.Key, coreAttributeInitializer.Value);

            string additionalData;
            GetAdditionalData(out additionalData);

            // A new net id from the collection gives the clone its own RefID; code XML, versions
            // and additional data are copied.
            var compileUnitDataInitializer = CreateCompileUnitDataInitializer(ProgrammingLanguage, m_Collection.NetIdProvider.AcquireId(),
                                                                 ProgrammingContext, Xml, m_CompileUnitData.DataVersion,
                                                                 additionalData, m_CompileUnitData.AdditionalDataVersion);
            coreAttributesInitializers.Add(compileUnitDataInitializer.Item1, compileUnitDataInitializer.Item2);

            // The variable holds the comment text; a comment set is added only when there is one,
            // since CreateCompileUnitCommentDataInitializer rejects empty text.
            string title = Comment;
            if (!string.IsNullOrEmpty(title))
            {
                var commentAttributeInitializer = CreateCompileUnitCommentDataInitializer(backupCoreContext, title, isOnline);
                coreAttributesInitializers.Add(commentAttributeInitializer.Key, commentAttributeInitializer.Value);
            }

            // The clone is transient exactly when the parent's core object is.
            ICoreObject coreObject = CreateCoreObject(backupCoreContext, Parent.CoreObject.IsTransient,
                                                           coreAttributesInitializers);

            // create new CompileUnit from CoreObject
            var newUnit = new CompileUnit(coreObject, m_Parent);
            // Attached to the same collection and protection state as this unit, so it encrypts
            // through the same session.
            newUnit.AttachToBlock(m_Collection, m_ProtectionState);
            return newUnit;
        }
        #endregion

        internal int AddElementComment(string elementComment, CultureInfo culture)
        {
            // Sets the Idents timestamp after adding.
            return AddElementComment(elementComment, culture, true);
        }

        public void DeleteElementComment(int dictionaryId)
        {
            // The public id is the store index plus one, so id 1 removes index 0; the timestamp is
            // set whether or not the delete succeeded.
            m_ElementComments.TryDeleteElementComment(dictionaryId - 1);
            Parent.TimeStamps.Set(TimestampType.Idents);
        }


        public string this[int dictionaryId]
        {
            get
            {
                // An id with no comment reads as an empty string.
                return GetElementComment(dictionaryId);
            }
            set
            {
                // Setting updates the comment and sets the Idents timestamp.
                UpdateElementComment(dictionaryId, value);
            }
        }

        private int AddElementCommentUsingProjectCulture(string elementComment)
        {
            // Uses the current project language of the core context.
            CultureInfo culture = CommentUtilities.CurrentProjectLanguage(CoreObject.Context);
            return AddElementComment(elementComment, culture);
        }
        #endregion

        #region ElementComments
        public int ElementCommmentCount
        {
            get
            {
                // Count of stored element comment dictionaries.
                return m_ElementComments.Count;
            }
        }

        /// <summary>
        /// Adds a language element comment in the current project language.
        /// </summary>
        /// <param name="elementComment">comment for element.</param>
        /// <returns>dictionary id of element comment</returns>
        public int AddElementComment(string elementComment)
        {
            // The returned id is one above the store index, and the Idents timestamp is set.
            return AddElementCommentUsingProjectCulture(elementComment);
        }

        public string GetElementComment(int dictionaryId)
        {
            string comment;
            // Id 1 reads store index 0; a failed lookup returns an empty string.
            if (m_ElementComments.TryGetElementComment(dictionaryId - 1, out comment))
            {
                return comment;
            }
            return string.Empty;
        }

        public bool IsElementCommentDictionaryIdValid(int dictionaryId)
        {
            ICoreText coreText;
            // Valid only when the lookup succeeds and yields a core text.
            return m_ElementComments.TryGetElementCommentCoreText(dictionaryId - 1, out coreText)
                     && coreText != null;
        }

        public ICoreText GetElementCommentCoreText(int dictionaryId)
        {
            ICoreText coreText;
            // Null when no comment exists for the id.
            if (m_ElementComments.TryGetElementCommentCoreText(dictionaryId - 1, out coreText))
                return coreText;
            else
                return null;
        }

        public int AddElementCommentDictionary(IDictionary<CultureInfo, string> newDictionary)
        {
            // args check
            if (newDictionary == null)
            {
                // Null and empty dictionaries are rejected before anything is stored.
                throw new ArgumentNullException("newDictionary");
            }
            if (newDictionary.Count == 0)
            {
                throw new ArgumentException("Empty dictionary isn't supported.", "newDictionary");
            }

            // Returns the one-based id; unlike AddElementComment no timestamp is set here.
            return m_ElementComments.AddElementCommentDictionary(newDictionary) + 1;
        }

        public void UpdateElementCommentDictionary(int dictionaryId, IDictionary<CultureInfo, string> dictionary)
        {
            // args check
            if (dictionary == null)
            {
                // Same checks as adding; an update with no entries is refused.
                throw new ArgumentNullException("dictionary");
            }
            if (dictionary.Count == 0)
            {
                throw new ArgumentException("Empty dictionary isn't supported.", "dictionary");
            }

            // Updates the entry at id minus one and sets no timestamp.
            m_ElementComments.UpdateElementCommentDictionary(dictionaryId - 1, dictionary);
        }

        public IDictionary<CultureInfo, string> GetElementCommentDictionary(int dictionaryId)
        {
            IDictionary<CultureInfo, string> dictionary;
            if (m_ElementComments.TryGetElementCommentDictionary(dictionaryId - 1, out dictionary))
            {
                return dictionary;
            }
            // Null when the id has no dictionary.
            return null;
        }



        /// <summary>
        /// Removes dictionary of comments and does book-keeping
        /// </summary>
        /// <returns>true if the dictionary has removed; else false</returns>
        public bool RemoveEmptyElementCommentList()
        {
            // The Idents timestamp is set whether or not a list was removed.
            bool isListDeleted = m_ElementComments.RemoveEmptyElementCommentList();
            Parent.TimeStamps.Set(TimestampType.Idents);
            return isListDeleted;
        }

        public void UpdateElementComment(int dictionaryId, string elementComment)
        {
            // The timestamp is set even when the update does not succeed.
            m_ElementComments.TryUpdateElementComment(dictionaryId - 1, elementComment);
            Parent.TimeStamps.Set(TimestampType.Idents);
        }

        public bool CommentHasTranslations(int dictionaryId)
        {
            ICoreText theCoreText;

            // An unknown id counts as having no translations.
            if (!m_ElementComments.TryGetElementCommentCoreText(dictionaryId - 1, out theCoreText))
                return false;

            // For example invariant plus one project culture gives 2 and true; invariant alone
            // gives 1 and false.
            var allCultures = theCoreText.GetAllCultures();

            // One for invariant, one for main project culture form DB to import from
            return allCultures.Length >= 2;
        }

        public IEnumerable<KeyValuePair<int, ICoreTextDataAccess>> EnumerateElementComments()
        {
            // Enumerates the store's entries with the keys it supplies.
            return m_ElementComments.EnumerateElementComments();
        }

        #endregion

        internal void OnAdditionalDataChanged(object sender, EventArgs eventArgs)
        {
            // Additional data changes set the Code timestamp.
            TriggerTimestamp(TimestampType.Code);
        }

        internal void OnCommentChange(object sender, EventArgs eventArgs)
        {
            // Comment changes set the Idents timestamp.
            TriggerTimestamp(TimestampType.Idents);
        }

        internal void OnDataChanged(object sender, EventArgs e)
        {
            // DataBlock must not rely on changes in 'ProgramStructure' but on 'Idents'
            // because they (instances of PlusStructMember) implement ICompileUnitDataBagHost while 
            // DBInstance is the ending element -- bad design!
            TriggerTimestamp((m_Parent is PlusDataBlock) ? TimestampType.Idents : TimestampType.ProgramStructure);
        }

        internal void OnLanguageChanged(object sender, EventArgs eventArgs)
        {
            // A language change alters program structure.
            TriggerTimestamp(TimestampType.ProgramStructure);
        }

        internal void OnTitleChange(object sender, EventArgs eventArgs)
        {
            // The event is raised even when detached; only the timestamp depends on attachment.
            TitleChanged?.Invoke(EventArgs.Empty);

            TriggerTimestamp(TimestampType.Idents);
        }

        /// <summary>
        /// start a timestamp if this compileunit is attached to a block
        /// </summary>
        /// <param name="timestampType"></param>
        private void TriggerTimestamp(TimestampType timestampType)
        {
            // Detached units set no timestamps, so changes made before attaching do not touch the
            // parent's timestamps.
            if (m_IsAttached)
            {
                m_Parent.TimeStamps.Set(timestampType);
                // After setting the timestamp the collection records the parent's load-relevant
                // modified value.
                m_Collection.LastLoadRelevantChange = m_Parent.TimeStamps.LoadRelevantModified;
            }
        }

        private UnitSubtype SubType
        {
            // Enum.Parse is case-sensitive and throws ArgumentException for empty or unknown text,
            // where IsVisible falls back to visible; Clone reads the subtype through this
            // property.
            get { return (UnitSubtype)Enum.Parse(typeof(UnitSubtype), CoreAttributes.Subtype); }
            set { CoreAttributes.Subtype = value.ToString(); }
        }

        internal int AddElementComment(string elementComment, CultureInfo culture, bool trigger)
        {
            // The store index plus one; a store index of 3 gives id 4.
            int uid = 1 + m_ElementComments.AddElementComment(elementComment, culture);
            // Callers such as the serializer can pass false to add comments without setting the
            // timestamp.
            if (trigger)
            {
                Parent.TimeStamps.Set(TimestampType.Idents);
            }

            return uid;
        }

        private static CoreTextAttribute CreateCoreTextAttribute(ICoreContext coreContext, bool isOnline)
        {
            // add attribute set
            return !isOnline ? CoreTextAttribute.CreateInstance(coreContext, BlockCommentCategoryData.FullName) : CoreTextAttribute.CreateInstance();
        }

        private static ICoreText CreateCoreText(ICoreContext coreContext, bool isOnline)
        {
            ICoreText coreText;
            if (isOnline)
            {
                // Online core texts get no category.
                coreText = Siemens.Automation.ObjectFrame.CoreText.CreateInstance(coreContext);
            }
            else
            {
                // set category of language comment to be default category - aka blockcomment
                coreText = Siemens.Automation.ObjectFrame.CoreText.CreateInstance(coreContext);
                // Offline core texts get the block-comment category, created if it does not exist
                // yet.
                coreText.Category = CommentUtilities.GetOrCreateCategory(coreContext, true, BlockCommentCategoryData.FullName);
            }

            return coreText;
        }

        private static object LanguageServiceCreatorCompileUnit(ILanguageServiceContainer container, string serviceName)
        {
            // Creates a new uid provider only for its own service name; any other name returns
            // null.
            if (typeof(ICommonUIdProvider).FullName == serviceName)
            {
                return new CommonUIdProvider();
            }
            return null;
        }

        private IDataBagHostSerializer LanguageServiceCreatorDataBagHostSerializer(ILanguageServiceContainer container, string serviceName)
        {
            //if a caller insists on a DataBagHostSerializer, it must request it because this is restricted
            if (typeof(IDataBagHostSerializer).FullName != serviceName)
                throw new InvalidOperationException("The requested service name does not match the delivered service!");

            IServiceProvider serviceProvider = m_CoreObject as IServiceProvider;
            // Without the core object as a service provider no serializer is returned.
            if (serviceProvider == null)
                return null;

            return serviceProvider.GetService(typeof(IDataBagHostSerializer)) as IDataBagHostSerializer;
        }

        private IDataBagHostDeserializer LanguageServiceCreatorDataBagHostDeserializer(ILanguageServiceContainer container, string serviceName)
        {
            //if a caller insists on a DataBagHostDeserializer, it must request it because this is delicate
            if (typeof(IDataBagHostDeserializer).FullName != serviceName)
                throw new InvalidOperationException("The requested service name does not match the delivered service!");

            IServiceProvider serviceProvider = m_CoreObject as IServiceProvider;
            // Null when the core object offers no services.
            if (serviceProvider == null)
                return null;

            return serviceProvider.GetService(typeof(IDataBagHostDeserializer)) as IDataBagHostDeserializer;
        }

        private void SetAdditionalData(string content)
        {
            // Null or empty content is ignored.
            if (!string.IsNullOrEmpty(content))
            {
                XmlTextReader textReader = SecureXmlTextReader.Create(new StringReader(content));
                // Only the first node is checked: content starting with an element named other
                // than AdditionalInformation, such as "<Foo/>", is dropped without an error, while
                // content starting with another node type is stored unchecked.
                bool firstNodeIsElement = textReader.Read() && textReader.NodeType == XmlNodeType.Element;
                if (firstNodeIsElement && textReader.Name != "AdditionalInformation")
                    return;

                CoreXmlBlob coreXmlBlob = new CoreXmlBlob(content);
                // Replaces the whole blob.
                m_CompileUnitData.AdditionalData = coreXmlBlob;
            }
        }


        #region IPropertyDirectAccess
        void IPropertyDirectAccess.SetValueWithoutCommand(string attribute, object value)
        {
            // String-based attributes ignore values that are not strings.
            var stringValue = value as string;
            switch (attribute)
            {
                case "XMLSource":
                    // External XML goes through the serializer's validating setter.
                    if (stringValue != null)
                        XmlHelper.SetAndValidateExternalXml(stringValue);
                    break;
                case "Language":
                case "NumericLanguage":
                    // A string must match an enum name exactly before it is parsed; enum and int
                    // values are cast directly, and any other value leaves the language unchanged.
                    if (stringValue != null && Enum.IsDefined(typeof(ProgrammingLanguage), value))
                        ProgrammingLanguage = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), stringValue);
                    else if (value is ProgrammingLanguage || value is int)
                        ProgrammingLanguage = (ProgrammingLanguage)value;
                    break;
                case "AdditionalInformation":
                    if (stringValue != null)
                        SetAdditionalData(stringValue);
                    break;
                case "EomXmlSource":
                    // Validation errors surface as UserException from SetAndValidateEOMXml.
                    if (stringValue != null)
                        SetAndValidateEOMXml(stringValue);
                    break;
                case "Index":
                case "LanguageType":
                    // These attributes are accepted and ignored.
                    break;
                default:
                    // Unknown attribute names throw NotSupportedException.
                    throw new NotSupportedException("The method or operation is not implemented.");
            }
        }
        #endregion IPropertyDirectAccess

        public bool Protect(IBlockCryptSession cryptSession, ProtectionMode protectionMode, string passwordHash)
        {
            // Units the data marks as unprotectable report success without changing anything.
            if (m_CompileUnitData.IsUnProtectable)
            {
                return true;
            }

            // Protection attributes are written before encryption, so they stay set when
            // EncryptData returns false.
            InternalUtilities.SetProtection(CoreObject, protectionMode, passwordHash);
            return m_CompileUnitData.EncryptData(cryptSession);
        }

        public bool UnProtect(IBlockCryptSession cryptSession)
        {
            if (m_CompileUnitData.IsUnProtectable)
            {
                return true;
            }
            // No password means there is nothing to decrypt, so success is reported.
            if (string.IsNullOrEmpty(CoreAttributes.Password))
            {
                return true;
            }
            if (m_CompileUnitData.DecryptData(cryptSession))
            {
                // Protection is cleared only after a successful decryption.
                InternalUtilities.SetProtection(CoreObject, ProtectionMode.Unprotected, null);
                return true;
            }
            return false;
        }

        void IUpdateAllCoreTextsAccessRights.UpdateAllCoreTextAccessRights()
        {
            // Internal when the parent is know-how protected or a system block; constant also when
            // it is a locked instance of a library user type, so a locked instance that is neither
            // gives constant true and internal false.
            bool isInternal = Parent.IsKnowHowProtected || Parent.IsSystem;
            bool isConstant = isInternal || Parent.IsLockedInstanceOfLibraryUserType;

            UpdateAllCoreTextAccessRights(isConstant, isInternal);
        }

        private void UpdateAllCoreTextAccessRights(bool isConstant, bool isInternal)
        {
            // CoreAttributes
            CommentUtilities.SetCommentAccessFlags(CoreAttributes, isConstant, isInternal);
            // CompileUnitCommentData
            CommentUtilities.SetCommentAccessFlags(CompileUnitCommentData.Comment, isConstant, isInternal);

            // m_ElementComments
            foreach (ICoreText coreText in m_ElementComments)
                CommentUtilities.SetCommentAccessFlags(coreText, isConstant, isInternal);
        }

        #region IPropertyContainer members

        event EventHandler IPropertyContainer.ObjectChanged
        {
            // Handlers are neither stored nor raised.
            add { }
            remove { }
        }

        #region PropertyBinding

        IList<string> IPropertyContainer.Properties
        {
            get
            {
                // Property names come from the adapter dictionary.
                return ((IPropertyContainer)PropertyAdapterDictionary).Properties;
            }
        }

        #endregion PropertyBinding

        IPropertyAdapter IPropertyContainer.this[string name]
        {
            get
            {
                // The unit's own adapters win; the core object's property container is asked only
                // when none matches, and null is returned if neither has one.
                IPropertyAdapter adapter = ((IPropertyContainer)PropertyAdapterDictionary)[name];
                if (adapter == null)
                {
                    IPropertyContainer propContainer = m_CoreObject.GetCoreService(typeof(IPropertyContainer)) as IPropertyContainer;
                    if (propContainer != null)
                    {
                        adapter = propContainer[name];
                    }
                }
                return adapter;
            }
        }

        #endregion


        #region IServiceProvider Members

        object IServiceProvider.GetService(Type serviceType)
        {
            // Property, browsing and working-context requests are answered by this unit itself.
            if (serviceType == typeof(IPropertyContainer))
            {
                return this;
            }

            if (serviceType == typeof(IBrowsable))
            {
                return this;
            }

            if (serviceType == typeof(ICoreIdentitySupport))
            {
                // Identity support comes from the core object's core services, while the common id
                // and data bag services come from its service provider.
                return m_CoreObject.GetCoreService(serviceType);
            }

            if (serviceType == typeof(ICommonObjectIdSupport) || serviceType == typeof(IStrongCommonObjectIdSupport))
            {
                return ((IServiceProvider)m_CoreObject).GetService(serviceType);
            }

            if (serviceType == typeof(ICoreObject))
            {
                return m_CoreObject;
            }

            if (serviceType == typeof(IWorkingContextProvider))
            {
                return this;
            }

            if (serviceType == typeof(ICompileUnitDataBagHost))
            {
                return ((IServiceProvider) m_CoreObject).GetService(serviceType);
            }

            if (serviceType == typeof(ICompileUnitDataBags))
            {
                // Data bag collection requests are answered with the core object's data bag host
                // service.
                return ((IServiceProvider) m_CoreObject).GetService(typeof(ICompileUnitDataBagHost));
            }
            if (serviceType == typeof(IDataBagHostSerializer))
            {
                return ((IServiceProvider)m_CoreObject).GetService(serviceType);
            }

            if (serviceType == typeof(IDataBagHostDeserializer))
            {
                return ((IServiceProvider)m_CoreObject).GetService(serviceType);
            }

            // Other service types return null; language services are not consulted here.
            return null;
        }


        #endregion

        #region IBrowsable methods

        IBrowsableTypeInfo IBrowsable.GetBrowsableType()
        {
            // Browsing is delegated to the core object.
            return ((IBrowsable)m_CoreObject).GetBrowsableType();
        }

        IBrowsableCollection IBrowsable.GetRelatedObjects(
            string[] relationNames,
            IBrowsingFilter filter, IBrowsingSorter sorter,
            string[] preloadAttributes,
            BrowsableCollectionBehavior collectionBehavior)
        {
            return ((IBrowsable)m_CoreObject).GetRelatedObjects(relationNames, filter, sorter, preloadAttributes, collectionBehavior);
        }

        bool IBrowsable.IsLink
        {
            get { return ((IBrowsable)m_CoreObject).IsLink; }
        }

        bool IBrowsable.SupportsMultiRelationQuery
        {
            get { return ((IBrowsable)m_CoreObject).SupportsMultiRelationQuery; }
        }

        bool IBrowsable.IsDeleted
        {
            // Reports the core object's deleted state, not the IsDeleted flag kept by this class.
            get { return m_CoreObject.IsDeleted; }
        }

        IWorkingContext IWorkingContextProvider.WorkingContext
        {
            get
            {
                // The working context comes from the parent block.
                return m_Parent.GetWorkingContext();
            }
        }
        #endregion

        ElementComments ICompileUnitForSerializer.ElementComments
        {
            // Gives the serializer the live store, so its changes apply to this unit directly.
            get { return m_ElementComments; }
        }

        ICompileUnitInternal ICompileUnitForSerializer.CompileUnit
        {
            get { return this; }
        }

        int ICompileUnitForSerializer.AddElementComment(string elementComment, CultureInfo culture, bool trigger)
        {
            // The serializer chooses whether the Idents timestamp is set.
            return AddElementComment(elementComment, culture, trigger);
        }
    }
}
