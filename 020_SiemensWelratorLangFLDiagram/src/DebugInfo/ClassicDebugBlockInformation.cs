using System;
#pragma warning disable 168
#pragma warning restore 168
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
using Siemens.Welrator.Lang.Debug.DOLInternal;
using Siemens.Welrator.Lang.ModelAccess.Blocks;

using ChangeState = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ChangeState;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Handling the debug information (storage in binary, deserialisation and generation of debug information
    /// </summary>
    internal class ClassicDebugBlockInformation : DebugInfoXmlAccess, IDebugBlockInformation, IDebugBlockInfoInternal
    {
        /// <summary>
        /// The code block this object belongs to; set once in the constructor and never null
        /// afterwards, since the constructor rejects null.
        /// </summary>
        private readonly ICodeBlock m_CodeBlock;
        /// <summary>
        /// Cached supplier, created lazily and attached to m_CodeBlock; cleared by
        /// ReleaseDebugBlockSupplier, which detaches it first.
        /// </summary>
        private IDebugBlockSupplier m_DebugBlockSupplier;
        /// <summary>
        /// Created on first access through IDebugBlockInformation.DebugBlockIdentCache and dropped
        /// together with the supplier.
        /// </summary>
        private IDebugBlockIdentCache m_DebugBlockIdentCache;
        //--> Caching
        private IExpandedStatement[] m_Statements;

        //==========================================================================================

        #region Construction and inherited methods

        /// <summary>
        /// The constructor - needs as a parameter the code block we belong to
        /// </summary>
        /// <param name="codeBlock"> the code block we belong to </param>
        public ClassicDebugBlockInformation(ICodeBlock codeBlock)
        {
            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }
            m_CodeBlock = codeBlock;
            // The base class needs this context for ReadFromString, so it must be set before any
            // XML access happens.
            DebugInfoWorkingContext = codeBlock.DlcLocater().WorkingContext;
            // Subscribes to changes of the core object; Dispose unsubscribes, so every instance
            // must be disposed or the core object keeps it alive.
            RegisterEvents();
        }

        /// <summary>
        /// Resolved on every access rather than cached, so it follows the code block's current
        /// context.
        /// </summary>
        private IWorkingContext WorkingContext
        {
            get { return m_CodeBlock.DlcLocater().WorkingContext; }
        }

        /// <summary>
        /// Provides the debug information database for planned binaries.
        /// Returns null, when the required debug database is not available.
        /// </summary>
        private IDebugDescriptionService DebugDescriptionService
        {
            get
            {
                // Returns null when the compiler description service does not also implement
                // IDebugDescriptionService; callers must check for null.
                var service = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance)
                    .GetCommonService<ICompilerDescriptionService>(WorkingContext) as IDebugDescriptionService;
                return service;
            }
        }

        private IAwlRegenerator AwlRegenerator
        {
            // The cast throws if the loaded DLC does not implement IAwlRegenerator; a null result
            // is passed through and handled by CheckStatementsExist.
            get { return (IAwlRegenerator)WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.CodeGenClassic.DOL.AwlRegenerator"); }
        }

        private void UnregisterEvents()
        {
            // The cast and the 'as' assume the core object raises change events; if it does not,
            // the event access throws.
            var codeObject = ((IBusinessLogicObject)m_CodeBlock).CoreObject as ICoreObjectEvents;
            codeObject.ObjectChangedEvent -= OnDebugBlockInformationDataChanged;
        }

        private void RegisterEvents()
        {
            var codeObject = ((IBusinessLogicObject)m_CodeBlock).CoreObject as ICoreObjectEvents;
            codeObject.ObjectChangedEvent += OnDebugBlockInformationDataChanged;
        }

        private void OnDebugBlockInformationDataChanged(Object sender, ObjectChangedEventArgs args)
        {
            // Only the first change of the compile artifacts away from Unchanged drops the
            // supplier and statement caches, because both hold data taken from the old artifacts.
            if (args.Attribute == "CompileArtifacts" && (ChangeState)args.OldValue == ChangeState.Unchanged)
            {
                // debug block supplier object caches raw information from the compile artifacts
                // therefore we have to delete this object
                ReleaseDebugBlockSupplier();
            }
        }

        /// <summary>
        /// Returns the cached supplier when there is one; otherwise resolves the service id through
        /// the debug description service, loads that DLC and takes the supplier either as a service
        /// or from the DLC itself. serviceId stays null when the cached supplier is used or no
        /// service is available.
        /// </summary>
        private bool TryGetDebugBlockSupplier(out string serviceId, out IDebugBlockSupplier debugBlockSupplier)
        {
            bool debugBlockSupplierExists = false;
            serviceId = null;
            debugBlockSupplier = null;
            if (m_DebugBlockSupplier != null)
            {
                debugBlockSupplier = m_DebugBlockSupplier;
                debugBlockSupplierExists = true;
            }
            else
            {
                IDebugDescriptionService debugDescriptionService = DebugDescriptionService;
                IWorkingContext wc = WorkingContext;
                if (debugDescriptionService != null && wc != null)
                {
                    serviceId = debugDescriptionService.GetDebugBlockSupplier(m_CodeBlock);
                    if (!string.IsNullOrEmpty(serviceId))
                    {
                        IDlc debugBlockSupplierDlc = wc.DlcManager.Load(serviceId) as IDlc;
                        var debugBlockSupplierServiceProvider = debugBlockSupplierDlc as IServiceProvider;
                        if (debugBlockSupplierServiceProvider != null)
                        {
                            debugBlockSupplier = debugBlockSupplierServiceProvider.GetService(typeof(IDebugBlockSupplier)) as
                                IDebugBlockSupplier;
                        }
                        else if (debugBlockSupplierDlc is IDebugBlockSupplier)
                        {
                            debugBlockSupplier = debugBlockSupplierDlc as IDebugBlockSupplier;
                        }

                        // A supplier is only cached after it has been attached, so
                        // ReleaseDebugBlockSupplier can detach every cached supplier.
                        if (debugBlockSupplier != null)
                        {
                            debugBlockSupplier.AttachCodeBlock(m_CodeBlock);
                        }
                        // Cache it.
                        if (debugBlockSupplier != null)
                        {
                            m_DebugBlockSupplier = debugBlockSupplier;
                            debugBlockSupplierExists = true;
                        }
                    }
                }
            }
            return debugBlockSupplierExists;
        }

        #endregion

        #region DebugInfoXmlAccess implementation

        /// <summary>
        /// Storing the core xml blob
        /// </summary>
        /// <param name="coreXmlBlob">the blob to be stored</param>
        protected override void StoreCoreXmlBlob(CoreXmlBlob coreXmlBlob)
        {
            if(coreXmlBlob == null)
                throw new ArgumentNullException("coreXmlBlob");

            ((IClassicLoadableBinary)m_CodeBlock.LoadableBinary).BlockDebugInformation = coreXmlBlob;
        }

        /// <summary>
        /// Loading the core xml blob
        /// </summary>
        /// <returns>the core xml blob</returns>
        protected override CoreXmlBlob LoadCoreXmlBlob()
        {
            // Yields null when the block has no loadable binary; IsEmpty treats that as empty.
            return ((IClassicLoadableBinary)m_CodeBlock.LoadableBinary)?.BlockDebugInformation;
        }

        /// <summary>
        /// Loading the data version
        /// </summary>
        /// <returns>the data version</returns>
        protected override Version LoadDataVersion()
        {
            return ((IClassicLoadableBinary)m_CodeBlock.LoadableBinary)?.BlockDebugInformationVersion;
        }

        /// <summary>
        /// Storing the data version
        /// </summary>
        /// <param name="dataVersion">the data version</param>
        protected override void StoreDataVersion(Version dataVersion)
        {
            // Without a loadable binary the version is silently not stored, unlike
            // StoreCoreXmlBlob, which would throw.
            if (m_CodeBlock.LoadableBinary != null)
            {
                ((IClassicLoadableBinary)m_CodeBlock.LoadableBinary).BlockDebugInformationVersion = dataVersion;
            }
        }

        #endregion

        // ==========================================================================================

        #region IDebugBlockInformation members

        // ------------------------------------------------------------------------------------------

        #region IEntered members

        /// <summary>
        /// Forwards the recalculation request to the current debug block supplier
        /// </summary>
        /// <param name="debugWatchJob">the debug watch job starting the event</param>
        public void Recalculate( IDebugWatchJob debugWatchJob )
        {
            // Does nothing until a supplier has been created; this call never creates one.
            m_DebugBlockSupplier?.Recalculate( debugWatchJob );
        }

        /// <summary>
        /// Releases all debug suppliers of this code block
        /// </summary>
        private void EndDebug()
        {
            ( (IDebugBlockInformation)this ).ReleaseAllDebugUnitSuppliers();

            ( (IDebugBlockInformation)this ).ReleaseDebugBlockSupplier();
        }


        #endregion

        #region IDebugCodeBlockInformation

        /// <summary>
        /// The writer fills a fresh blob that replaces the stored one completely; the blob and the
        /// version are stored only after the writer returns, so an exception in the writer leaves
        /// the old data in place.
        /// </summary>
        public void Serialize(Action<Stream> streamWriter, Version dataVersion)
        {
            if (streamWriter == null)
            {
                throw new System.ArgumentNullException("streamWriter");
            }
            if (dataVersion == null)
            {
                throw new ArgumentNullException("dataVersion");
            }
            var coreXML = new CoreXmlBlob();
            using (Stream memoryStream = coreXML.GetStream(BlobMode.CompleteReplacement))
            {
                streamWriter(memoryStream);
            }
            StoreCoreXmlBlob(coreXML);
            StoreDataVersion(dataVersion);
        }

        public void Deserialize(Action<Stream, Version> streamReader)
        {
            if (streamReader == null)
            {
                throw new System.ArgumentNullException("streamReader");
            }
            // Assumes a blob is stored: with no loadable binary or blob, LoadCoreXmlBlob returns
            // null and this line throws.
            using (Stream memoryStream = LoadCoreXmlBlob().GetStream(BlobMode.LoadAll))
            {
                streamReader(memoryStream, LoadDataVersion());
            }
        }

        /// <summary>Create a debug supplier object from the given code block.</summary>
        /// <returns>A debug supplier implementation or null.</returns>
        private IDebugBlockSupplier GetDebugBlockSupplier()
        {
            string serviceId;
            IDebugBlockSupplier debugBlockSupplier;
            if (m_DebugBlockSupplier == null)
            {
                if (TryGetDebugBlockSupplier(out serviceId, out debugBlockSupplier))
                {
                    m_DebugBlockSupplier = debugBlockSupplier;
                }
            }
            return m_DebugBlockSupplier;
        }

        /// <summary>
        /// Checks whether statements have already been cached. If not determines the statement sac's etc
        /// </summary>
        private bool CheckStatementsExist()
        {
            // The statements are regenerated from MC7 only once and kept until
            // ReleaseDebugBlockSupplier clears them. Every failure returns false without caching,
            // so the next call tries again.
            if (m_Statements == null)
            {
                var generator = AwlRegenerator;
                if (generator == null)
                {
                    return false;
                }
                if (this.m_CodeBlock == null)
                {
                    return false;
                }

                var loadable = (ILoadableBinary)this.m_CodeBlock.LoadableBinary;
                if (loadable == null || ((IClassicLoadableBinary)loadable).MC7 == null)
                {
                    return false;
                }
                var generatorInternal = (IAwlRegeneratorInternal)generator;
                generatorInternal.RegenerateExpanded(((IClassicLoadableBinary)loadable).MC7, out m_Statements);

                if (m_Statements == null)
                {
                    return false;
                }

            }
            return true;

        }

        /// <summary>
        /// retrieves the last sac in the S7 block
        /// </summary>
        public int GetSacOfLastStatement()
        {
            // check for existing statements
            if (!CheckStatementsExist())
            {
                // -1 means no statements are available, either because they could not be
                // regenerated or because the list is empty.
                return (-1);
            }
            // return the result
            if (m_Statements != null && m_Statements.Length > 0)
            {
                return (int)(m_Statements[m_Statements.Length - 1].Address);
            }
            else
            {
                return (-1);
            }

        }

        /// <summary>
        /// retrieves the statement for the given sac
        /// </summary>
        /// <param name="sac">the sac of the statement to be retrieved</param>
        /// <param name="length">the length (in bytes) of the statement</param>
        public IExpandedStatement GetStatementPlusLength(long sac, out int length)
        {
            // no length available
            length = (-1);
            // initialising statement object to be retrieved
            IExpandedStatement stmt = null;

            // check for existing statements
            if (!CheckStatementsExist())
            {
                // length stays -1 both when no statements exist and when no statement starts
                // exactly at sac.
                return null;
            }

            // search the required statement
            for (var index = 0; index < m_Statements.Length; index++)
            {
                // is the required statement found
                if ((long)(m_Statements[index].Address) == sac)
                {
                    // A statement's length is the distance to the next statement's address, e.g.
                    // addresses 10 and 14 give length 4.
                    if (index + 1 < m_Statements.Length)
                    {
                        // calculate the booked length
                        length = (int)(m_Statements[index + 1].Address - m_Statements[index].Address);
                    }
                    else
                    {
                        // Always true in this branch, because index + 1 >= Length inside the loop
                        // means index is the last element.
                        if (index == m_Statements.Length - 1)
                        {
                            // the length of the last statement we have to calculate from the end of the block

                            var loadable = this.m_CodeBlock.LoadableBinary as ILoadableBinary;

                            // only if the block is in unchanged state and we support a common compile binary
                            // else the length of the last eval block is zero instead of returning a corect value

                            if (loadable != null && loadable.SourceObject.CurrentChangeState == ChangeState.Unchanged &&
                                ((IClassicLoadableBinary)loadable).MC7 != null &&
                                ((IClassicLoadableBinary)loadable).MC7.Length > (long)(m_Statements[index].Address))
                            {
                                // The last statement runs to the end of MC7, e.g. MC7 length 40
                                // with the last address 34 gives 6. If the block is changed or MC7
                                // does not reach past the address, length stays -1.
                                length = (int)(((IClassicLoadableBinary)loadable).MC7.Length - (int)(m_Statements[index].Address));
                            }
                        }
                    }
                    stmt = m_Statements[index];
                    break;
                }
            }
            return stmt;
        }

        /// <summary>
        /// Unsubscribes before releasing; after this, changes to the compile artifacts no longer
        /// reach this object.
        /// </summary>
        public void Dispose()
        {
            UnregisterEvents();
            ReleaseDebugBlockSupplier();
        }

        /// <summary>
        /// Release the debug block supplier if there is any.
        /// </summary>
        public void ReleaseDebugBlockSupplier()
        {
            // A supplier is detached only while it is still attached, so a repeated release does
            // not detach twice.
            if (m_DebugBlockSupplier != null)
            {
                if (m_DebugBlockSupplier.IsAttachedToCodeBlock)
                {
                    m_DebugBlockSupplier.DetachCodeBlock();
                }
            }
            this.m_DebugBlockSupplier = null;
            this.m_DebugBlockIdentCache = null;
            // The statements are dropped together with the supplier, so they are regenerated from
            // the current MC7 the next time they are needed.
            this.m_Statements = null;
        }
        public bool IsPlusDebugBlockInformation
        {
            get
            {
                // This is the classic implementation, so it never reports Plus debug information.
                return false;
            }
        }

        #endregion

        #endregion

        #region IDebugBlockInformation members

        /// <summary>Release the current debug server if there is any.</summary>
        void IDebugBlockInformation.ReleaseDebugBlockSupplier()
        {
            ReleaseDebugBlockSupplier();
        }

        /// <summary>Release all current debugger units of this code block.</summary>
        void IDebugBlockInformation.ReleaseAllDebugUnitSuppliers()
        {
            // iterate all compile units
            if (m_CodeBlock != null && m_CodeBlock.HasCompileUnits)
            {
                foreach (ICompileUnit unit in m_CodeBlock.CompileUnits)
                {
                    // query debug information for this compile unit
                    IDebugUnitInformation debugUnitInformation = unit.GetDebugUnitInformation(false);
                    // GetDebugUnitInformation(false) can return null for a unit that has no debug
                    // information; such units are skipped.
                    if (debugUnitInformation != null)
                    {
                        // release any supplier
                        debugUnitInformation.ReleaseDebugUnitSupplier();
                    }
                }
            }
        }

        /// <summary>Create a debug supplier object from the given code block.</summary>
        /// <returns>A debug supplier implementation or null.</returns>
        IDebugBlockSupplier IDebugBlockInformation.GetDebugBlockSupplier()
        {
            return GetDebugBlockSupplier();
        }

        /// <summary>Instance of the debug alias cache </summary>
        IDebugBlockIdentCache IDebugBlockInformation.DebugBlockIdentCache
        {
            get
            {
                if (m_DebugBlockIdentCache == null)
                {
                    m_DebugBlockIdentCache = new DebugBlockIdentCacheFacade(m_CodeBlock);
                }
                return m_DebugBlockIdentCache;
            }
        }

        /// <summary>
        /// Query debug data version from containing code block.
        /// </summary>
        Version IDebugBlockInformation.Version
        {
            get
            {
                // Reads the version through the core object's model access, not through
                // LoadDataVersion, so it also works when the binary interface is not available
                // here.
                return LoadableCodeBlockDataAccess.FromCodeBlock(((IBusinessLogicObject)m_CodeBlock).CoreObject).ModelAccess.BlockDebugInformationVersion;
            }
        }

        /// <summary>Get the length of the statement identified by the given SAC.</summary>
        /// <param name="sac">statement address we the length from.</param>
        int IDebugBlockInformation.GetStatementLength(long sac)
        {
            int length;
            // Returns -1 when the statement is not found or its length cannot be determined.
            GetStatementPlusLength(sac, out length);
            return length;
        }

        /// <summary>Place to cleanup after debugging has ended.</summary>
        void IDebugBlockInformation.EndDebug()
        {
            EndDebug();
        }

        /// <summary>
        /// Take the required precautions to enter the debugger of this code block.
        /// </summary>
        void IDebugBlockInformation.StartDebug()
        {
        }

        /// <summary>Get the code block's debug supplier.</summary>
        bool IDebugBlockInfoInternal.TryGetDebugBlockSupplier(out IDebugBlockSupplier debugBlockSupplier)
        {
            bool debugBlockSupplierExists;
            // Same caching as TryGetDebugBlockSupplier(out, out), which already stores the
            // supplier; storing it again here has no further effect.
            if (m_DebugBlockSupplier != null)
            {
                debugBlockSupplier = m_DebugBlockSupplier;
                debugBlockSupplierExists = true;
            }
            else
            {
                string serviceId;
                debugBlockSupplierExists = TryGetDebugBlockSupplier(out serviceId, out debugBlockSupplier);
                if (debugBlockSupplierExists)
                {
                    m_DebugBlockSupplier = debugBlockSupplier;
                }
            }
            return debugBlockSupplierExists;
        }

        #endregion
    }
}
