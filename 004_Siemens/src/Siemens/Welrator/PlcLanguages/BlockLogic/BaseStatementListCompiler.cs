/*
 * Keeps the list of parsed statements for one compile unit, fills it from the unit's statement XML
 * and writes it back as XML. The SetXml overloads all feed an XmlReader into SetXmlInternal, which
 * finds the Statements element and hands it to ParseXmlNet; that method rechecks each Statement
 * element with a parser and appends the result to the shared statement list. UpdateMake,
 * UpdateAllCalls and UpdateCall edit the unit's XML document in place: they remap RefId attributes
 * and update CallInfo elements through UpdateCallInfo, and UpdateMake then re-parses and
 * re-serializes the whole unit through RecheckAllForUpdate. The error logger, identifier manager
 * and statement UID counter are shared by all of these paths, and ClearStatements resets the list
 * and the counter together.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Siemens.Automation.Basics;
    using Siemens.Automation.DomainModel;
    using Siemens.Welrator.Lang;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using Siemens.Welrator.Lang.Model;
    using Siemens.Welrator.Lang.PLInternal;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Recheck;
    using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using DOLExternal = Siemens.Welrator.Lang.IdentManager.DOLExternal;
    using DOLInternal = Siemens.Welrator.Lang.IdentManager.DOLInternal;

    /// <summary>
    /// Holds the statement list of one compile unit, with MC7 bytes and the L-stack size stored
    /// beside it; Compile returns false here and is virtual, so derived compilers supply the real
    /// compilation.
    /// </summary>
    public class BaseStatementListCompiler : IBaseStatementListCompilerInternal, IBaseStatementListCompiler
    {
        #region Constants

        /// <summary>
        /// The OpdAccess node or access block to identify statement operands
        /// </summary>
        protected const string m_XmlOpdAccess = "OpdAccess";

        /// <summary>
        /// The OpdAccess or access block attribute that stores the unique number of the identifier table
        /// </summary>
        protected const string m_XmlRefId = "RefId";

        #endregion

        #region Fields

        /// <summary>
        /// Compilation unit
        /// </summary>
        private readonly ICompileUnitInternal m_CompileUnit;

        /// <summary>
        /// Identifier manager
        /// </summary>
        private IIdentManager m_IdentManager;

        /// <summary>
        /// Buffer with intermediate code from last compilation run
        /// </summary>
        private byte[] m_MC7Buffer;

        /// <summary>
        /// Compilation context
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Size of L-Stack in bytes
        /// </summary>
        private uint m_LStackMax;

        /// <summary>
        /// Statements in document order, filled by ParseXmlNet and RecheckAllForUpdate and emptied
        /// by ClearStatements; the StatementArray setter can replace the list object itself.
        /// </summary>
        private List<IBaseStatement> m_Statements;

        /// <summary>
        /// One logger for the instance's lifetime; parsers attach their errors to it through
        /// ChildErrorReport while they run and detach afterwards.
        /// </summary>
        private readonly ErrorLogger m_ErrorLogger;

        /// <summary>
        /// Base for statement UIDs; GetNextStatementUID pre-increments it, so the first UID after
        /// construction or a clear is 21.
        /// </summary>
        private int m_CompileUnitScopeStatementUIDCounter = 20;

        /// <summary>
        /// Helps generating debug information
        /// </summary>
        private IDebugUnitInformationCreator m_DebugUnitInformationCreator;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseStatementListCompiler"/> class. 
        /// Standard Constructor
        /// </summary>
        /// <param name="compileUnit">CompileUnit this statement list compiler is associated with.</param>
        public BaseStatementListCompiler(ICompileUnitInternal compileUnit)
        {
            // The constructor reads the identifier manager, working context and feedback contexts
            // from compileUnit.Parent, so the unit and its parent must both be usable here.
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }

            m_Statements = new List<IBaseStatement>();

            m_CompileUnit = compileUnit;
            // Because this uses an 'as' cast, the field stays null when the parent's manager is
            // not an IIdentManager; the IdentManager setter can replace it afterwards.
            m_IdentManager = m_CompileUnit.Parent.IdentManager as IIdentManager;
            m_WorkingContext = m_CompileUnit.Parent.DlcLocater().WorkingContext;

            var feedBack = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<Automation.CommonServices.IFeedbackService>(m_WorkingContext);

            // DisplayFirst and the service id set here are set again by InitFeedbackContext,
            // because SetXmlInternal swaps FeedbackContext for the parser's context.
            m_ErrorLogger = new ErrorLogger()
            {
                ErrorDisplayStrategy = Automation.CommonServices.DisplayStrategy.DisplayFirst,
                FeedbackContext = m_CompileUnit.Parent.FeedbackContext,
                GeneralFeedbackContext = feedBack.DefaultContext,
                ServicId = "FeedbackBlocklogic"
            };
            
        }

        #endregion

        #region Properties
        
        public IErrorLogger ErrorLogger
        {
            get { return m_ErrorLogger; }
        }

        public bool HasStatements
        {
            get { return m_Statements.Count > 0; }
        }

        public string Xml
        {
            get { return GetXml(); }
            // Goes through the virtual SetXml(string), so an override applies here too; the
            // success flag it returns is dropped.
            set { SetXml(value); }
        }

        public byte[] MC7
        {
            // Null until something is assigned or ClearMC7 runs.
            get { return m_MC7Buffer; }

            set { m_MC7Buffer = value; }
        }

        public UInt32 MaxLStack
        {
            get { return m_LStackMax; }

            set { m_LStackMax = value; }
        }

        public int StatementCount
        {
            get { return m_Statements.Count; }
        }

        public List<IBaseStatement> StatementArray
        {
            // Returns the live list, so a caller that changes it also changes what GetXml writes.
            get { return m_Statements; }

            set { m_Statements = value; }
        }

        /// <summary>
        /// Gets the compilation context.
        /// </summary>
        /// <value>
        /// The compilation context.
        /// </value>
        protected IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
        }

        public ICompileUnitInternal CompileUnit
        {
            get { return m_CompileUnit; }
        }

        /// <summary>
        /// Gets or sets the identifier manager. Use this property to test porpuses only!
        /// </summary>
        public IIdentManager IdentManager
        {
            get { return m_IdentManager; }
            set { m_IdentManager = value; }
        }

        /// <summary>
        /// Gets or sets the debug unit information creator.
        /// </summary>
        /// <value>The debug unit information creator.</value>
        internal IDebugUnitInformationCreator DebugUnitInformationCreator
        {
            get
            {
                return m_DebugUnitInformationCreator;
            }

            set
            {
                m_DebugUnitInformationCreator = value;
            }
        }

        #endregion

        #region Methods

        public IBaseStatement GetStatement(int index)
        {
            // The List indexer throws ArgumentOutOfRangeException for an index outside 0 to
            // StatementCount - 1.
            return m_Statements[index];
        }

        public void ClearMC7()
        {
            // Leaves an empty array rather than null, so MC7 is non-null after a clear.
            m_MC7Buffer = new byte[0];
        }

        public void ClearStatements()
        {
            ClearStatements(false, false);
        }

        /// <summary>
        /// Clears the statements.
        /// </summary>
        /// <param name="bRemoveXRef">if set to <c>true</c> [b remove x reference].</param>
        public void ClearStatements(bool bRemoveXRef)
        {
            ClearStatements(bRemoveXRef, false);
        }

        public void ClearStatements(bool bRemoveXRef, bool bRemoveComments)
        {
            // Cross-reference locations are removed before the list is cleared, because
            // DeleteXRefLocations needs the statements to find them.
            if (bRemoveXRef)
            {
                DeleteXRefLocations();
            }

            if (bRemoveComments)
            {
                // The foreach casts each element to AwlStatement.
                foreach (AwlStatement statement in m_Statements)
                {
                    if ((statement.Comments != null) && (statement.Comments.Length != 0))
                    {
                        for (int i = 0; i < statement.Comments.Length; i++)
                        {
                            // The dictionary entry is deleted first, then DictID is set to 0 so
                            // the statement no longer points at the removed entry.
                            m_CompileUnit.DeleteElementComment(statement.Comments[i].DictID);
                            statement.Comments[i].DictID = 0;
                        }
                    }
                }
            }

            // The UID counter goes back to its start value together with the list, so UIDs handed
            // out after a clear begin again at 21.
            m_CompileUnitScopeStatementUIDCounter = 20;
            m_Statements.Clear();
        }

        public virtual int GetNextStatementUID()
        {
            // Example: when the counter is 20, this call stores 21 and returns 21, and the next
            // call returns 22.
            return ++m_CompileUnitScopeStatementUIDCounter;
        }

        public virtual bool GetXml(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // Writes one Statements element with a fixed Version attribute and lets each statement
            // write its own child XML; no XML declaration is written because WriteStartDocument is
            // never called.
            writer.WriteStartElement("Statements");
            writer.WriteAttributeString("Version", "14.0.0.0");

            foreach (IBaseStatement statement in m_Statements)
            {
                statement.GetXml(writer);
            }

            writer.WriteEndElement();

            return true;
        }

        /// <summary>
        /// Does the get XML.
        /// </summary>
        /// <returns>The current representation as XML format described in <see cref="IBaseStatementListCompiler"/>.</returns>
        public string GetXml()
        {
            // The XmlTextWriter writes into a builder-backed TextWriter, so Flush must run before
            // sb.ToString or the last buffered output would be missing.
            Siemens.Automation.Basics.PEStringBuilder sb = new Siemens.Automation.Basics.PEStringBuilder(100);
            Automation.Basics.IO.PEStringBuilderWriter peWriter = new Automation.Basics.IO.PEStringBuilderWriter(sb);
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(peWriter);
            GetXml(writer);
            writer.Flush();

            return sb.ToString();
        }

        public bool GetXmlToCompileUnit(bool onlySetWhenDifferent = false)
        {
            // The compile unit supplies the writer and takes it back through SetXmlWriter; the
            // using block disposes it only after that hand-over.
            using (System.Xml.XmlWriter writer = CompileUnit.XmlWriter)
            {
                bool retVal = GetXml(writer);

                // Flush is called only when something was written; a writer still in
                // WriteState.Start has nothing buffered.
                if (writer.WriteState != WriteState.Start)
                {
                    writer.Flush();
                }

                // With onlySetWhenDifferent set to true, the unit is asked to store the XML only
                // when it differs from what it holds.
                this.CompileUnit.SetXmlWriter(writer, onlySetWhenDifferent);
                return retVal;
            }
        }

        /// <summary>
        /// Does the compile.
        /// </summary>
        /// <returns>True on success.</returns>
        public virtual bool Compile()
        {
            return false;
        }

        /// <summary>
        /// Does the set XML.
        /// </summary>
        /// <param name="xmlNet">The XML net.</param>
        /// <returns>True on success.</returns>
        public virtual bool SetXml(string xmlNet)
        {
            // Defaults: keep statements and cross-references on error, drop deactivated
            // statements, log all messages and treat the run as a compile.
            return SetXml(xmlNet, false, false, true, false, true);
        }

        public bool SetXml(string xmlNet, bool bRemoveStatementsIfError, bool bRemoveXRefTooIfError, bool removeDeactivatedStatements, bool logOnlyError, bool isCompile)
        {
            // Null or empty input counts as success and leaves the current statement list
            // unchanged.
            if (string.IsNullOrEmpty(xmlNet))
            {
                return true;
            }

            // A UID provider is built from the compile unit each time; only the XmlDocument
            // overload that takes a provider lets the caller choose it.
            IUIdProvider uidProvider = new StatementListUIdProvider(m_CompileUnit);

            using (System.IO.StringReader sreader = new System.IO.StringReader(xmlNet))
            {
                using (System.Xml.XmlReader reader = Siemens.Automation.Basics.Xml.SecureXmlTextReader.Create(sreader))
                {
                    // Parsing appends to the current list; no overload of SetXml clears it before
                    // reading.
                    return SetXmlInternal(reader, uidProvider, removeDeactivatedStatements, logOnlyError, bRemoveStatementsIfError, bRemoveXRefTooIfError, isCompile);
                }
            }
        }

        public bool SetXml(bool bRemoveStatementsIfError, bool bRemoveXRefTooIfError, bool removeDeactivatedStatements, bool logOnlyError, bool isCompile)
        {
            // An empty compile unit counts as success and nothing is parsed.
            if (m_CompileUnit.IsEmpty)
            {
                return true;
            }

            IUIdProvider uidProvider = new StatementListUIdProvider(m_CompileUnit);

            using (System.Xml.XmlReader reader = m_CompileUnit.XmlReader)
            {
                return SetXmlInternal(reader, uidProvider, removeDeactivatedStatements, logOnlyError, bRemoveStatementsIfError, bRemoveXRefTooIfError, isCompile);
            }
        }

        public bool SetXml(XmlDocument compileUnitXmlDocument, bool bRemoveStatementsIfError, bool bRemoveXRefTooIfError, bool removeDeactivatedStatements, bool logOnlyError, bool isCompile)
        {
            if (compileUnitXmlDocument == null)
            {
                throw new System.ArgumentNullException("compileUnitXmlDocument");
            }

            IUIdProvider uidProvider = new StatementListUIdProvider(m_CompileUnit);

            using (System.Xml.XmlReader reader = new XmlNodeReader(compileUnitXmlDocument))
            {
                return SetXmlInternal(reader, uidProvider, removeDeactivatedStatements, logOnlyError, bRemoveStatementsIfError, bRemoveXRefTooIfError, isCompile);
            }
        }

        public bool SetXml(XmlDocument compileUnitXmlDocument, IUIdProvider uidProvider, bool bRemoveStatementsIfError, bool bRemoveXRefTooIfError, bool removeDeactivatedStatements, bool logOnlyError, bool isCompile)
        {
            if (compileUnitXmlDocument == null)
            {
                throw new System.ArgumentNullException("compileUnitXmlDocument");
            }

            using (System.Xml.XmlReader reader = new XmlNodeReader(compileUnitXmlDocument))
            {
                return SetXmlInternal(reader, uidProvider, removeDeactivatedStatements, logOnlyError, bRemoveStatementsIfError, bRemoveXRefTooIfError, isCompile);
            }
        }

        /// <summary>
        /// Shared by all SetXml overloads; returns false when no Statements element is found or
        /// ParseXmlNet reports a failed recheck.
        /// </summary>
        private bool SetXmlInternal(System.Xml.XmlReader compileUnitXmlReader, IUIdProvider uidProvider, bool removeDeactivatedStatements, bool logOnlyError, bool bRemoveStatementsIfError, bool bRemoveXRefTooIfError, bool isCompile)
        {
            // Both checks throw BlockLogicException, not a false return: parsing needs a live
            // compile unit and a known target environment.
            if (m_CompileUnit.IsDeleted)
            {
                throw new BlockLogicException("There is no valid compile unit linked to this StatementListCompiler instance.");
            }

            if (m_CompileUnit.Parent.PLC.Environment == Siemens.Welrator.Lang.Blocks.DOLExternal.TargetEnvironment.Unknown)
            {
                throw new BlockLogicException("This method can only be called on block's with a target.");
            }

            bool retVal = false;

            // The parser comes from the compile unit's ISTXCompileSyntaxCheck language service and
            // is created for the mnemonic set that the working context currently uses.
            Parser parser = (Parser)((ISyntaxCheckParserSupplier)((ILanguageServiceProvider)m_CompileUnit).GetLanguageService(typeof(ISTXCompileSyntaxCheck))).GetParser(m_CompileUnit, GetCurrentMnemonic());

            // Parser errors are routed into this logger for the whole parse; the matching detach
            // follows the loop.
            m_ErrorLogger.FeedbackContext = parser.FeedbackContext;
            parser.OnError += m_ErrorLogger.ChildErrorReport;

            while (compileUnitXmlReader.Read())
            {
                // MoveToContent skips whitespace, comments and the declaration, so the switch sees
                // elements, end elements and any other content.
                compileUnitXmlReader.MoveToContent();

                switch (compileUnitXmlReader.NodeType)
                {
                    case XmlNodeType.Element:

                        // Only the Statements element is parsed; other elements are passed over,
                        // and when several Statements elements exist the last one decides retVal.
                        if (compileUnitXmlReader.Name == "Statements")
                        {
                            retVal = ParseXmlNet(compileUnitXmlReader, parser, uidProvider, removeDeactivatedStatements, logOnlyError, isCompile);
                        }

                        break;

                    case XmlNodeType.EndElement:

                        break;

                    default:
                        {
                            // Any node that is not an element or end element ends the read with
                            // false at once, so the handler detach, the location navigator and the
                            // clearing below do not run on this path.
                            return false;
                        }
                }
            }

            parser.OnError -= m_ErrorLogger.ChildErrorReport;

            parser.UIdProvider = null;
            m_ErrorLogger.AddLocationNavigator(CompileUnit.Parent, CompileUnit.RefID);
            // On failure, with bRemoveStatementsIfError set, the logger is reset and the partly
            // built list is cleared, together with its cross-references when bRemoveXRefTooIfError
            // is also set.
            if (!retVal && bRemoveStatementsIfError)
            {
                m_ErrorLogger.Reset();
                ClearStatements(bRemoveXRefTooIfError);
            }

            return retVal;
        }

        /// <summary>
        /// Rewrites the compile unit after identifiers have changed: it remaps RefIds, optionally
        /// updates calls, then re-parses and re-serializes every statement back into the unit.
        /// </summary>
        public bool UpdateMake(OperandUpdateInfo[] updateInfos, bool updateCalls)
        {
            if (m_CompileUnit.IsEmpty)
            {
                return true;
            }

            // Restores the logger settings that an earlier SetXmlInternal may have changed.
            InitFeedbackContext();

            bool retVal = true;
            XmlDocument doc = m_CompileUnit.XmlDocument;

            // The list is cleared, while cross-references are kept, because RecheckAllForUpdate
            // refills it from the updated document.
            ClearStatements();

            #region update the statement list

            foreach (OperandUpdateInfo updateInfo in updateInfos)
            {
                // Entries whose NewRefId is 0 or below are skipped. Example: OldRefId 5 and
                // NewRefId 9 turn every RefId="5" attribute anywhere in the document into
                // RefId="9".
                if (updateInfo.NewRefId > 0)
                {
                    System.Xml.XPath.XPathNavigator editor = doc.CreateNavigator();

                    foreach (System.Xml.XPath.XPathNavigator refIdNode in editor.Select("//@" + m_XmlRefId + "[.='" + updateInfo.OldRefId.ToString() + "']"))
                    {
                        refIdNode.SetValue(updateInfo.NewRefId.ToString());
                    }
                }
            }

            #endregion

            int updateCallCount;
            List<XmlNode> updateIDs = null;

            // When updateCalls is false, updateIDs stays null and UpdateCallInfo only sets the
            // count to 0 and returns true.
            if (updateCalls)
            {
                updateIDs = new List<XmlNode>();

                foreach (XmlNode node in doc.SelectNodes("//CallInfo"))
                {
                    if (node.Name == "CallInfo")
                    {
                        updateIDs.Add(node);
                    }
                }
            }

            StatementListUIdProvider uidProvider = new StatementListUIdProvider(m_CompileUnit);

            // Runs with statement rewrite, instance DB update and keep-old all off; UpdateCallInfo
            // returns true in every case, so retVal can only turn false through the recheck below.
            retVal = UpdateCallInfo(doc, uidProvider, updateIDs, false, false, out updateCallCount, false);

            System.Xml.XmlWriter updateWriter = this.m_CompileUnit.XmlWriter;
            System.Xml.XmlNodeReader updateReader;

            // Reads the document after RefId and CallInfo edits, so the recheck sees the remapped
            // identifiers.
            updateReader = new System.Xml.XmlNodeReader(doc);
            if (!this.RecheckAllForUpdate(updateReader, uidProvider, updateWriter))
            {
                retVal = false;
            }

            updateWriter.Flush();
            // Stores the re-serialized XML only when it differs from what the unit already holds.
            this.CompileUnit.SetXmlWriter(updateWriter, true);

            if (updateCallCount > 0)
            {
                // One message reports how many calls were changed, with the compile unit's title.
                m_ErrorLogger.LogError(0, BlockLogicError.MessageCallChanged, updateCallCount, m_CompileUnit.Title);
            }

            m_ErrorLogger.AddLocationNavigator(CompileUnit.Parent, CompileUnit.RefID);
            m_ErrorLogger.Reset();

            return retVal;
        }

        /// <summary>
        /// Copies the XML from reader to writer, replacing each Statement element with the XML of
        /// its rechecked statement and appending that statement to m_Statements. Returns false when
        /// any recheck fails.
        /// </summary>
        private bool RecheckAllForUpdate(System.Xml.XmlReader reader, IUIdProvider uidProvider, System.Xml.XmlWriter writer)
        {
            bool retVal = true;

            bool bHadEndElement = false;

            Parser parser = (Parser)((ISyntaxCheckParserSupplier)((ILanguageServiceProvider)m_CompileUnit).GetLanguageService(typeof(ISTXCompileSyntaxCheck))).GetParser(m_CompileUnit, GetCurrentMnemonic());

            parser.OnError += m_ErrorLogger.ChildErrorReport;

            var syntaxCheckTextEditor = ((ILanguageServiceProvider)m_CompileUnit).GetLanguageService(typeof(ISTXCompileSyntaxCheck)) as Siemens.Welrator.PlcLanguages.StatementTextEditor.ISTXSyntaxCheck;

            // bHadEndElement skips one Read after a statement has been rechecked, so the node the
            // reader stands on after that recheck is handled and not skipped.
            while (bHadEndElement || reader.Read())
            {
                bHadEndElement = false;

                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:

                        if (reader.Name == "Statement")
                        {
                            RecheckAwlStatement statement = new RecheckAwlStatement(parser, m_ErrorLogger);

                            // This pass uses a different flag set from ParseXmlNet: true, false,
                            // true in place of false, logOnlyError, isCompile.
                            if (statement.RecheckStatement(reader, m_IdentManager, (ISyntaxCheckInternal)syntaxCheckTextEditor, uidProvider, m_CompileUnit, true, false, true, parser.Mnemonic) == false)
                            {
                                retVal = false;
                            }

                            bHadEndElement = true;

                            if (writer != null)
                            {
                                statement.GetXml(writer);
                            }

                            m_Statements.Add(statement);
                        }

                        else if (writer != null) // copy all other xml tags to new srtring
                        {
                            writer.WriteStartElement(reader.Name);

                            if (reader.Name == "Statements")
                            {
                                writer.WriteAttributeString("Version", "14.0.0.0");
                            }

                            if (reader.HasAttributes)
                            {
                                while (reader.MoveToNextAttribute())
                                {
                                    if (reader.Name != "Version")
                                    {
                                        writer.WriteAttributeString(reader.Name, reader.Value);
                                    }
                                }

                                reader.MoveToElement();
                            }

                            // Empty elements produce no EndElement node in the reader, so they are
                            // closed here right away.
                            if (reader.IsEmptyElement)
                            {
                                writer.WriteEndElement();
                            }
                        }

                        break;

                    case System.Xml.XmlNodeType.CDATA:

                        if (writer != null)
                        {
                            writer.WriteCData(reader.Value);
                        }

                        break;

                    case System.Xml.XmlNodeType.Comment:

                        if (writer != null)
                        {
                            writer.WriteComment(reader.Value);
                        }

                        break;

                    case System.Xml.XmlNodeType.EntityReference:

                        if (writer != null)
                        {
                            writer.WriteEntityRef(reader.Name);
                        }

                        break;

                    // Text and whitespace nodes have no case in this switch, so they are not
                    // copied to the writer.
                    case System.Xml.XmlNodeType.EndElement:

                        if (writer != null)
                        {
                            writer.WriteEndElement();
                        }

                        break;

                    case System.Xml.XmlNodeType.EndEntity:
                    case System.Xml.XmlNodeType.XmlDeclaration:

                        break;
                }
            }

            // Detaches the parser handler and resets the logger, so messages from this pass do not
            // carry into later runs.
            parser.OnError -= m_ErrorLogger.ChildErrorReport;
            m_ErrorLogger.AddLocationNavigator(CompileUnit.Parent, CompileUnit.RefID);
            m_ErrorLogger.Reset();

            if (writer != null)
            {
                writer.Flush();
            }

            return retVal;
        }

        /// <summary>
        /// Gets the current mnemonic.
        /// </summary>
        /// <returns>
        /// The current mnemonic, synchronized with <see cref="WorkingContext" />.
        /// </returns>
        protected Mnemonic GetCurrentMnemonic()
        {
            return WorkingContext.GetCurrentMnemonic();
        }

        /// <summary>
        /// Sets the same three logger values as the constructor, except GeneralFeedbackContext,
        /// which is left as it was.
        /// </summary>
        private void InitFeedbackContext()
        {
            m_ErrorLogger.ServicId = "FeedbackBlocklogic";
            m_ErrorLogger.ErrorDisplayStrategy = Automation.CommonServices.DisplayStrategy.DisplayFirst;
            m_ErrorLogger.FeedbackContext = m_CompileUnit.Parent.FeedbackContext;
        }

        /// <summary>
        /// Updates each CallInfo node in updateList within doc. Nodes whose RefId names an
        /// instruction may be version-adapted, and others may update their call interface; both may
        /// update an instance data block. updateCallCount counts changed calls, and the method
        /// returns true in every case.
        /// </summary>
        private bool UpdateCallInfo(XmlDocument doc, IUIdProvider uidProvider, List<XmlNode> updateList, bool updateCallStatement, bool updateIDB, out int updateCallCount, bool keepOldAndForct)
        {
            bool retVal = true;
            updateCallCount = 0;
            var settingService = m_CompileUnit.Parent.PLC.Services.Settings;
            // A PLC setting read once per run; it is passed to every non-instruction CallInfo
            // update.
            bool deleteActualParameterOnAdaption = settingService.GetValue<bool>("Simatic/Lang/Frame/Compile/DeleteActualParameterOnAdaption");

            var syntaxCheckTextEditor = ((ILanguageServiceProvider)m_CompileUnit).GetLanguageService(typeof(ISTXCompileSyntaxCheck)) as Siemens.Welrator.PlcLanguages.StatementTextEditor.ISTXSyntaxCheck;

            DOLExternal.Ident.IIdent ident;

            if (updateList != null)
            {
                Mnemonic mnemonic = GetCurrentMnemonic();

                foreach (XmlNode node in updateList)
                {
                    // Each CallInfo node must carry a RefId attribute with an integer value,
                    // because int.Parse throws otherwise.
                    ident = IdentManager.Get(int.Parse(node.Attributes[m_XmlRefId].Value));
                    if (ident is DOLExternal.Ident.IInstruction)
                    {
                        bool adapted = false;
                        XmlNode statementNode = node.ParentNode;
                        XmlNode parentNode = statementNode.ParentNode;
                        XmlDocumentFragment replaceFragment = null;
                        RecheckAwlStatement newStatement = null;

                        // Instruction calls that need an update are rebuilt from the whole
                        // Statement element: it is reparsed with a recheck statement that has no
                        // parser or logger, its instruction version is adapted, and the result
                        // replaces the statement in its parent.
                        if (Siemens.Welrator.PlcLanguages.CallUpdate.IdentRequiresCallUpdate.InstructionIdentNeedsUpdate(ident as DOLExternal.Ident.IInstruction))
                        {
                            replaceFragment = doc.CreateDocumentFragment();
                            newStatement = new RecheckAwlStatement();

                            XmlTextReader reader = Siemens.Automation.Basics.Xml.SecureXmlTextReader.Create(new System.IO.StringReader(statementNode.OuterXml));
                            reader.Read();
                            reader.MoveToContent();

                            newStatement.RecheckStatement(reader, m_IdentManager, (ISyntaxCheckInternal)syntaxCheckTextEditor, uidProvider, m_CompileUnit, false, false, true, mnemonic);

                            // adapt the call instruction and informs us if the call was adapted
                            adapted = newStatement.AdaptInstructionVersion(newStatement.CallInfo as Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.ICallInfoInternal);

                            if (adapted)
                            {
                                ++updateCallCount;
                            }

                            System.IO.StringWriter sWriter = new System.IO.StringWriter();

                            System.Xml.XmlTextWriter xtWriter = new System.Xml.XmlTextWriter(sWriter);
                            newStatement.GetXml(xtWriter);

                            // Replace the previous statement
                            replaceFragment.InnerXml = sWriter.ToString();
                            // The reserialized statement takes the old statement's place in the
                            // document; node itself keeps its old parent.
                            parentNode.ReplaceChild(replaceFragment, statementNode);
                        }

                        // The non-short-circuit '|' evaluates both flags, so the data block check
                        // runs when an instance DB update was requested or the call was just
                        // adapted.
                        if (updateIDB | adapted)
                        {
                            XmlNodeList opdAccessNodes = node.ParentNode.SelectNodes(m_XmlOpdAccess);
                            // The first OpdAccess holds the instruction's RefId and the second the
                            // instance data block's; with fewer than two there is no data block to
                            // update.
                            if (opdAccessNodes.Count > 1)
                            {
                                int instrUIdStmt = int.Parse(opdAccessNodes[0].Attributes[m_XmlRefId].Value);
                                int rChUIdStmt = int.Parse(opdAccessNodes[1].Attributes[m_XmlRefId].Value);
                                DOLExternal.Ident.IIdent currentInstruction, currentRch;

                                if (adapted)
                                {
                                    // After adaptation the instruction comes from the rechecked
                                    // statement's call info rather than from the first OpdAccess
                                    // RefId.
                                    currentInstruction = newStatement.CallInfo.GenericInterface;
                                }
                                else
                                {
                                    currentInstruction = m_IdentManager.Get(instrUIdStmt);
                                }

                                currentRch = m_IdentManager.Get(rChUIdStmt);

                                // An adapted call always updates its data block; otherwise it is
                                // updated only when DataBlockNeedsUpdate reports a mismatch.
                                if (adapted | Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.DataBlockNeedsUpdate(currentInstruction as DOLExternal.Ident.IInstruction, currentRch as DOLExternal.Ident.IDBBlock))
                                {
                                    InstanceDBUtil.UpdateDatablock(currentRch as DOLExternal.Ident.ITypeOperand);
                                }
                            }
                        }
                    }
                    else
                    {
                        DOLExternal.Ident.IFBBlock db = null;
                        Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IAufDBBlock rch = null;

                        if (node.ParentNode != null)
                        {
                            XmlNodeList opdAccesNodes = null;

                            opdAccesNodes = node.ParentNode.SelectNodes(m_XmlOpdAccess);

                            // For block calls the first OpdAccess gives the FB and the second the
                            // instance data block; the 'as' casts leave either one null when the
                            // identifier has another kind.
                            if (opdAccesNodes.Count > 0)
                            {
                                // try to get call instance data block from first opd access node.
                                int fbUId = int.Parse(opdAccesNodes[0].Attributes[m_XmlRefId].Value);
                                db = m_IdentManager.Get(fbUId) as DOLExternal.Ident.IFBBlock;
                            }

                            if (opdAccesNodes.Count > 1)
                            {
                                // try to get actual parameter data block from second opd access node.
                                int rChUId = int.Parse(opdAccesNodes[1].Attributes[m_XmlRefId].Value);
                                rch = m_IdentManager.Get(rChUId) as Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IAufDBBlock;
                            }
                        }

                        bool rChUpdated = false;

                        // The instance DB is updated only when requested and when both blocks
                        // resolved; rChUpdated then counts the call even when its interface stays
                        // the same.
                        if (updateIDB)
                        {
                            if (db != null && rch != null)
                            {
                                if (Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IdentInfo.DataBlockNeedsUpdate(db, ident as DOLExternal.Ident.IBlockInterfaceInfo, (DOLExternal.Ident.IDBBlock)rch))
                                {
                                    rChUpdated = true;
                                    InstanceDBUtil.UpdateDatablock((DOLExternal.Ident.ITypeOperand)rch);
                                }
                            }
                        }

                        Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.ICallInfoInternal callInfo = new Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.CallInfo(m_CompileUnit);
                        callInfo.IDB = rch;

                        // A fresh CallInfo is built from the node's XML with rch as its instance
                        // DB, and returns true when the call's identifiers changed.
                        bool IdentUpdated = callInfo.UpdateCallInfo(node.OuterXml, uidProvider, keepOldAndForct, deleteActualParameterOnAdaption, mnemonic);
                        if (IdentUpdated || rChUpdated)
                        {
                            updateCallCount++;

                            XmlNode parentNode = node.ParentNode;

                            // Only a changed call interface replaces the CallInfo node; a call
                            // that changed only its data block is counted but keeps its XML.
                            if (IdentUpdated)
                            {
                                XmlDocumentFragment cInfoTag = doc.CreateDocumentFragment();

                                cInfoTag.InnerXml = callInfo.Xml;
                                parentNode.ReplaceChild(cInfoTag, node);
                            }

                            // Here parentNode is the Statement containing the CallInfo and
                            // statementNode is that Statement's own parent, so the whole statement
                            // is rechecked and replaced in its parent.
                            if (updateCallStatement)
                            {
                                XmlNode statementNode = parentNode.ParentNode;
                                XmlDocumentFragment statementTag = doc.CreateDocumentFragment();
                                RecheckAwlStatement newStatement = new RecheckAwlStatement();

                                XmlTextReader reader = Siemens.Automation.Basics.Xml.SecureXmlTextReader.Create(new System.IO.StringReader(parentNode.OuterXml));
                                reader.Read();
                                reader.MoveToContent();

                                newStatement.RecheckStatement(reader, m_IdentManager, (ISyntaxCheckInternal)syntaxCheckTextEditor, uidProvider, m_CompileUnit, false, false, true, mnemonic);
                                System.IO.StringWriter sWriter = new System.IO.StringWriter();
                                System.Xml.XmlTextWriter xtWriter = new System.Xml.XmlTextWriter(sWriter);

                                newStatement.GetXml(xtWriter);

                                // Replace the previous statement
                                statementTag.InnerXml = sWriter.ToString();

                                statementNode.ReplaceChild(statementTag, parentNode);
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Updates every CallInfo in the compile unit, including statement rewrite and instance DB
        /// updates, then stores the document back into the unit and returns true only when at least
        /// one call changed.
        /// </summary>
        public bool UpdateAllCalls()
        {
            if (m_CompileUnit.IsEmpty)
            {
                return true;
            }

            InitFeedbackContext();

            // The statement list is not cleared or rebuilt here; only the unit's XML document
            // changes.
            XmlDocument doc = m_CompileUnit.XmlDocument;

            List<XmlNode> updateIDs = new List<XmlNode>();

            foreach (XmlNode node in doc.SelectNodes("//CallInfo"))
            {
                updateIDs.Add(node);
            }

            StatementListUIdProvider uidProvider = new StatementListUIdProvider(m_CompileUnit);

            int updateCallCount;
            UpdateCallInfo(doc, uidProvider, updateIDs, true, true, out updateCallCount, false);

            if (updateCallCount > 0)
            {
                m_ErrorLogger.LogError(0, BlockLogicError.MessageCallChanged, updateCallCount, m_CompileUnit.Title);
            }

            // The document is stored back even when no call changed.
            m_CompileUnit.XmlDocument = doc;

            return updateCallCount > 0;
        }

        /// <summary>
        /// Updates the CallInfo elements whose UId attribute equals uid inside the given XML and
        /// returns the result through xml. Returns true when a call changed, and also when xml is
        /// null or empty.
        /// </summary>
        public bool UpdateCall(int uid, ref string xml, bool keepOldAndForce, IUIdProvider uIDProvider = null)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return true;
            }

            InitFeedbackContext();

            Siemens.Automation.Basics.Xml.SecureXmlDocument doc = new Siemens.Automation.Basics.Xml.SecureXmlDocument();
            doc.LoadXml(xml);

            List<XmlNode> updateIDs = new List<XmlNode>();

            // Selects every element with a matching UId and keeps only the CallInfo ones. Example:
            // uid 42 matches UId='42' on any element, but only a CallInfo among them is updated.
            foreach (XmlNode node in doc.SelectNodes("//*[@UId='" + uid.ToString() + "']"))
            {
                if (node.Name == "CallInfo")
                {
                    updateIDs.Add(node);
                }
            }

            if (uIDProvider == null)
            {
                // The default provider is built from both the compile unit and this XML text,
                // unlike the other paths, which pass only the unit.
                uIDProvider = new StatementListUIdProvider(m_CompileUnit, xml);
            }

            int updateCallCount;
            UpdateCallInfo(doc, uIDProvider, updateIDs, true, true, out updateCallCount, keepOldAndForce);

            bool updated = updateCallCount > 0;

            // xml is always replaced with the reserialized document, so formatting may change even
            // when no call was updated.
            xml = doc.OuterXml;

            return updated;
        }

        /// <summary>
        /// Parses the XML net.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="parser">The parser.</param>
        /// <param name="uidProvider">The uid provider.</param>
        /// <param name="logOnlyError">Set to true if only error should report.</param>
        /// <param name="isCompile">For S7-400, all call instructions except CALL_FBD and IDB calls are not recheckable. if set to true, RChBlock, RChType, RChSymbolicName can't be set and are always the same as Name. default is true</param>
        /// <returns>True on success.</returns>
        private bool ParseXmlNet(System.Xml.XmlReader reader, Parser parser, IUIdProvider uidProvider, bool removeDeactivatedStatements, bool logOnlyError, bool isCompile)
        {
            // Reads the children of the Statements element that the reader stands on and returns
            // at that element's end tag; returns false when a recheck fails or when a node other
            // than an element or end element appears.
            bool retVal = true;

            bool bHadEndElement = false;

            var syntaxCheckTextEditor = ((ILanguageServiceProvider)m_CompileUnit).GetLanguageService(typeof(ISTXCompileSyntaxCheck)) as Siemens.Welrator.PlcLanguages.StatementTextEditor.ISTXSyntaxCheck;
            Mnemonic mnemonic = GetCurrentMnemonic();
            // The flag skips one Read after a statement was consumed, because RecheckStatement and
            // ReadOuterXml have already moved the reader on.
            while (bHadEndElement || reader.Read())
            {
                reader.MoveToContent();

                bHadEndElement = false;

                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:

                        if (reader.Name == "Statement")
                        {
                            // read statements only when deactivated statements should remove and token is active or when deactivated statements should not remove.
                            if ((removeDeactivatedStatements && reader["TokenProperty"] != null && ((Siemens.Welrator.PlcLanguages.PLInterface.TokenProperty)Enum.Parse(typeof(Siemens.Welrator.PlcLanguages.PLInterface.TokenProperty), reader["TokenProperty"])).HasFlag(Siemens.Welrator.PlcLanguages.PLInterface.TokenProperty.Inactive)) == false)
                            {
                                RecheckAwlStatement statement = new RecheckAwlStatement(parser, m_ErrorLogger);

                                if (statement.RecheckStatement(reader, m_IdentManager, (ISyntaxCheckInternal)syntaxCheckTextEditor, uidProvider, m_CompileUnit, false, logOnlyError, isCompile, mnemonic) == false)
                                {
                                    retVal = false;
                                }

                                // A statement whose recheck failed is still kept in the list; only
                                // retVal records the failure.
                                m_Statements.Add(statement);
                                bHadEndElement = true;
                            }
                            else
                            {
                                // ReadOuterXml moves the reader past the skipped element without
                                // building a statement.
                                reader.ReadOuterXml();
                                bHadEndElement = true;
                            }
                        }

                        break;

                    case System.Xml.XmlNodeType.EndElement:

                        // The first end tag reached here is the one that closes Statements, since
                        // each Statement element is consumed whole.
                        return retVal;                        

                    default:
                        {
                            // corrupted source net
                            return false;
                        }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the last statement to ensure quick access.
        /// </summary>
        /// <returns></returns>
        public IBaseStatement GetLastStatement()
        {
            // Returns null for an empty list instead of throwing.
            int index = m_Statements.Count - 1;

            if (0 > index)
            {
                return null;
            }

            return m_Statements[index];
        }

        /// <summary>
        /// Deletes the x reference locations.
        /// </summary>
        private void DeleteXRefLocations()
        {
            // For each statement, removes the cross-reference locations this compile unit
            // registered: label, operands, call interface, FB type operand, actual parameters and
            // generic interface, each keyed by the unit's RefID and the referring element's UId.
            foreach (AwlStatement statement in m_Statements)
            {
                // delete labels
                statement.Label?.Operand?.DeleteLocation(m_CompileUnit.RefID, statement.Label.UId);

                // delete parameter and access blocks
                foreach (IReference reference in statement.Operands)
                {
                    AwlReference awlReference = reference as AwlReference;

                    awlReference?.Operand?.DeleteLocation(m_CompileUnit.RefID, awlReference.UId);
                }

                if (statement.CallInfo != null)
                {
                    // delete instance DB or instruction
                    var blockInterfaceInfo = statement.CallInfo.BlockInterfaceInfo;
                    // A block interface with RefId 0 or below has no location to delete.
                    if ((blockInterfaceInfo != null) && (blockInterfaceInfo.RefId > 0))
                    {
                        blockInterfaceInfo.DeleteLocation(m_CompileUnit.RefID, statement.CallInfo.UId);
                    }

                    // delete instance DB or instruction TypeOperand
                    if ((statement.Operands?[0]?.Operand is DOLExternal.Ident.IInterfaceAccess) && (statement.CallInfo.BlockInterfaceInfo.TypeOperandRefId >= 0))
                    {
                        // If Operand is a FC access delete location of that too
                        var typeOperand = IdentManager.Get(statement.CallInfo.BlockInterfaceInfo.TypeOperandRefId);

                        DOLExternal.Ident.IFBBlock fb = null;

                        // The type operand may be the FB itself or an interface access whose data
                        // type is the FB; any other kind leaves fb null and deletes nothing.
                        if (typeOperand is DOLExternal.Ident.IFBBlock)
                        {
                            fb = typeOperand as DOLExternal.Ident.IFBBlock;
                        }
                        else if (typeOperand is DOLExternal.Ident.IInterfaceAccess)
                        {
                            var iAccess = (DOLExternal.Ident.IInterfaceAccess)typeOperand;
                            fb = iAccess.DataTypeReference as DOLExternal.Ident.IFBBlock;
                        }

                        (fb as DOLExternal.Ident.IIdent)?.DeleteLocation(m_CompileUnit.RefID, statement.Operands[0].UId);
                    }

                    // delete actual parameter identifiers
                    for (int i = 0; i < statement.CallInfo.ParaNum; ++i)
                    {
                        // Actual parameters are numbered from 1, so index i reads parameter i + 1;
                        // for ParaNum 3 this reads parameters 1, 2 and 3.
                        IReference reference = statement.CallInfo.GetActPara(i + 1);

                        if (reference != null)
                        {
                            reference.Operand?.DeleteLocation(m_CompileUnit.RefID, reference.UId);
                        }
                    }

                    // delete GenericInterface
                    (statement.CallInfo.GenericInterface as DOLExternal.Ident.IIdent)?.DeleteLocation(m_CompileUnit.RefID, statement.CallInfo.UId);
                }
            }
        }

        #endregion
    }
}
