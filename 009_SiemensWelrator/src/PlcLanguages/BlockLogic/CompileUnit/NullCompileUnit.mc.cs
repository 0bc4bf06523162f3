/*
 * Answers the full compile unit interface for a unit that cannot be worked with. Every property,
 * method and event throws InvalidOperationException with one shared message, except CoreObject,
 * IsDeleting, IsDeleted and RefID. The public constructor copies the deletion flags and the
 * reference id from a core object once, so later changes to that object are not seen here. The
 * private constructor builds the shared Invalid instance, which has no core object, reports itself
 * deleted and holds no reference id. Callers can read those four members without an exception, but
 * any other call fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit
{
    #region class NullCompileUnit

    /// <summary>
    /// Null implementation of <see cref="ICompileUnit"/>.
    /// Library internally used only. Never keep a reference to it.
    /// </summary>
    internal sealed partial class NullCompileUnit : ICompileUnit,
        ICloneable,
        ILanguageServiceProvider,
        IElementCommentDictionary
    {
        /// <summary>
        /// One message for every throwing member, so callers see the same text whichever member
        /// they touched.
        /// </summary>
        private const string ErrInstanceInvalid = "Instance is invalid or deleted.";

        /// <summary>
        /// Shared instance made by the private constructor: its CoreObject is null, IsDeleted is
        /// true, and RefID throws because no id is stored.
        /// </summary>
        internal static ICompileUnit Invalid = new NullCompileUnit();

        /// <summary>
        /// Nullable so that the shared instance can hold no id; only the public constructor sets
        /// it.
        /// </summary>
        private int? m_RefID;

        public NullCompileUnit(ICoreObject coreObject)
        {
            // A core object is required here; only the private constructor leaves CoreObject null.
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            CoreObject = coreObject;

            // Snapshots taken once; if the core object is deleted later, these properties keep the
            // values they had at construction.
            IsDeleting = CoreObject.IsDeleting;
            IsDeleted = CoreObject.IsDeleted;

            // The id is read now from the core object's compile unit attribute set, so RefID
            // answers from this stored value and not from the core object.
            m_RefID = GenericAttributeAccessor.AttributeSet<ICompileUnitData>(CoreObject).RefID;
        }

        private NullCompileUnit()
        {
            CoreObject = null;
            IsDeleting = false;
            // Marked as already deleted rather than deleting, so callers that test IsDeleted treat
            // the shared instance as gone.
            IsDeleted = true;
        }

        /// <summary>
        /// Both reading and assigning throw, so titles cannot be read or stored through this
        /// instance.
        /// </summary>
        public IDictionary<CultureInfo, string> TitleDictionary
        {
            get
            {
                throw new InvalidOperationException(ErrInstanceInvalid);
            }
            set
            {
                throw new InvalidOperationException(ErrInstanceInvalid);
            }
        }

        public IDictionary<CultureInfo, string> CommentDictionary
        {
            get
            {
                throw new InvalidOperationException(ErrInstanceInvalid);
            }
            set
            {
                throw new InvalidOperationException(ErrInstanceInvalid);
            }
        }

        /// <summary>
        /// Throws before the argument is looked at, so an empty culture list fails the same way as
        /// any other.
        /// </summary>
        public IDictionary<CultureInfo, string> GetCommentDictionaryForCultures(IEnumerable<CultureInfo> relevantCultures)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        /// <summary>
        /// The one property with no condition: it holds the given core object, or null for the
        /// shared instance.
        /// </summary>
        public ICoreObject CoreObject { get; }
        public IBlock Parent
        {
            get { throw new System.InvalidOperationException(ErrInstanceInvalid); }
        }

        /// <summary>
        /// Neither the language nor its display string can be read, and the setter throws too.
        /// </summary>
        public ProgrammingLanguage ProgrammingLanguage
        {
            get
            {
                throw new System.InvalidOperationException(ErrInstanceInvalid);
            }
            set
            {
                throw new System.InvalidOperationException(ErrInstanceInvalid);
            }
        }

        public Siemens.Automation.Basics.MultiLanguageString ProgrammingLanguageString
        {
            get
            {
                throw new System.InvalidOperationException(ErrInstanceInvalid);
            }
        }

        public string ProgrammingContext
        {
            get { throw new InvalidOperationException(ErrInstanceInvalid); }
            set { throw new InvalidOperationException(ErrInstanceInvalid); }
        }

        public Mnemonic Mnemonic { get { throw new System.InvalidOperationException(ErrInstanceInvalid); } }

        public XmlReader XmlReader { get { throw new System.InvalidOperationException(ErrInstanceInvalid); } }

        public XmlWriter XmlWriter { get { throw new System.InvalidOperationException(ErrInstanceInvalid); } set { throw new System.InvalidOperationException(ErrInstanceInvalid); } }

        public XmlDocument XmlDocument { get { throw new System.InvalidOperationException(ErrInstanceInvalid); } set { throw new System.InvalidOperationException(ErrInstanceInvalid); } }

        /// <summary>
        /// Throws instead of reporting true, so emptiness cannot be tested on this instance.
        /// </summary>
        public bool IsEmpty { get { throw new System.InvalidOperationException(ErrInstanceInvalid); } }

        public string Xml { get { throw new System.InvalidOperationException(ErrInstanceInvalid); } set { throw new System.InvalidOperationException(ErrInstanceInvalid); } }

        /// <summary>
        /// Returns the id stored at construction if one exists; the shared instance has none and
        /// throws.
        /// </summary>
        public int RefID { get { if (m_RefID != null) return (int)m_RefID; throw new System.InvalidOperationException(ErrInstanceInvalid); } }

        public IDebugUnitInformation DebugUnitInformation { get { throw new System.InvalidOperationException(ErrInstanceInvalid); } }

        /// <summary>
        /// No byte array is returned, not even an empty one.
        /// </summary>
        public byte[] Compilation { get { throw new System.InvalidOperationException(ErrInstanceInvalid); } }

        public bool IsVisible { get { throw new System.InvalidOperationException(ErrInstanceInvalid); } set { throw new System.InvalidOperationException(ErrInstanceInvalid); } }

        /// <summary>
        /// These overloads throw instead of returning false, so their bool result cannot serve as a
        /// not-found check.
        /// </summary>
        public bool GetAdditionalData(out string additionalData) { throw new System.InvalidOperationException(ErrInstanceInvalid); }
        public bool GetAdditionalData(string elementNode, out string elementContent) { throw new System.InvalidOperationException(ErrInstanceInvalid); }
        public bool GetAdditionalData(string elementNode, out XmlReader elementContentReader) { throw new System.InvalidOperationException(ErrInstanceInvalid); }
        public bool SetAdditionalData(string elementContent, TimestampRelevance timestamp) { throw new System.InvalidOperationException(ErrInstanceInvalid); }

        public string Comment { get { throw new InvalidOperationException(ErrInstanceInvalid); } }

        public string Title { get { throw new InvalidOperationException(ErrInstanceInvalid); } }

        /// <summary>
        /// Plain values stored by the constructor; reading them never throws.
        /// </summary>
        public bool IsDeleting { get; }

        public bool IsDeleted { get; }
    }

    #endregion

    #region ICompileUnit

    internal sealed partial class NullCompileUnit
    {
        public IDebugUnitInformation GetDebugUnitInformation(bool create)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        /// <summary>
        /// Dispose throws as well, so a using block around this instance ends in
        /// InvalidOperationException when the block exits.
        /// </summary>
        public void Dispose()
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public string GetComment(CultureInfo culture)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        /// <summary>
        /// Both SetComment overloads throw whether or not a culture is given.
        /// </summary>
        public void SetComment(string comment)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public void SetComment(CultureInfo culture, string comment)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public string GetTitle(CultureInfo culture)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public void SetTitle(string title)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public void SetTitle(CultureInfo culture, string title)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        /// <summary>
        /// Throws instead of returning false, so a failed compile and an unusable unit are told
        /// apart by the exception.
        /// </summary>
        public bool Compile()
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        /// <summary>
        /// The out value is never produced, because the exception comes first.
        /// </summary>
        public bool getRootNode(out IClassicNode root)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public void FreeAllocatedNativeTemps(IClassicNode root)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        /// <summary>
        /// The sendEvents flag has no effect; nothing is converted and no events are sent.
        /// </summary>
        public bool ConvertTo(ProgrammingLanguage language, bool sendEvents)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public IUnitCompiler GetUnitCompiler()
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        /// <summary>
        /// Despite its Try name, this throws instead of returning a result.
        /// </summary>
        public IUnitCompiler TryGetUnitCompiler()
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public IAwlStatementCompiler GetAwlCompiler()
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public IBaseStatementListCompiler GetCompiler()
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public IPlusStatementCompiler GetPlusCompiler()
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        /// <summary>
        /// Nothing is logged; the call itself throws, whatever the message arguments are.
        /// </summary>
        public void LogMessage(string serviceId, string messageId, DisplayStrategy displayStrategy, int uid, params object[] messageArguments)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        #endregion

        #region INodeTransformable

        public string GetExternalXml(string internalXml)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        /// <summary>
        /// Both overloads throw whatever the flags or the offset.
        /// </summary>
        public string GetInternalXml(string externalXml, ImportExportFlags flags)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public string GetInternalXml(string externalXml, int uIdOffset, ImportExportFlags flags)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        #endregion

        #region INetworkEditModeSupport

        public string GetExternalXml()
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public bool SetExternalXml(string xml)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }
        /// <summary>
        /// The list of invalid idents is neither read nor filled.
        /// </summary>
        public UpdateForEditToken PrepareForEdit(IList<IdentCheckResult> invalidIdents)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public bool UpdateForEdit(OperandUpdateInfo[] changedIdents, UpdateForEditToken updateEditToken)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        #endregion

        #region IUpdateAllCallsSupport

        /// <summary>
        /// The update methods throw before any update info is read, so nothing is applied.
        /// </summary>
        public bool UpdateMake(OperandUpdateInfo[] updateInfos, bool updateCalls)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public bool Update(OperandUpdateInfo[] updateInfos)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public bool UpdateAllCalls(CallUpdateType callUpdateType, IUpdateAllCallsStructure updateAllCallsStructure, out bool modified)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public CallUpdateType GetCallUpdateType(int uid)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        /// <summary>
        /// The ref xml keeps the caller's value because the exception is raised before anything is
        /// written, and the optional provider makes no difference.
        /// </summary>
        public bool UpdateCall(CallUpdateType callUpdateType, int uid, ref string xml, bool keepOldAndForce, IUIdProvider uIDProvider = null)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        #endregion

        #region IDependencySupport

        public string GetXmlForIdents(IList<int> refIds, string[] str)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public int CanGetIdentsForXml(string externalXml)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public IList<int> GetIdentsForXml(string externalXml)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        /// <summary>
        /// No cross-reference locations are created for any id list, whatever the clean flag says.
        /// </summary>
        public void CreateXrefLocationsForIdents(IList<int> refIds, IList<int> uIds, bool clean)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        #endregion

        #region IPLCloneable

        /// <summary>
        /// Occurs when <see cref="Title"/> changes.
        /// </summary>
        public event TitleChanged TitleChanged
        {
            // Both subscribing and unsubscribing throw, so handlers can be neither attached nor
            // detached here.
            add
            {
                throw new InvalidOperationException(ErrInstanceInvalid);
            }
            remove
            {
                throw new InvalidOperationException(ErrInstanceInvalid);
            }
        }

        #region ICompileUnit

        /// <summary>
        /// The writer receives nothing before the exception.
        /// </summary>
        public void WriteExternalXml(XmlWriter writer)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public void ExportXml(XmlWriter writer, CompileUnitExportFlags exportFlags)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        #endregion
             
        /// <summary>
        /// No copy can be made; Clone throws like the other members.
        /// </summary>
        public object Clone()
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        #endregion

        #region ILanguageServiceProvider Members

        /// <summary>
        /// No language service is looked up, whether it is asked for by type or by name.
        /// </summary>
        public object GetLanguageService(Type serviceType)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public object GetLanguageService(string serviceName)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        #endregion

        #region IElementCommentDictionary Member

        /// <summary>
        /// Both get and set throw for any id, valid or not.
        /// </summary>
        public string this[int dictionaryId]
        {
            get
            {
                throw new InvalidOperationException(ErrInstanceInvalid);
            }
            set
            {
                throw new InvalidOperationException(ErrInstanceInvalid);
            }
        }

        /// <summary>
        /// Throws instead of reporting zero comments.
        /// </summary>
        public int ElementCommmentCount
        {
            get { throw new InvalidOperationException(ErrInstanceInvalid); }
        }

        public int AddElementComment(string elementComment)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public void UpdateElementComment(int dictionaryId, string elementComment)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public void DeleteElementComment(int dictionaryId)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public string GetElementComment(int dictionaryId)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public IDictionary<CultureInfo, string> GetElementCommentDictionary(int dictionaryId)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public ICoreText GetElementCommentCoreText(int dictionaryId)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public int AddElementCommentDictionary(IDictionary<CultureInfo, string> newDictionary)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        public void UpdateElementCommentDictionary(int dictionaryId, IDictionary<CultureInfo, string> dictionary)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }
        /// <summary>
        /// Throws instead of returning false, even for an id that was never used.
        /// </summary>
        public bool CommentHasTranslations(int dictionaryId)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }
        /// <summary>
        /// Written as a plain method, not an iterator, so the exception comes at the call itself;
        /// ElementComments.EnumerateElementComments, by contrast, defers its work until
        /// enumeration.
        /// </summary>
        public IEnumerable<KeyValuePair<int, ICoreTextDataAccess>> EnumerateElementComments()
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        /// <summary>
        /// Throws instead of returning false, so even a check of an id fails on this instance.
        /// </summary>
        public bool IsElementCommentDictionaryIdValid(int dictionaryId)
        {
            throw new InvalidOperationException(ErrInstanceInvalid);
        }

        #endregion
    }
}
