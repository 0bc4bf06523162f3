/*
 * Base class for unit compilers that keeps one compile unit and its parent's ident manager, both
 * set by Init, which has to run before any member that reads them. As the IIFRManager it stores
 * incoming IFR XML through SetIFR: it rewrites refactored RefIds, lets the derived CheckIFR
 * validate unprotected units, then stores the XML and the debug info. WriteIFR streams both back
 * out, and Update rewrites RefIds in the stored document. Debug information runs through a creator
 * cached in StaticPayLoadCache under the unit's parent. PreCompile looks it up, PostCompile and
 * IntegrateDebugInformation use it, and IntegrateDebugInformation or CompileAborted removes the
 * cache entry.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Xml.Schema;
using System.Xml.XPath;

using Siemens.Welrator.Lang.CodeGenPlus.DOL;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.UIFeatures;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Common;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Base unit compiler, establishes the basic framework for invalid
    /// ident checking and DOL Generation.
    /// </summary>
    public abstract class BaseUnitCompiler:IIFRManager
    {
        #region members
        /// <summary>
        /// Set by Init; most members dereference it without a null check, so a call before Init
        /// throws NullReferenceException.
        /// </summary>
        private ICompileUnit m_CompileUnit;
        /// <summary>
        /// Set by Init from the parent's ident manager; it is null when that manager does not
        /// implement IIdentManager.
        /// </summary>
        private IIdentManager m_IdentManager;
        #endregion members

        #region properties
        protected ICompileUnit CompileUnit
        {
            get { return m_CompileUnit; }
            set { m_CompileUnit = value; }
        }

        protected IIdentManager IdentManager
        {
            get { return m_IdentManager; }
            set { m_IdentManager = value; }
        }
        #endregion properties

        #region Abstract member
        /// <summary>
        /// Derived validation of incoming IFR XML; it may replace the string through ref. When it
        /// returns false, SetIFR clears the unit's XML and debug info and reports failure.
        /// </summary>
        protected abstract bool CheckIFR(ref string ifrXml);
        /// <summary>
        /// Receives schema validation events from readers built by GetValidationReader; derived
        /// classes decide how errors are recorded.
        /// </summary>
        protected abstract void InternalValidationErrorHandler(object sender, ValidationEventArgs args);
        #endregion Abstract member

        #region implementation of IIFRManager
        /// <summary>
        /// Called when compile process aborted
        /// </summary>
        public virtual void CompileAborted()
        {
            // The block-level debug creator is cached under the parent object. Aborting it and
            // deleting the key means a later PreCompile, PostCompile or IntegrateDebugInformation
            // finds no creator for this parent.
            IDebugBlockInformationCreator debugBlockInformationCreator = StaticPayLoadCache.GetValue(CompileUnit.Parent) as IDebugBlockInformationCreator;
            if (debugBlockInformationCreator != null)
            {
                debugBlockInformationCreator.Abort();
            }
            StaticPayLoadCache.DeleteKey(CompileUnit.Parent);

            // The unit's own debug information is also cleared on abort, when it supports
            // IDebugInfoXmlAccess.
            IDebugInfoXmlAccess debugInfoXmlAccess = CompileUnit.DebugUnitInformation as IDebugInfoXmlAccess;

            if (debugInfoXmlAccess != null)
            {
                debugInfoXmlAccess.Reset();
            }
        }
        /// <summary>
        /// A unit counts as locked only when its parent is know-how protected and the protection
        /// service reports it as not unlocked. A null unit throws ArgumentNullException and a null
        /// parent throws ArgumentException.
        /// </summary>
        public static bool IsCompileUnitLocked(ICompileUnit compileUnit)
        {
            return IsClosedKHPBlock(compileUnit);
        }


        /// <summary>
        /// Default implementation ignores the invalid idents and returns the default token; derived
        /// compilers may override it.
        /// </summary>
        public virtual UpdateForEditToken PrepareForEdit(IList<IdentCheckResult> invalidIdents)
        {
            return UpdateForEditToken.Default;
        }

        /// <summary>
        /// Updates Ifr of a compile unit if the latter one contains an ifr structure
        /// with local variables, attributes, FB instances or global variables.
        /// No new Ifr information is requested from LC.
        /// </summary>
        /// <param name="updateInfos">List of operand update infos</param>
        /// <returns>True, if operation succeeded</returns>
        public virtual bool Update(OperandUpdateInfo[] updateInfos)
        {
            // Returns true in every path; a null or empty array leaves the unit untouched.
            if ((updateInfos == null) ||
                (updateInfos.Length == 0))
                return true;

            // Empty units are skipped. UpdateXml edits the document in place, and the document is
            // assigned back through the setter only when something changed.
            if (CompileUnit.IsEmpty == false)
            {
                XmlDocument prevXmlDocument = CompileUnit.XmlDocument;
                bool anythingChanged = UpdateXml(prevXmlDocument, updateInfos);
                if (anythingChanged)
                {
                    CompileUnit.XmlDocument = prevXmlDocument;
                }
            }
            return true;
        }
        #endregion implementation of IIFRManager

        #region Protected Members
        /// <summary>
        /// Returns result of same static call
        /// </summary>
        /// <returns></returns>
        protected bool IsCompileUnitLocked()
        {
            return IsCompileUnitLocked(CompileUnit);
        }


        /// <summary>
        /// Checks if mergedIdentList (single ident) contains any 
        /// RefIds changes.
        /// </summary>
        /// <param name="mergedIdents"></param>
        /// <returns></returns>
        internal static bool MergedIdentListContainsRefIdChanges(IList<OperandUpdateInfo> mergedIdents)
        {
            // Yields true when at least one entry has both ids positive and different. Old 3 and
            // New 7 counts; Old 0 and New 7, or Old 5 and New 5, do not. The loop checks every
            // entry without stopping early.
            bool oldRefIdsCouldBeRemoved = false;
            if (mergedIdents != null)
            {
                foreach (var updateInfo in mergedIdents)
                {
                    if (updateInfo.NewRefId > 0
                        && updateInfo.OldRefId > 0
                        && updateInfo.NewRefId != updateInfo.OldRefId)
                    {
                        oldRefIdsCouldBeRemoved = true;
                    }
                }
            }
            return oldRefIdsCouldBeRemoved;
        }

        /// <summary>
        /// Replaces OldRefIds in CompileUnitXml by NewRefIds.
        /// </summary>
        protected void UpdateCompileUnitXmlToMergedIdents(ICollection<OperandUpdateInfo> changedIdents, out bool anythingChanged)
        {
            // Null or empty input reports no change before CompileUnit is checked, so these cases
            // never throw.
            if (changedIdents == null)
            {
                anythingChanged = false;
                return;
            }
            if (changedIdents.Count == 0)
            {
                anythingChanged = false;
                return;
            }
            if (CompileUnit == null) throw new BlockLogicException("CompileUnit is null");

            XmlDocument prevXmlDocument = CompileUnit.XmlDocument;
            anythingChanged = UpdateXml(prevXmlDocument, changedIdents);
            if (!anythingChanged)
            {
                return;
            }
            CompileUnit.XmlDocument = prevXmlDocument;
        }

        /// <summary>
        /// Relies on GetElementComment returning an empty string for an unknown dictId; a null
        /// result is also treated as not existing.
        /// </summary>
        protected bool CheckDictId(int dictId)
        {
            // String.Empty is a comment for a non-exsting dictId
            return !String.IsNullOrEmpty(m_CompileUnit.GetElementComment(dictId));
        }

        /// <summary>
        /// True only when the ident for refId exists and one of its cross-reference locations has
        /// exactly this UId.
        /// </summary>
        protected bool CheckUIdRefIdOfIdent(int refId,
            int uid)
        {
            IIdent ident = m_IdentManager.Get(refId);
            if (ident == null) return false;
            foreach (Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation refX in ident.Locations)
            {
                if (refX.UId == uid) return true;
            }
            return false;
        }

        protected bool CheckCallParaNum(IBlockInterfaceInfo blockInterface,
            int paraNum)
        {
            if (blockInterface == null)
                throw new ArgumentNullException("blockInterface");

            // paraNum is a zero-based index: with 3 parameter infos, 0 to 2 pass and 3 fails.
            return (blockInterface.BlockParameterInfos.Count > paraNum);
        }

        protected bool CheckCallParaNum(IInstruction blockInterface,
            int paraNum)
        {
            if (blockInterface == null)
                throw new ArgumentNullException("blockInterface");
            // For an instruction only the null check applies; any paraNum is accepted.
            return true;
        }

        /// <summary>
        /// Builds a schema-validating reader over ifrXml and leaves its disposal to the caller.
        /// Validation runs while the caller reads, and errors go to InternalValidationErrorHandler.
        /// Each call creates new settings, so handlers do not pile up across calls.
        /// </summary>
        protected XmlReader GetValidationReader(XmlReader[] schemaReaders, string ifrXml)
        {
            // URI constant for the netname element content
            const string cNamespaceURI = "http://www.siemens.com/automation/2010/IECPL";

            XmlReaderSettings settings = SecureXmlReaderSettings.CreateXmlReaderSettings();

            // One fresh name table is shared by the settings, the namespace manager and the parser
            // context, so the names they resolve match.
            settings.NameTable = new NameTable();

            // Manager for the NameTable
            XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(settings.NameTable);
            // Maps the default (empty) prefix to the IECPL namespace, so unprefixed elements in
            // ifrXml resolve into it and match the schemas.
            xmlNamespaceManager.AddNamespace(String.Empty, cNamespaceURI);

            XmlParserContext context = new XmlParserContext(settings.NameTable,
                xmlNamespaceManager, String.Empty, XmlSpace.Default);

            // Configure the settings based on the specified arguments.
            settings.ValidationType = ValidationType.Schema;

            if (schemaReaders != null)
            {
                foreach (XmlReader schemaReader in schemaReaders)
                {
                    // A null target namespace makes the schema set take the namespace from each
                    // schema's own targetNamespace.
                    settings.Schemas.Add(null, schemaReader);

                }
            }

            settings.ValidationEventHandler +=
                new ValidationEventHandler(this.InternalValidationErrorHandler);



            StringReader sr = new StringReader(ifrXml);
            // Parse the file.
            XmlReader validationReader = XmlReader.Create(sr, settings, context);
            return validationReader;
        }



        /// <summary>
        /// Helper method, intialises the member depending on an ICompileUnit instance.
        /// </summary>
        /// <param name="compileUnit">Instance of ComplielUnit used for intialisation of member</param>
        protected void Init(ICompileUnit compileUnit)
        {
            // Init has to be called before the other members, since they read m_CompileUnit and
            // m_IdentManager directly.
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }

            // CompileUnit instance needed by derived class
            m_CompileUnit = compileUnit;

            // The parent has to implement IIECPLObject, or the cast throws InvalidCastException.
            m_IdentManager = ((IIECPLObject)m_CompileUnit.Parent).IdentManager as IIdentManager;
        }

        /// <summary>
        /// Replaces refIds that have changed.
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="operandUpdateInfos"></param>
        /// <returns>True if anything has changed</returns>
        protected virtual bool UpdateXml(XmlDocument xmlDocument,
            IEnumerable<OperandUpdateInfo> operandUpdateInfos)
        {
            // Virtual hook so derived compilers can change how RefIds are rewritten; Update,
            // UpdateCompileUnitXmlToMergedIdents and SetIFR all go through it.
            return ReplaceRefIdsInXML.ReplaceOldRefIdInXml(xmlDocument, operandUpdateInfos);
        }

        #endregion Protected Members

        #region internal methods
        internal void PreCompile(out IDebugUnitInformationCreator debugUnitInformationCreator)
        {
            PreCompile(CompileUnit, out debugUnitInformationCreator);
        }

        internal static void PreCompile(ICompileUnit compileUnit, out IDebugUnitInformationCreator debugUnitInformationCreator)
        {
            // The out value stays null unless a cached block creator holds an entry for this
            // unit's RefID.
            debugUnitInformationCreator = null;

            // Existing debug info is cleared before compiling, so the new compile does not mix
            // with old data.
            if (compileUnit.DebugUnitInformation != null)
            {
                ((IDebugInfoXmlAccess)compileUnit.DebugUnitInformation).Reset();
            }

            IDebugBlockInformationCreator debugBlockInformationCreator = StaticPayLoadCache.GetValue(compileUnit.Parent) as IDebugBlockInformationCreator;
            if (debugBlockInformationCreator != null)
            {
                // TryGetValue leaves the out value null when no entry exists for the RefID.
                debugBlockInformationCreator.DebugUnitInformationCreators.TryGetValue(compileUnit.RefID, out debugUnitInformationCreator);
            }
        }

        internal void PostCompile(IDebugUnitInformationCreator debugUnitInformationCreator)
        {
            // When no block creator is cached for the parent, post-processing is skipped.
            IDebugBlockInformationCreator debugBlockInformationCreator = StaticPayLoadCache.GetValue(CompileUnit.Parent) as IDebugBlockInformationCreator;
            if (debugBlockInformationCreator != null)
            {
                debugBlockInformationCreator.DoPostUnitCompileProcedures(CompileUnit);
            }
        }

        public bool IntegrateDebugInformation(ICompileUnit[] compileUnits,
            int[] mc7OffsetOfCompileUnit,
            int[] mc7LengthOfCompileUnit,
            int mc7OffsetOfLastStatement,
            int mc7LengthOfLastStatement)
        {
            // Only classic creators receive the block-level offsets and lengths. The cache key is
            // deleted for any creator found, and the method returns true in every path.
            IDebugBlockInformationCreator debugBlockInformationCreator = StaticPayLoadCache.GetValue(CompileUnit.Parent) as IDebugBlockInformationCreator;
            if (debugBlockInformationCreator is IDebugBlockInformationCreatorClassic)
            {
                IDebugBlockInformationCreatorClassic debugBlockInformationCreatorClassic = debugBlockInformationCreator as IDebugBlockInformationCreatorClassic;
                debugBlockInformationCreatorClassic.DoPostBlockCompileProcedures(compileUnits, mc7OffsetOfCompileUnit, mc7LengthOfCompileUnit, mc7OffsetOfLastStatement, mc7LengthOfLastStatement);
            }
            if (debugBlockInformationCreator != null)
            {
                StaticPayLoadCache.DeleteKey(CompileUnit.Parent);
            }

            return true;
        }
        #endregion

        #region Private Methods

        private static bool IsClosedKHPBlock(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
                throw new ArgumentNullException("compileUnit");

            if (compileUnit.Parent == null)
                throw new ArgumentException("compileUnit.Parent is null", "compileUnit");

            // Units whose parent is not know-how protected are never locked.
            if (((IIECPLObject)compileUnit.Parent).IsKnowHowProtected)
            {
                IIecplObjectProtection ikp =
                (IIecplObjectProtection)((ILanguageServiceProvider)compileUnit.Parent).GetLanguageService(typeof(IIecplObjectProtection));
                // The parent has to provide IIecplObjectProtection as a language service; locked
                // means not unlocked.
                return !ikp.IsUnlocked;
            }
            return false;
        }


        private static Version GetDebugInfoVersion(string debugInformationXml)
        {
            return GetRootElementVersion(debugInformationXml);
        }

        private static Version GetRootElementVersion(string xml)
        {
            XmlReader r = XmlReader.Create(new StringReader(xml));
            r.MoveToContent();

            return new Version(r.GetAttribute("Version") ?? "1.0.0.0");
        }
        #endregion

        #region IIFRManager Members


        /// <summary>
        /// Writes the raw IFR root node and then the debug info root node as consecutive nodes into
        /// writer. Each part is skipped when empty, and a null writer throws ArgumentNullException.
        /// </summary>
        public virtual void WriteIFR(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (m_CompileUnit.IsEmpty == false)
            {
                // The unit has to implement ICompileUnitInternal for its raw XML blob to be read.
                CoreXmlBlob rawds = ((ICompileUnitInternal)m_CompileUnit).RawData;
                using (XmlReader rawdsReader = rawds.GetXmlReader())
                {
                    rawdsReader.MoveToContent();
                    writer.WriteNode(rawdsReader, false);
                }
            }
            if (m_CompileUnit.DebugUnitInformation != null &&
                !((IDebugInfoXmlAccess)m_CompileUnit.DebugUnitInformation).IsEmpty
               )
            {
                // Passing false to WriteNode copies only the attributes actually present, not
                // schema defaults.
                using (XmlReader reader = ((IDebugInfoXmlAccess)m_CompileUnit.DebugUnitInformation).ReadFromXmlReader())
                {
                    reader.MoveToContent();
                    writer.WriteNode(reader, false);
                }
            }
        }

        /// <summary>
        /// Order matters: RefIds are replaced first so CheckIFR validates the updated XML. The
        /// validated string is then stored, and debug info is handled last. It returns false only
        /// when an unprotected unit fails CheckIFR.
        /// </summary>
        public virtual bool SetIFR(string netXml, string debugInfoXml, IList<OperandUpdateInfo> mergedIdents)
        {
            if (!String.IsNullOrEmpty(netXml))
            {
                if ((mergedIdents != null) && (mergedIdents.Count > 0))
                {
                    // Replacing OldRefIds in case of REFACTORING_CHANGE and FORCE_NEW
                    SecureXmlDocument xmlDocument = new SecureXmlDocument();
                    // LoadXml throws XmlException for malformed netXml, which escapes SetIFR.
                    xmlDocument.LoadXml(netXml);
                    if (UpdateXml(xmlDocument, mergedIdents))
                    {
                        // The string is serialized again only when a RefId was actually replaced;
                        // otherwise the caller's text is kept unchanged.
                        netXml = xmlDocument.OuterXml;
                    }
                }
            }

            // Protected units skip CheckIFR and store netXml as given.
            if (((ICompileUnitInternal)m_CompileUnit).IsUnprotected && !CheckIFR(ref netXml))
            {
                m_CompileUnit.Xml = null;

                if(m_CompileUnit.DebugUnitInformation != null)
                {
                    ((IDebugInfoXmlAccess)m_CompileUnit.DebugUnitInformation).Reset();
                }

                return false;
            }

            m_CompileUnit.Xml = netXml;

            // An empty debugInfoXml clears any existing debug info, so stale data does not remain
            // next to the new XML.
            if (String.IsNullOrEmpty(debugInfoXml) && m_CompileUnit.DebugUnitInformation != null)
            {
                ((IDebugInfoXmlAccess)m_CompileUnit.DebugUnitInformation).Reset();
            }
            // Non-empty debug info is written into the object returned for the argument true,
            // tagged with the version read from its root element.
            if (!String.IsNullOrEmpty(debugInfoXml))
            {
                ((IDebugInfoXmlAccess)m_CompileUnit.GetDebugUnitInformation(true)).WriteFromString(debugInfoXml, GetDebugInfoVersion(debugInfoXml));
            }

            return true;
        }

        #endregion
    }
}
