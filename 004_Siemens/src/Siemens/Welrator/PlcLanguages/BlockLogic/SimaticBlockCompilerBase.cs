using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.BlockLogic.DebugInfo.Public;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

using Siemens.Welrator.Lang.Compiler.DOLInternal;

using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.Platform.Interfaces;

using Siemens.Welrator.Lang.Types.Interfaces;

using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Core;

using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
        /// <summary>
    /// Base class for all block compiler classes. Implements the <tt>IBlockCompiler</tt> interface and 
    /// provides a compile workflow.
    /// </summary>
    public abstract class SimaticBlockCompilerBase : IBlockIFRManager, IDlc, IIECPLBlockCompiler
    {
        #region Members

        /// <summary>
        /// The <tt>ICodeBlock</tt> this BlockCompiler works on.
        /// </summary>
        private ICodeBlock m_Block;
        /// <summary>
        /// Updates all dependent blocks, that use this block, if changes to the block have been made.
        /// </summary>
        private bool m_UpdateDependencies;


        /// <summary>
        /// Cache the collection of the block's compile units to avoid an uneccessary number of lookups.
        /// </summary>
        private ICompileUnitCollection m_CompileUnitCollection;

        /// <summary>
        /// The ident manager is taken from the block when first needed and cached. Assigning
        /// CodeBlock clears the cache.
        /// </summary>
        private Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager m_IdentManager;

        /// <summary>
        /// The compile context is set only through IIECPLBlockCompiler.Attach and cleared again on
        /// Detach.
        /// </summary>
        private ICompileContext m_CompileContext;

        #endregion Members

        #region Abstracts

        /// <summary>
        /// Attaches the code block, which shall be compiled, to this compiler.
        /// </summary>
        /// <param name="block">The code block.</param>
        /// <returns><b>true</b> if the block could be attached successfully, otherwise <b>false</b>.</returns>
        protected abstract bool Attach(IBlock block);
        ///<summary>
        /// Detach the compiler from the code block, which has been compiled.
        /// </summary>
        protected abstract void Detach();
        /// <summary>
        /// Compiles the interface of a block, data generating instructions (AUTM, CMPL, COPY_RANGE)
        /// and makes a last check of the block. 
        /// </summary>
        /// <returns>True if all compiler steps were successful, else false.</returns>
        protected abstract bool PostCompile();
        /// <summary>
        /// Check the bindings of the block with the called block which are located for example in the meta data.
        /// </summary>
        /// <returns>true if the binding check was successful otherwise false</returns>
        protected abstract bool BindingCheck();

        #endregion Abstracts

        #region Properties

        /// <summary>
        /// The <tt>ICodeBlock</tt> this <tt>SimaticBlockCompilerBase</tt>-derived compiler shall compile.
        /// </summary>
        public ICodeBlock CodeBlock
        {
            get
            {
                return m_Block;
            }
            set
            {
                m_Block = value;
                // The unit cache and the ident manager always follow the block, so a stale manager
                // from an earlier block is never used.
                m_CompileUnitCollection = (value != null) ? value.CompileUnits : null;
                m_IdentManager = null;
            }
        }

        /// <summary>
        /// Gets the BaseIdentManager. 
        /// </summary>
        protected Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager IdentManager
        {
            get
            {
                // When no block is attached this returns null, and it stays uncached until a block
                // provides a manager.
                return m_IdentManager ?? (m_IdentManager = (Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager)m_Block?.IdentManager);
            }
        }

        protected ICompileContext CompileContext
        {
            get { return m_CompileContext; }
        }

        protected Siemens.Welrator.PlcLanguages.Public.BlockInterface.IBLBlockInterface BlockInterface
        {
            get
            {
                // This needs an attached block and fails when CodeBlock is null.
                return CodeBlock.BlockInterface;
            }
        }

        /// <summary>
        /// The <tt>IWorkingContext</tt> the <tt>IDlc</tt> operates in.
        /// </summary>
        protected Siemens.Automation.Basics.IWorkingContext WorkingContext
        {
            get;
            set;
        }
        /// <summary>
        /// Updates all dependent blocks, that use this block, if changes to the block have been made.
        /// </summary>
        protected bool UpdateDependencies
        {
            get { return m_UpdateDependencies; }
            set { m_UpdateDependencies = value; }
        }

        #endregion Properties

        /// <summary>
        /// Exports the debug information.
        /// </summary>
        /// <param name="blockDebugInfoXml">Debug information.</param>
        /// <returns><b>true</b></returns>
        public bool GetIFR(out string blockDebugInfoXml)
        {
            // The debug information is read straight from the block. The method returns true
            // whether or not any debug information exists.
            blockDebugInfoXml = CodeBlock.DebugBlockInformation.ReadFromString();
            return true;
        }

        private static Version GetDebugInfoVersion(string debugInformationXml)
        {
            if (!string.IsNullOrEmpty(debugInformationXml))
            {
                return GetRootElementVersion(debugInformationXml);
            }

            return new Version(0, 0, 0, 0);
        }

        private static Version GetRootElementVersion(string xml)
        {
            XmlReader xmlReader = XmlReader.Create(new StringReader(xml));
            // MoveToContent places the reader on the root element, so the attribute is read from
            // the root.
            xmlReader.MoveToContent();
            string dataVersion = xmlReader.GetAttribute("dataVersion");
            if (dataVersion == null)
            {
                // Debug information without a dataVersion attribute counts as version 1.0.0.0.
                return new Version(1, 0, 0, 0);
            }
            else
            {
                // A badly formed version string makes the Version constructor throw.
                return new Version(dataVersion);
            }
        }

        /// <summary>
        /// Imports the debug information.
        /// </summary>
        /// <param name="blockDebugInfoXml">Debug information.</param>
        /// <returns>True</returns>
        public bool SetIFR(string blockDebugInfoXml)
        {
            // The debug information is written first and the target is updated afterwards, so the
            // settings match the imported data.
            CodeBlock.DebugBlockInformation.WriteFromString(blockDebugInfoXml, GetDebugInfoVersion(blockDebugInfoXml));
            CodeBlock.GetCompilerSettings().UpdateTarget();
            return true;
        }

        #region IDlc Members

        bool IDlc.Attach(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            return IDlcAttach(workingContext);
        }

        PreDetachResults IDlc.CanUnload
        {
            // The compiler always allows unloading and holds nothing back from a detach.
            get { return PreDetachResults.CanUnload; }
        }

        string IDlc.ClassName
        {
            get { return GetType().FullName; }
        }

        IDlc IDlc.Clone(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            return IDlcClone(workingContext);
        }

        void IDlc.Detach()
        {
            IDlcDetach();
        }

        void IDlc.PostAttach()
        {
        }

        void IDlc.PreDetach()
        {
        }

        Siemens.Automation.Basics.IWorkingContext IDlc.WorkingContext
        {
            get { return IDlcGetWorkingContext(); }
        }

        #endregion

        #region IIECPLBlockCompiler Members
        
        bool IIECPLBlockCompiler.Attach(IBlock block)
        {
            // The null check runs only after a successful Attach, because derived Attach methods
            // run their own checks first.
            bool attached = Attach(block);
            if (attached)
            {
                if (block == null)
                {
                    throw new ArgumentNullException("block");
                }
                // The unit collection is read again from the block, which overrides the value set
                // through CodeBlock.
                m_CompileUnitCollection = block.CompileUnits;
                m_CompileContext = block.GetLanguageService<ICompileContext>();
            }
            return attached;
        }

        void IIECPLBlockCompiler.Detach()
        {
            // The derived Detach runs first, so it still sees the collection and the context
            // before they are cleared.
            Detach();
            m_CompileUnitCollection = null;
            this.m_CompileContext = null;
        }

        bool IIECPLBlockCompiler.UpdateDependencies(bool updateCalls)
        {
            return SetUpdateDependencies(updateCalls);
        }

        bool IIECPLBlockCompiler.PreCompile()
        {
            return PreCompile();
        }

        bool IIECPLBlockCompiler.Compile()
        {

            return Compile();
        }

        bool IIECPLBlockCompiler.PostCompile()
        {

            return PostCompile();
        }

        bool IIECPLBlockCompiler.CheckTarget(IBlock block)
        {

            return CheckTarget(block);
        }

        bool IIECPLBlockCompiler.UpdateCompilerSettings(IBlock block)
        {

            return UpdateCompilerSettings(block);
        }

        #endregion
        #region Helpers

        /// <summary>
        /// Protected method that is called in the IDlc::Attach() method
        /// </summary>
        /// <param name="workingContext">The working context of the IDlc</param>
        /// <returns>Always true</returns>
        protected virtual bool IDlcAttach(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// Protected method that is called in IDlc::Clone() method by derived classes if cloning is supported and fails by default in this class.
        /// </summary>
        /// <param name="workingContext">Context in which the clone shall run.</param>
        /// <returns>The clone, or null if cloning is not supported.</returns>
        protected virtual Siemens.Automation.Basics.IDlc IDlcClone(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            // Null means cloning is not supported. Derived classes override this when they can be
            // cloned.
            return null;
        }

        /// <summary>
        /// Protected method that is called in IDlc::Detach() 
        /// </summary>
        protected virtual void IDlcDetach()
        {
        }

        /// <summary>
        /// Protected method that is called in IDlc::WorkingContext
        /// </summary>
        /// <returns>The working context of this IDlc</returns>
        protected virtual Siemens.Automation.Basics.IWorkingContext IDlcGetWorkingContext()
        {
            return WorkingContext;
        }

        /// <summary>
        /// Protected method that is called in IBlockCompiler::UpdateDependencies() 
        /// </summary>
        /// <param name="updateCalls">Flag to determine if to update the dependencies</param>
        /// <returns>Always true</returns>
        protected virtual bool SetUpdateDependencies(bool updateCalls)
        {
            m_UpdateDependencies = updateCalls;
            return true;
        }

        /// <summary>
        /// Protected method that is called in IBlockCompiler::PreCompile() 
        /// </summary>
        /// <returns>Always true</returns>
        protected virtual bool PreCompile()
        {
            return true;
        }

        /// <summary>
        /// Protected method that is called in IBlockCompiler::Compile() 
        /// </summary>
        /// <returns>A flag if compiling was succesful</returns>
        protected virtual bool Compile()
        {
            // The registration and the unit compiler activation are disposed on every exit,
            // including returns and exceptions.
            using (IdentManager.Register(IdentManagerRegisterMode.CompilerRegisterer))
            using (new ActivateUnitCompiler(CodeBlock))
            {
                //Fetch the special case which can occur in a opened gp compile mode -> code cards in sdb1 are already generated
                if (IdentManager.InsideCompileProcedures == true)
                {
                    // Left-over state from compile procedures that are still open is purged before
                    // a new compile starts.
                    IdentManager.Purge();
                }

                CompilerSettingsUpdateTarget();

                ResetLStack();

                // The binding check, the interface validation and the update all run even after an
                // earlier failure, so each one logs its own errors.
                bool checkSuccess = BindingCheck();
                checkSuccess &= InterfaceValidation();
                if (!Update(UpdateDependencies))
                {
                    checkSuccess = false;
                }
                try
                {
                    // If a check fails, the block's definitions are not cleared and no network is
                    // compiled.
                    if (!checkSuccess)
                    {
                        CleanAfterUpdate();
                        return false;
                    }

                    // First call Flush to make the BlockInterface valid and then clear the old definition. The polling of the network editor is not permitted to
                    // use code blocks while the compiler runs. But the network editor uses the blockinterface that is retrieved from DefinitionBlocks.
                    // Otherwise there may be some errors because of fetching a not valid blockinterface and a FeedbackContext.Clear will may be wrong in ui.
                    CodeBlock.Flush();

                    //Now all blocks have same interface as FST, so clear the local definitions of FSB and start compiling
                    CodeBlock.Definitions.Clear();

                    // do optional preparation procedures for compiling all networks 
                    if (!ProceduresBeforeCompileNetworks())
                        return false;

                    // The creators are set up after the preparations and before the networks, so
                    // every unit compile can find its creator.
                    InitializeDebugInformationCreators(CodeBlock);

                    List<IBaseStatement> codeblockStatements;
                    checkSuccess = CompileNetworks(out codeblockStatements);

                    //Expand from Semantic to Syntax: iff codegeneration success
                    if (checkSuccess)
                    {
                        // Expand runs only after successful code generation.
                        checkSuccess = Expand(codeblockStatements);
                    }

                    if (!checkSuccess)
                    {
                        // A failed compile purges the ident manager and aborts the unit compilers.
                        // A successful one leaves that to the post-compile step.
                        CompileFinalCleanUp();
                    }
                }
                catch (InstructionCompilerException exception)
                {
                    // Without a feedback context the error cannot be logged, so the exception is
                    // thrown again after CompileFinalCleanUp.
                    if (CodeBlock != null && CodeBlock.FeedbackContext != null)
                    {
                        if (exception.HasErrorInfo)
                        {
                            ErrorInfo info = exception.ErrorInfo;
                            string blockLogicError = Enum.GetName(typeof(BlockLogicError), info.FeedbackNumber);
                            // A NetId of -1 or less points the message at the whole block instead
                            // of a single network.
                            ILocationNavigator locationNavigator = (info.NetId > -1 ? StandardLocationNavigator.Create(CodeBlock, info.NetId, info.UId) : StandardLocationNavigator.Create(CodeBlock));
                            MessageCellParameters messageParams = new MessageCellParameters(locationNavigator, info.Params);
                            CodeBlock.FeedbackContext.Log("FeedbackBlocklogic", blockLogicError, DisplayStrategy.Unspecified, messageParams);
                        }
                        else
                        {
                            CodeBlock.FeedbackContext.Log("FeedbackBlocklogic", "BL_COMPILE_FAILED", DisplayStrategy.Unspecified, null);
                        }
                    }
                    else
                    {
                        CompileFinalCleanUp();
                        throw;
                    }
                    CompileFinalCleanUp();
                    return false;
                }
                catch (Exception)
                {
                    // Any other exception still cleans up before it is thrown again.
                    CompileFinalCleanUp();
                    throw;
                }
                return checkSuccess;
            }
        }

        /// <summary>
        /// Initializes all debug information creators.
        /// </summary>
        /// <param name="block">The Codecl of the current AWL file</param>
        protected virtual void InitializeDebugInformationCreators(ICodeBlock block)
        {
            // Check whether DebugBlockInformationCreators do already exist. 
            // This should not happen.
            CheckDebugInformationCreatorDoesNotExist(block);

            // A null creator means the block gets no debug information, and no cache entry is
            // added.
            IDebugBlockInformationCreator creator = DebugBlockInformationCreatorFactoryMethod.GetDebugBlockInformationCreatorForCompile(block);
            //if the blockinformation creator returns null, that means there will be no debugblockinformation incorporated into the block
            if (creator != null)
            {
                creator.DoPreBlockCompileProcedures();
                StaticPayLoadCache.AddKeyValue(block, creator);
            }
        }

        /// <summary>
        /// Throws an exception if a DebugBlockInformationCreator does already exist.
        /// </summary>
        /// <param name="block">The current block.</param>
        protected void CheckDebugInformationCreatorDoesNotExist(ICodeBlock block)
        {
            // A creator left in the cache for this block means an earlier compile did not clean
            // up, so compiling stops here.
            if (StaticPayLoadCache.GetValue(block) != null)
            {
                throw new DebugInformationException("The DebugBlockInformationCreator already exists");
            }
        }

        /// <summary>
        /// Protected method that checks the block target
        /// </summary>
        /// <param name="block">The ICodeBlock instance</param>
        /// <returns>Result of the compiler settings check</returns>
        protected virtual bool CheckTarget(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            return CheckFLDCompilerSettingsInternal(block.GetCompilerSettings());
        }

        /// <summary>
        /// Protected method that is called in IIECPLBlockCompiler::UpdateCompilerSettings()
        /// </summary>
        /// <param name="block">The ICodeBlock instance</param>
        /// <returns>Always true</returns>
        protected virtual bool UpdateCompilerSettings(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            SetupFLDCompilerSettingsInternal(block.GetCompilerSettings());
            return true;
        }
        /// <summary>
        /// Updates the compiler settings to become consistent with the project target
        /// </summary>
        protected virtual void CompilerSettingsUpdateTarget()
        {
            // The target is updated only when the check reports that it does not match, which
            // avoids needless writes.
            if (!CodeBlock.GetCompilerSettings().CheckTarget())
            {
                CodeBlock.GetCompilerSettings().UpdateTarget();
            }
        }

        /// <summary>
        /// Reset the Lstack to initial state before compiling any code
        /// </summary>
        protected virtual void ResetLStack()
        {
        }


        /// <summary>
        /// Invalidate the code state if interface has changed
        /// </summary>
        /// <returns>Checks if the update was succesful</returns>
        protected virtual bool InterfaceValidation()
        {
            //Update the make state of the block: == value of its interface == makeinterface,
            //because all references to this block are updated via MakeUpdate if they become was'ed or non'ed.
            IBlockInternal block = CodeBlock as IBlockInternal;
            // A block that is not an IBlockInternal fails the validation.
            return block != null && block.BuildInfo.ValidateOnCompile(block.FeedbackContext, false);
        }

        /// <summary>
        /// Updating 
        /// </summary>
        /// <param name="updateDependencies">Boolean value updates dependables</param>
        /// <returns>Updated successfully</returns>
        protected virtual bool Update(bool updateDependencies)
        {
            return true;
        }

        /// <summary>
        /// The preparations for PostCompile
        /// </summary>
        protected virtual void CleanAfterUpdate()
        {
        }

        /// <summary>
        /// Prepares the compilation of networks.
        /// </summary>
        /// <returns>True if the preparation is done successfully, otherwise false.</returns>
        protected virtual bool ProceduresBeforeCompileNetworks()
        {
            return true;
        }

        /// <summary>
        /// Implementation of the BlockCompilerBase virtual method that is called
        /// by the BlockCompilerBase to compile all the networks.
        /// </summary>
        /// <returns>Flag if it was succesfull</returns>
        protected virtual bool CompileNetworks(out List<IBaseStatement> codeblockStatements)
        {
            codeblockStatements = null;
            return true;
        }

        /// <summary>
        /// Expanding...
        /// </summary>
        /// <param name="codeblockStatements">Statements from the code block</param>
        /// <returns>Flag if it was succesfull</returns>
        protected virtual bool Expand(List<IBaseStatement> codeblockStatements)
        {
            return true;
        }

        /// <summary>
        /// Executed even if compilation of the networks throws an exception or does not succeed.
        /// </summary>
        protected virtual void CompileFinalCleanUp()
        {
            // The ident manager can be null when the block provides none, so this check prevents a
            // null dereference.
            if (IdentManager != null)
            {
                IdentManager.Purge();
            }

            foreach (ICompileUnit codeSegment in CodeBlock.CompileUnits)
            {
                // Units without a unit compiler are skipped.
                IUnitCompiler unitCompiler = (IUnitCompiler)codeSegment.TryGetUnitCompiler();
                if (unitCompiler != null)
                {
                    unitCompiler.CompileAborted();
                }
            }
        }

        /// <summary>
        /// Protected method that checks the core object id
        /// </summary>
        /// <param name="block">The Block to check</param>
        protected virtual void CheckCoreObjectId(IBlock block)
        {
        }

        /// <summary>
        /// Protected method that checks the block compiler settings
        /// </summary>
        /// <param name="compilerSettings">The ICompilerSettings to check</param>
        /// <returns>Results from the CompilerSettingsFLD</returns>
        protected virtual bool CheckFLDCompilerSettingsInternal(ICompilerSettings compilerSettings)
        {
            return CompilerSettingsFLD.CheckFLDCompilerSettings(compilerSettings);
        }

        /// <summary>
        /// Protected method that sets up the block compiler settings
        /// </summary>
        /// <param name="compilerSettings">The ICompilerSettings to setup</param>
        protected virtual void SetupFLDCompilerSettingsInternal(ICompilerSettings compilerSettings)
        {
            CompilerSettingsFLD.SetupFLDCompilerSettings(compilerSettings);
        }

        /// <summary>
        /// Merges the ident change entries that have come from referencing units with the entries that have been possibly added by block interface adaption.
        /// </summary>
        /// <param name="originIdentsChanged">OperandUpdateInfos of units that reference unchanged idents.</param>
        /// <param name="identsChangedAfterBlockInterfaceAdaption">OperandUpdateInfos caused by block interface adaption: they contain new references to idents
        /// inside the block interface, since the block interface member is of an FST type and makes all references of BlockInterface maybe invalid.</param>
        /// <returns>The merged dictionary.</returns>
        internal static IDictionary<int, List<OperandUpdateInfo>> MergeOperandUpdateInfosAfterAdaption(IDictionary<int, List<OperandUpdateInfo>> originIdentsChanged,
            IDictionary<int, List<OperandUpdateInfo>> identsChangedAfterBlockInterfaceAdaption)
        {
            #region Contracts
            // Both dictionaries must be given. The second one is merged into the first.
            if (identsChangedAfterBlockInterfaceAdaption == null)
            {
                throw new ArgumentNullException("identsChangedAfterBlockInterfaceAdaption");
            }
            if (originIdentsChanged == null)
            {
                throw new ArgumentNullException("originIdentsChanged");
            }
            #endregion Contracts

            foreach (KeyValuePair<int, List<OperandUpdateInfo>> identsInRefId in identsChangedAfterBlockInterfaceAdaption)
            {
                int key = identsInRefId.Key;

                List<OperandUpdateInfo> originOperandUpdateInfo;

                if (originIdentsChanged.TryGetValue(key, out originOperandUpdateInfo))
                {
                    // This changes the list in the first dictionary directly, so callers holding
                    // that list see the added entries.
                    originOperandUpdateInfo.AddRange(identsInRefId.Value);
                }
                else
                {
                    originIdentsChanged.Add(key, identsInRefId.Value);
                }
            }
            // The first dictionary is returned after being changed in place, not a copy. For
            // example, {0:[a]} merged with {0:[b],3:[c]} gives {0:[a,b],3:[c]}.
            return originIdentsChanged;
        }
        #endregion
    }
}
