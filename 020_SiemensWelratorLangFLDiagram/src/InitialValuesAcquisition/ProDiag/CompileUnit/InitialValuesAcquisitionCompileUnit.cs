/*
 * Provides a compile unit that belongs to a target block and takes its core object from another
 * compile unit, so that statement compilers can be built for that block. The working context is
 * resolved from the parent block's locater on first use. The block-logic extraction interface is
 * then resolved from that context and builds the AWL and Plus statement compilers on first
 * request. Both compilers are cached per unit. Dispose releases them and clears the caches so that
 * the next request builds new ones. GetCompiler hands out the Plus compiler.
 */
using Siemens.Automation.Basics;
using global::System;
using global::System.Collections.Generic;
using global::System.Globalization;
using global::System.Xml;
using global::System.Xml.XPath;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.DOLInternal;
using Siemens.Welrator.Lang.eomexml;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.Helpers.Utilities;
using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Helpers.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.CompileUnit
{
    internal sealed class InitialValuesAcquisitionCompileUnit : ICompileUnitInternal, ICompileUnit, ICloneable, ILanguageServiceProvider, IElementCommentDictionary
    {
        /// <summary>
        /// Compiler caches: null until the first request and null again after Dispose.
        /// </summary>
        private IPlusStatementCompiler m_PlusStatementListCompiler;
        private IAwlStatementCompiler m_AwlStatementListCompiler;
        /// <summary>
        /// Resolved lazily by the WorkingContext and BlockLogicExtractionInterface properties and
        /// then reused for the life of the unit.
        /// </summary>
        private IWorkingContext m_WorkingContext;
        private IBlockLogicExtractionInterface m_BlockLogicExtractionInterface;

        /// <summary>
        /// The source unit supplies only its core object; everything else is derived later from the
        /// parent block.
        /// </summary>
        public InitialValuesAcquisitionCompileUnit(IBlock parent, ICompileUnit sourceCompileUnit)
        {
            if (parent == null)
                throw new ArgumentNullException(nameof (parent));
            if (sourceCompileUnit == null)
                throw new ArgumentNullException("sourceCompileUnit");
            Parent = parent;
            CoreObject = sourceCompileUnit.CoreObject;
        }

        /// <summary>
        /// Holds the object the source unit returned at construction, so this unit and the source
        /// refer to the same core object.
        /// </summary>
        public ICoreObject CoreObject { get; }

        /// <summary>
        /// Resolved on first access and cached. Parent must implement IIECPLObject, otherwise the
        /// cast throws InvalidCastException here.
        /// </summary>
        private IWorkingContext WorkingContext => m_WorkingContext ?? (m_WorkingContext = ((IIECPLObject) Parent).DlcLocater().WorkingContext);

        /// <summary>
        /// Also cached on first use; reading it forces WorkingContext first, so the first compiler
        /// request triggers both lookups.
        /// </summary>
        private IBlockLogicExtractionInterface BlockLogicExtractionInterface => m_BlockLogicExtractionInterface ?? (m_BlockLogicExtractionInterface = WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>());

        public IEnumerable<KeyValuePair<int, ICoreTextDataAccess>> EnumerateElementComments()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both accessors discard the handler, so subscribing has no effect and no handler is ever
        /// called.
        /// </summary>
        public event TitleChanged TitleChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Fixed at construction; it is the block whose locater supplies the working context.
        /// </summary>
        public IBlock Parent { get; }

        public ProgrammingLanguage ProgrammingLanguage { get; set; }

        /// <summary>
        /// Computed on every read from the current ProgrammingLanguage, so it follows later changes
        /// to that property.
        /// </summary>
        public MultiLanguageString ProgrammingLanguageString => (MultiLanguageString) ProgrammingLanguageToString.AsString(ProgrammingLanguage);

        public IUnitCompiler GetUnitCompiler()
        {
            throw new NotImplementedException();
        }

        public IUnitCompiler TryGetUnitCompiler()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Built once through the extraction interface with this unit as owner, then returned
        /// unchanged on later calls until Dispose clears the cache.
        /// </summary>
        public IAwlStatementCompiler GetAwlCompiler()
        {
            if (m_AwlStatementListCompiler == null)
                m_AwlStatementListCompiler = BlockLogicExtractionInterface.CreateAwlStatmentCompiler(this, false);
            return m_AwlStatementListCompiler;
        }

        /// <summary>
        /// Releases the statement compilers this unit created; a later request creates new ones.
        /// </summary>
        public void Dispose()
        {
            (m_AwlStatementListCompiler as IDisposable)?.Dispose();
            (m_PlusStatementListCompiler as IDisposable)?.Dispose();
            // The getters test these fields for null, so clearing them makes the next request
            // create a new compiler instead of returning the disposed one.
            m_AwlStatementListCompiler = null;
            m_PlusStatementListCompiler = null;
        }

        /// <summary>
        /// Callers of the base accessor get the Plus compiler, which is the same cached instance
        /// GetPlusCompiler returns.
        /// </summary>
        public IBaseStatementListCompiler GetCompiler()
        {
            return GetPlusCompiler();
        }

        /// <summary>
        /// Same lazy caching as GetAwlCompiler; the unit passes itself so the compiler works
        /// against this compile unit.
        /// </summary>
        public IPlusStatementCompiler GetPlusCompiler()
        {
            if (m_PlusStatementListCompiler == null)
                m_PlusStatementListCompiler = BlockLogicExtractionInterface.CreatePlusStatementCompiler(this);
            return m_PlusStatementListCompiler;
        }

        public string Comment { get; }
        public string Title { get; }
        public bool IsDeleting { get; }
        public bool IsDeleted { get; }

        public object Clone()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns null for every service type, so a caller asking this unit for a language service
        /// by type always gets none.
        /// </summary>
        public object GetLanguageService(Type serviceType)
        {
            return null;
        }

        public object GetLanguageService(string serviceName)
        {
            throw new NotImplementedException();
        }

        public string this[int dictionaryId]
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public int ElementCommmentCount => throw new NotImplementedException();
        public int AddElementComment(string elementComment)
        {
            throw new NotImplementedException();
        }

        public void UpdateElementComment(int dictionaryId, string elementComment)
        {
            throw new NotImplementedException();
        }

        public void DeleteElementComment(int dictionaryId)
        {
            throw new NotImplementedException();
        }

        public string GetElementComment(int dictionaryId)
        {
            throw new NotImplementedException();
        }

        public bool IsElementCommentDictionaryIdValid(int dictionaryId)
        {
            throw new NotImplementedException();
        }

        public IDictionary<CultureInfo, string> GetElementCommentDictionary(int dictionaryId)
        {
            throw new NotImplementedException();
        }

        public ICoreText GetElementCommentCoreText(int dictionaryId)
        {
            throw new NotImplementedException();
        }

        public int AddElementCommentDictionary(IDictionary<CultureInfo, string> newDictionary)
        {
            throw new NotImplementedException();
        }

        public void UpdateElementCommentDictionary(int dictionaryId, IDictionary<CultureInfo, string> dictionary)
        {
            throw new NotImplementedException();
        }

        public bool CommentHasTranslations(int dictionaryId)
        {
            throw new NotImplementedException();
        }

        public bool GetAdditionalData(out string additionalData)
        {
            throw new NotImplementedException();
        }

        public bool GetAdditionalData(string elementNode, out string elementContent)
        {
            throw new NotImplementedException();
        }

        public bool GetAdditionalData(string elementNode, out XmlReader elementContentReader)
        {
            throw new NotImplementedException();
        }

        public bool SetAdditionalData(string elementContent, TimestampRelevance timestamp)
        {
            throw new NotImplementedException();
        }

        public IDictionary<CultureInfo, string> TitleDictionary { get; set; }
        public IDictionary<CultureInfo, string> CommentDictionary { get; set; }

        public IDictionary<CultureInfo, string> GetCommentDictionaryForCultures(IEnumerable<CultureInfo> requestedCultureInfos)
        {
            throw new NotImplementedException();
        }

        public string ProgrammingContext { get; set; }
        public Mnemonic Mnemonic { get; }
        public XmlReader XmlReader { get; }
        public XmlWriter XmlWriter { get; set; }
        public XmlDocument XmlDocument { get; set; }
        public bool IsEmpty { get; }
        public string Xml { get; set; }
        public int RefID { get; }

        public IDebugUnitInformation DebugUnitInformation { get; }

        public byte[] Compilation { get; }
        public bool IsVisible { get; set; }
        public IDebugUnitInformation GetDebugUnitInformation(bool create)
        {
            throw new NotImplementedException();
        }

        public string GetComment(CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public void SetComment(string comment)
        {
            throw new NotImplementedException();
        }

        public void SetComment(CultureInfo culture, string comment)
        {
            throw new NotImplementedException();
        }

        public string GetTitle(CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public void SetTitle(string title)
        {
            throw new NotImplementedException();
        }

        public void SetTitle(System.Globalization.CultureInfo culture, string title)
        {
            throw new NotImplementedException();
        }

        public bool Compile()
        {
            throw new NotImplementedException();
        }

        public bool getRootNode(out IClassicNode root)
        {
            throw new NotImplementedException();
        }

        public void FreeAllocatedNativeTemps(IClassicNode root)
        {
            throw new NotImplementedException();
        }

        public bool ConvertTo(ProgrammingLanguage language, bool sendEvents)
        {
            throw new NotImplementedException();
        }

        public void LogMessage(string serviceId, string messageId, DisplayStrategy displayStrategy, int uid, params object[] messageArguments)
        {
            throw new NotImplementedException();
        }

        public string GetExternalXml(string internalXml)
        {
            throw new NotImplementedException();
        }

        public string GetInternalXml(string externalXml, Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport.ImportExportFlags flags)
        {
            throw new NotImplementedException();
        }

        public string GetInternalXml(string externalXml, int uIdOffset, Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport.ImportExportFlags flags)
        {
            throw new NotImplementedException();
        }

        public string GetExternalXml()
        {
            throw new NotImplementedException();
        }

        public bool SetExternalXml(string xml)
        {
            throw new NotImplementedException();
        }

        public UpdateForEditToken PrepareForEdit(IList<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentCheckResult> invalidIdents)
        {
            throw new NotImplementedException();
        }

        public bool UpdateForEdit(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo[] changedIdents, UpdateForEditToken updateEditToken)
        {
            throw new NotImplementedException();
        }

        public bool UpdateMake(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo[] updateInfos, bool updateCalls)
        {
            throw new NotImplementedException();
        }

        public bool Update(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo[] updateInfos)
        {
            throw new NotImplementedException();
        }

        public bool UpdateAllCalls(CallUpdateType callUpdateType, IUpdateAllCallsStructure updateAllCallsStructure, out bool modified)
        {
            throw new NotImplementedException();
        }

        public CallUpdateType GetCallUpdateType(int uid)
        {
            throw new NotImplementedException();
        }

        public bool UpdateCall(CallUpdateType callUpdateType, int uid, ref string xml, bool keepOldAndForce, IUIdProvider uIDProvider = null)
        {
            throw new NotImplementedException();
        }

        public string GetXmlForIdents(IList<int> refIds, string[] str)
        {
            throw new NotImplementedException();
        }

        public int CanGetIdentsForXml(string externalXml)
        {
            throw new NotImplementedException();
        }

        public IList<int> GetIdentsForXml(string externalXml)
        {
            throw new NotImplementedException();
        }

        public void CreateXrefLocationsForIdents(IList<int> refIds, IList<int> uIds, bool clean)
        {
            throw new NotImplementedException();
        }

        public void WriteExternalXml(XmlWriter writer)
        {
            throw new NotImplementedException();
        }

        public void ExportXml(XmlWriter writer, CompileUnitExportFlags exportFlags)
        {
            throw new NotImplementedException();
        }

        public string RenumberUIds(string xml, RenumberUIdsContext context)
        {
            throw new NotImplementedException();
        }

        public void LogMessage(string serviceId, string messageId, DisplayStrategy displayStrategy, int uid, IFeedbackContext feedbackContext, params object[] messageArguments)
        {
            throw new NotImplementedException();
        }

        public void LogMessage(string serviceId, string messageId, DisplayStrategy displayStrategy, IFeedbackContext feedbackContext, params object[] messageArguments)
        {
            throw new NotImplementedException();
        }
        #region protection

        public bool Protect(IBlockCryptSession cryptSession, ProtectionMode protectionMode, string passwordHash)
        {
            throw new NotImplementedException();
        }

        public bool UnProtect(IBlockCryptSession cryptSession)
        {
            throw new NotImplementedException();
        }

        #endregion

        public void ResetDebugInfo()
        {
            throw new NotImplementedException();
        }

        public bool RemoveEmptyElementCommentList()
        {
            throw new NotImplementedException();
        }

        public string RawAdditionalInformation
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public void SetCompilationResult(byte[] date)
        {
            throw new NotImplementedException();
        }

        public void SetAndValidateEOMXml(string result)
        {
            throw new NotImplementedException();
        }

        public void SetXmlWriter(XmlWriter value, bool onlySetWhenDifferent)
        {
            throw new NotImplementedException();
        }

        public void SetXmlString(string value, bool onlySetWhenDifferent)
        {
            throw new NotImplementedException();
        }

        public void SetXmlDocument(XmlDocument value, bool onlySetWhenDifferent)
        {
            throw new NotImplementedException();
        }

        public IAwlStatementCompilerInternal CreateAwlCompiler(bool setDebugUnitInfoCreator)
        {
            throw new NotImplementedException();
        }

        #region ICompileUnitInternal Members

        int ICompileUnitInternal.UsedLStack { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        List<LabelOffset> ICompileUnitInternal.Jumps => throw new NotImplementedException();

        public CoreXmlBlob RawData
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public Version DataVersion
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        CoreXmlBlob ICompileUnitInternal.DebugData
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public Version DebugDataVersion
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public bool IsUnprotected => throw new NotImplementedException();
        #endregion
    }
}
