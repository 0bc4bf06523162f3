namespace Siemens.Welrator.Lang.Build.DOL.Compiler
{
    using System;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Automation.CommonServices;
    using PLInternal = Siemens.Welrator.Lang.PLInternal;
    using DOLInternal = Siemens.Welrator.Lang.Blocks.DOLInternal;
    using DOLExternal = Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Make;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    /// <summary>
    /// IDB compiler for the Welrator domain.
    /// </summary>
    internal sealed class WelratorPlusDatablockCompiler : DlcBase, IIECPLBlockCompiler, ISplBlockCompiler
    {
        #region Fields

        private DOLInternal.IDataBlockInternal m_DataBlock;
        private bool m_UpdateDependencies;
        private IFeedbackContext m_FeedbackContext;
        private IBlockGeneralSupport m_BlockCompileSupport;
        private ICompileUnitCollection m_CompileUnits;

        #endregion Fields

        #region Properties

        private PLInternal.BlockInterface.IBLBlockInterfaceInternal BlockInterface => m_DataBlock.BlockInterface;
        private IFeedbackContext FeedbackContext => m_FeedbackContext ?? m_DataBlock.FeedbackContext;
        /// <summary>
        /// Resolved lazily on first use and cached for the lifetime of the compiler; it is not
        /// cleared by Detach.
        /// </summary>
        private IBlockGeneralSupport BlockCompileSupport => m_BlockCompileSupport ?? (m_BlockCompileSupport = m_DataBlock.PLC.Services.Get<IBlockCompileSupport>());

        #endregion Properties

        #region Methods

        /// <summary>
        /// Compiles the DB
        /// </summary>
        /// <param name="block">The IDB</param>
        /// <param name="context">The FeedbackContext</param>
        /// <param name="updateDependencies">Update dependencies during interface refresh</param>
        /// <returns>True, if compilation succeeded, otherwise false</returns>
        public bool Compile(IBlock block, IFeedbackContext context = null, bool updateDependencies = true)
        {
            IIECPLBlockCompiler compiler = this;

            // Attach returns false when the target context does not match the PLC kind; the
            // compile is then skipped without calling Detach.
            if (!compiler.Attach(block))
            {
                return false;
            }

            // The feedback context and the dependency flag apply to this call only; the finally
            // block restores the defaults and detaches even if compiling throws.
            try
            {
                m_FeedbackContext = context;
                m_UpdateDependencies = updateDependencies;
                return compiler.Compile();
            }
            finally
            {
                m_FeedbackContext = null;
                compiler.Detach();
            }
        }

        /// <summary>
        /// Attaches the compiler to the given data block.
        /// </summary>
        /// <param name="block"></param>
        /// <returns>True, if the block's target context matches the PLC, otherwise false</returns>
        bool IIECPLBlockCompiler.Attach(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            //  Cleanup left overs of prior compiles calls
            if (m_DataBlock != null && m_DataBlock != block)
            {
                ((IIECPLBlockCompiler)this).Detach();
            }
            if (block.ControllerTarget == null)
            {
                //Must be a programming error as compile is not supposed to happen offline
                throw new NotSupportedException("DB compiler called without target?");
            }
            m_DataBlock = block as DOLInternal.IDataBlockInternal;
            if (m_DataBlock == null)
            {
                throw new InvalidOperationException($"DB compiler called for non-DB block: {block}");
            }

            m_CompileUnits = m_DataBlock.CompileUnits;
            // Plus PLCs expect "PlusCode" and all others "MC7_CLASSIC"; a block with any other
            // context is not compiled by this compiler.
            var expectedTargetContext = block.PLC.IsPlusPLC ? "PlusCode" : "MC7_CLASSIC";
            return block.TargetContext==expectedTargetContext;
        }

        /// <summary>
        /// Called when a compiler component is no longer needed.
        /// Must not throw.
        /// </summary>
        void IIECPLBlockCompiler.Detach()
        {
            m_DataBlock = null;
            m_CompileUnits = null;
        }

        /// <summary>
        /// Pre-compile step.
        /// </summary>
        /// <returns>Always true</returns>
        bool IIECPLBlockCompiler.PreCompile()
        {
            //currently not needed
            return true;
            
        }

        bool IIECPLBlockCompiler.Compile()
        {
            // Global complex DBs are rejected here and reported as a data type error.
            if (m_DataBlock.DatablockType.Type == DOLExternal.DatablockType.GlobalComplex)
            {
                FeedbackContext.Log(Logger.Categories.FeedbackBlocklogic, Logger.MessageCodes.BL_DATATYPE);
                return false;
            }
            bool retVal = true;

            UpdateResult result = WelratorDatablockCompilerUtilities.UpdateDatablockType(m_DataBlock, m_UpdateDependencies);
            switch (result)
            {
                case UpdateResult.GenerateInterface:
                    if (!GenerateInterface(m_UpdateDependencies))
                    {
                        retVal = false;
                    }
                    break;
                // A null result from UpdateSourceOfIDB leaves the binary untouched and does not
                // fail the compile; a result with errors fails it, as in GenerateInterface.
                case UpdateResult.UpdateInterface:                    
                    var compileResult = BlockInterface.UpdateSourceOfIDB();
                    if (compileResult != null)
                    {
                        if (compileResult.Messages.Count > 0)
                        {
                            compileResult.Messages.AddTo(FeedbackContext);
                            retVal = !compileResult.HasErrors;
                        }
                        if (retVal)
                        {
                            SetBinaryFromInterface(compileResult);
                        }
                    }
                    break;
                // Covers UpdateResult.Error and any other value; the checks below still run so
                // that all their messages are reported.
                default: 
                    retVal = false;
                    break;
            }

            if (!m_DataBlock.BuildInfo.ValidateOnCompile(FeedbackContext, false))
            {
                retVal = false;
            }

            // Check binding capability _now_, even if this check is repeated and more thoroughly in loadable generation.
            if (!BlockCompileSupport.CheckBindingCapability(m_DataBlock))
            {
                FeedbackContext.Log(Logger.Categories.FeedbackBlocklogic, Logger.MessageCodes.BL_ERROR_BINDING_V1, default(DisplayStrategy));
                retVal = false;
            }

            // Copy protection is only reported as a message, and it and the supervision and root
            // tag steps run only when every step above succeeded.
            if (retVal)
            {
                if (!BlockCompileSupport.CheckCopyProtection(m_DataBlock))
                {
                    FeedbackContext.Log(Logger.Categories.FeedbackBlocklogic, Logger.MessageCodes.BL_COPYPROTECTION_NO_KHP, DisplayStrategy.MessageCell);
                }

                BlockCompileSupport.CreateInstanceSupervisionsIfNecessary(m_DataBlock);
                InstanceDBUtil.SynchronizeRootTag(m_DataBlock);
            }

            return retVal;

        }

        bool IIECPLBlockCompiler.PostCompile()
        {
            //currently not needed
            return true;
        }

        bool IIECPLBlockCompiler.UpdateDependencies(bool updateCalls)
        {
            m_UpdateDependencies = updateCalls;
            return true;
        }

        /// <summary>
        /// Checks if the controller target is supported.
        /// </summary>
        /// <param name="block">a block object</param>
        /// <returns>true, if the controller target is supported by the block</returns>
        public bool CheckTarget(IBlock block)
        {
            return true;
        }

        /// <summary>
        /// Updates the compiler settings.
        /// </summary>
        /// <param name="block">a block object</param>
        /// <returns>true, if after execution of the method the block update state is not dirty, otherwise false</returns>
        public bool UpdateCompilerSettings(IBlock block)
        {
            return true;
        }

        /// <summary>
        /// Generates the interface.
        /// </summary>
        /// <param name="updateDependencies">if true, the version of the type object will be adapted if necessary</param>
        /// <returns>compile result of the interface compiler</returns>
        private bool GenerateInterface(bool updateDependencies)
        {
            bool retVal = true;
            CompileResult compileResult = BlockInterface.AdaptAndCompile(updateDependencies);

            // Messages are forwarded only if there are any; with no messages the result is treated
            // as a success.
            if (compileResult.Messages.Count > 0)
            {
                compileResult.Messages.AddTo(FeedbackContext);
                retVal = !compileResult.HasErrors;
            }

            if (retVal)
            {
                SetBinaryFromInterface(compileResult);
            }

            return retVal;
        }

        private void SetBinaryFromInterface(CompileResult compileResult)
        {
            IBaseLoadableBinary loadableBinary = m_DataBlock.GetOrCreateLoadableBinary();
            loadableBinary.SetBlockInterfaceResults(compileResult);
            // The binary is exported only for classic PLCs; Plus PLCs keep just the interface
            // results on the loadable binary.
            if (m_DataBlock.PLC.IsClassicPLC)
            {
                BlockCompileSupport.ExportBinary(m_DataBlock);
            }
        }

        #endregion Methods
    }
}
