namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.Library;
    using Siemens.Automation.CommonServices.Library.Support.Instance;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Lang.Toolbox;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities;

    /// <summary>
    /// Processes special consistency-checks for library instances or types. 
    /// </summary>
    public class CodeBlockInstanceLogicObject : ByCopyInstanceLogicObject
    {
        /// <summary>
        /// Ctr. 
        /// </summary>
        public CodeBlockInstanceLogicObject(Automation.ObjectFrame.ICoreObject coreObject, IIecplFacade iecplFacade, IConsistencyCheckHelper consistencyCheckHelper, ILibraryTypeHelperFacade libraryTypeHelperFacade) : base(coreObject, iecplFacade, consistencyCheckHelper, libraryTypeHelperFacade)
        {
        }

        /// <inheritdoc />
        public override LibraryConformanceProviderBase LibraryConformanceProvider
        {
            get
            {
                // The cast throws if the business logic block is not an ICodeBlockInternal. The
                // block is fetched again on every read, so each check sees the current provider.
                var cbBusinessLogic = (ICodeBlockInternal)this.IecplFacade.GetBusinessLogicBlock(this.CoreObject);
                return (LibraryConformanceProviderBase)cbBusinessLogic.LibraryConformanceProvider;
            }
        }

        /// <inheritdoc />
        protected override IInstanceSupportProvider GetInstanceServiceProvider()
        {
            return new CodeBlockInstanceSupportProvider(this);
        }

        /// <inheritdoc />
        protected override bool DoPerformPrepare(ConsistencyCheckMode consistencyCheckMode)
        {
            // Clears any message id left from an earlier run, so a passing run reports nothing
            // stale.
            this.ErrorMessageId = string.Empty;
            // The && chain stops at the first failing check. Only that check's ErrorMessageId and
            // MessageParameters survive, so this order decides which error the user sees. Hard
            // errors come before the global-access checks, so a block that is already rejected
            // never raises a confirmation dialog.
            var bIsConsistencyCheckOk = base.DoPerformPrepare(consistencyCheckMode);
            bIsConsistencyCheckOk = bIsConsistencyCheckOk && this.CheckConsistency_HasEnabledCoreObjectType();
            bIsConsistencyCheckOk = bIsConsistencyCheckOk && this.CheckConsistency_IsUpToDate();
            bIsConsistencyCheckOk = bIsConsistencyCheckOk && this.CheckConsistency_IsSupported();
            bIsConsistencyCheckOk = bIsConsistencyCheckOk && this.CheckConsistency_IsDerivedFromSytem();
            bIsConsistencyCheckOk = bIsConsistencyCheckOk && this.CheckConsistency_IsFailSafeClassified();
            bIsConsistencyCheckOk = bIsConsistencyCheckOk && this.CheckConsistency_HasSingleInstanceCall();
            bIsConsistencyCheckOk = bIsConsistencyCheckOk && this.CheckConsistency_IsCalleeRenumberingPossible();
            bIsConsistencyCheckOk = bIsConsistencyCheckOk && this.CheckConsistency_HasRegisterOrMemoryIndirectAccess();
            bIsConsistencyCheckOk = bIsConsistencyCheckOk && this.CheckConsistency_HasDependenciesWithStructuralChanges();
            bIsConsistencyCheckOk = bIsConsistencyCheckOk && this.CheckConsistency_IsProdiagFB();
            bIsConsistencyCheckOk = bIsConsistencyCheckOk && this.CheckConsistency_HasErroneousSupervision();
            bIsConsistencyCheckOk = bIsConsistencyCheckOk && this.CheckConsistency_HasAccessToGlobalDB(consistencyCheckMode);
            bIsConsistencyCheckOk = bIsConsistencyCheckOk && this.CheckConsistency_HasAccessToGlobalTag(consistencyCheckMode);
            bIsConsistencyCheckOk = bIsConsistencyCheckOk && this.CheckConsistency_HasAccessToGlobalConstant(consistencyCheckMode);
            bIsConsistencyCheckOk = bIsConsistencyCheckOk && this.CheckConsistency_VersionHasSameNamespacesAsOfTheType();

            // Runs whether or not a check failed.
            this.ReportErrorsIfAny();

            return bIsConsistencyCheckOk;
        }

        /// <inheritdoc />
        protected override string GetObjectName()
        {
            return this.CoreObject.GetName();
        }

        /// <summary>
        /// Performs the consistency check on this block if the user library conformance is a library-conformant block.
        /// </summary>
        /// <returns><c>true</c> if the check is successful; otherwise, <c>false</c>.</returns>
        protected bool CheckConsistency_IsFailSafeClassified()
        {
            var bIsConsistencyCheckOk = true;
            if (!((CodeBlockLibraryConformanceProvider)this.LibraryConformanceProvider).IsFailSafeClassified)
            {
                bIsConsistencyCheckOk = false;
                this.ErrorMessageId = "BL_LIBRARY_UTC_FAILSAFEBLOCKNOTLIBRARYCONFORMANT";

                var sObjectName = this.GetObjectName();
                // The object name is the only message argument. It is converted to
                // MultilingualText through ToString. A later failing check would overwrite these
                // parameters, which the short-circuit chain prevents.
                var mcp = new MessageCellParameters(null, sObjectName);
                this.MessageParameters = mcp.GetParameters().Select(i => (MultilingualText) i.ToString()).ToArray();
            }

            return bIsConsistencyCheckOk;
        }

        /// <summary>
        /// Performs the consistency check on this block if the user library conformance is a library-conformant block.
        /// </summary>
        /// <returns><c>true</c> if the check is successful; otherwise, <c>false</c>.</returns>
        protected bool CheckConsistency_HasSingleInstanceCall()
        {
            var bIsConsistencyCheckOk = true;
            if (((CodeBlockLibraryConformanceProvider)this.LibraryConformanceProvider).HasSingleInstanceCall)
            {
                bIsConsistencyCheckOk = false;
                var name = this.GetObjectName();
                this.ErrorMessageId = "BL_LIBRARY_UTC_SINGLEINSTANCECALL";
                var mcp = new MessageCellParameters(null, name);
                this.MessageParameters = mcp.GetParameters().Select(i => (MultilingualText)i.ToString()).ToArray();
            }

            return bIsConsistencyCheckOk;
        }

        /// <summary>
        /// Performs the consistency check on this block if the user library conformance is a library-conformant block.
        /// </summary>
        /// <param name="mode">the check mode (build/check consistency)</param>
        /// <returns><c>true</c> if the check is successful; otherwise, <c>false</c>.</returns>
        protected bool CheckConsistency_HasAccessToGlobalDB(ConsistencyCheckMode mode)
        {
            var bIsConsistencyCheckOk = true;
            if (((CodeBlockLibraryConformanceProvider)this.LibraryConformanceProvider).HasAccessToGlobalDB)
            {
                // information on the UTC
                var name = this.GetObjectName();
                // Relies on the CoreProtection ordering: know-how write protection or anything
                // above it makes global DB evtalin hard error. Lower levels only get a warning
                // that the user may accept.
                if (this.CoreObject.GetCoreProtection() >= CoreProtection.KnowHowWriteProtected)
                {
                    // error-message
                    bIsConsistencyCheckOk = false;
                    this.ErrorMessageId = "BL_LIBRARY_UTC_GLOBALDBACCESS_ERROR";
                    var mcp = new MessageCellParameters(null, name);
                    this.MessageParameters = mcp.GetParameters().Select(i => (MultilingualText)i.ToString()).ToArray();
                }
                else
                {
                    // in OpennessMode no error- or warning message will appear on the bottom of the screen.
                    if (this.IsOpennessMode)
                    {
                        this.ErrorMessageId = string.Empty;
                    }
                    else
                    {
                        // warning-message
                        if (!this.FeedbackService.GetDoNotShowAgainState(new FeedbackId("FeedbackBlocklogic", "BL_LIBRARY_UTC_GLOBALDBACCESS_WARNING")))
                        {
                            IMessageCell mc;
                            // Build modes log through the default context with the _WARNING id.
                            // Other modes log through the compile output view's context with the _CHECK_WARNING id.
                            // Both share the do-not-show-again key built from the _WARNING id.
                            if (mode == ConsistencyCheckMode.Build || mode == ConsistencyCheckMode.BuildWithForceRebuild)
                            {
                                mc = this.FeedbackService.DefaultContext.Log(
                                    "FeedbackBlocklogic",
                                    "BL_LIBRARY_UTC_GLOBALDBACCESS_WARNING",
                                    DisplayStrategy.BuildPanel | DisplayStrategy.CallerForeground,
                                    new MessageCellParameters(null, name));
                            }
                            else
                            {
                                mc = this.CompileOutputViewFeedbackContext.Log(
                                    "FeedbackBlocklogic",
                                    "BL_LIBRARY_UTC_GLOBALDBACCESS_CHECK_WARNING",
                                    DisplayStrategy.BuildPanel | DisplayStrategy.CallerForeground,
                                    new MessageCellParameters(null, name));
                            }

                            // Only an explicit No fails the check. Any other result passes. No
                            // ErrorMessageId is set here.
                            if (mc.ConfirmationResult == Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult.No)
                            {
                                bIsConsistencyCheckOk = false;
                            }
                            else if (this.FeedbackService.MessageBoxObject.CheckboxValue)
                            {
                                this.FeedbackService.AddDoNotShowAgainEntry(new FeedbackId("FeedbackBlocklogic", "BL_LIBRARY_UTC_GLOBALDBACCESS_WARNING"));
                            }
                        }
                    }
                }
            }

            return bIsConsistencyCheckOk;
        }

        /// <summary>
        /// Performs the consistency check on this block if the user library conformance is a library-conformant block.
        /// </summary>
        /// <param name="mode">the check mode (build/check consistency)</param>
        /// <returns><c>true</c> if the check is successful; otherwise, <c>false</c>.</returns>
        protected bool CheckConsistency_HasAccessToGlobalTag(ConsistencyCheckMode mode)
        {
            var bIsConsistencyCheckOk = true;
            if (((CodeBlockLibraryConformanceProvider)this.LibraryConformanceProvider).HasAccessToGlobalTag)
            {
                // information on the UTC
                var name = this.GetObjectName();
                // Same rule as the global DB check: protected blocks fail, while others get a
                // warning under a separate message id and do-not-show-again entry.
                if (this.CoreObject.GetCoreProtection() >= CoreProtection.KnowHowWriteProtected)
                {
                    // error-message
                    bIsConsistencyCheckOk = false;
                    this.ErrorMessageId = "BL_LIBRARY_UTC_GLOBALDATAACCESS_ERROR";
                    var mcp = new MessageCellParameters(null, name);
                    this.MessageParameters = mcp.GetParameters().Select(i => (MultilingualText)i.ToString()).ToArray();
                }
                else
                {
                    // in OpennessMode no error- or warning message will appear on the bottom of the screen.
                    if (this.IsOpennessMode)
                    {
                        this.ErrorMessageId = string.Empty;
                    }
                    else
                    {
                        // warning-message
                        if (!this.FeedbackService.GetDoNotShowAgainState(new FeedbackId("FeedbackBlocklogic", "BL_LIBRARY_UTC_GLOBALDATAACCESS_WARNING")))
                        {
                            IMessageCell mc;
                            // As with the DB warning, build modes use the default context and
                            // other modes use the compile output view's context with the _CHECK_WARNING id.
                            if (mode == ConsistencyCheckMode.Build || mode == ConsistencyCheckMode.BuildWithForceRebuild)
                            {
                                mc = this.FeedbackService.DefaultContext.Log(
                                    "FeedbackBlocklogic",
                                    "BL_LIBRARY_UTC_GLOBALDATAACCESS_WARNING",
                                    DisplayStrategy.BuildPanel | DisplayStrategy.CallerForeground,
                                    new MessageCellParameters(null, name));
                            }
                            else
                            {
                                mc = this.CompileOutputViewFeedbackContext.Log(
                                    "FeedbackBlocklogic",
                                    "BL_LIBRARY_UTC_GLOBALDATAACCESS_CHECK_WARNING",
                                    DisplayStrategy.BuildPanel | DisplayStrategy.CallerForeground,
                                    new MessageCellParameters(null, name));
                            }

                            // Only an explicit No fails; declining the warning leaves
                            // ErrorMessageId unset.
                            if (mc.ConfirmationResult == Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult.No)
                            {
                                bIsConsistencyCheckOk = false;
                            }
                            else if (this.FeedbackService.MessageBoxObject.CheckboxValue)
                            {
                                this.FeedbackService.AddDoNotShowAgainEntry(new FeedbackId("FeedbackBlocklogic", "BL_LIBRARY_UTC_GLOBALDATAACCESS_WARNING"));
                            }
                        }
                    }
                }
            }

            return bIsConsistencyCheckOk;
        }

        /// <summary>
        /// Checks if the block is renumbering possible, if the Block is Know-How protected.
        /// </summary>
        /// <returns><value>true</value> if the block is possible to renumbering; otherwise, <value>false</value>.</returns>
        protected bool CheckConsistency_IsCalleeRenumberingPossible()
        {
            bool bIsConsistencyCheckOk = true;
            // Unprotected blocks skip this check and pass.
            if (this.CoreObject.GetCoreProtection() >= CoreProtection.KnowHowWriteProtected)
            {
                // If the business logic block is not an IPlusCodeBlock, the check passes.
                if (this.IecplFacade.GetBusinessLogicBlock(this.CoreObject) is IPlusCodeBlock plusCodeBlock)
                {
                    if (!((CodeBlockLibraryConformanceProvider)this.LibraryConformanceProvider).IsCalleeRenumberingPossible)
                    {
                        bIsConsistencyCheckOk = false;
                        // The message uses the block's own Name rather than GetObjectName.
                        var blockName = plusCodeBlock.Name;
                        this.ErrorMessageId = "BL_LIBRARY_UTC_CALLEERENUMBERINGNOTPOSSIBLE";
                        var mcp = new MessageCellParameters(null, blockName);
                        this.MessageParameters = mcp.GetParameters().Select(i => (MultilingualText)i.ToString()).ToArray();
                    }
                }
            }

            return bIsConsistencyCheckOk;
        }

        /// <summary>
        /// Checks if the block is have register or memory indirect access, when the Block is Know-How protected.
        /// </summary>
        /// <returns><value>true</value> if the block has no register or memory indirect access; otherwise, <value>false</value>.</returns>
        protected bool CheckConsistency_HasRegisterOrMemoryIndirectAccess()
        {
            bool bIsConsistencyCheckOk = true;
            // Like the renumbering check, this only applies to know-how protected IPlusCodeBlock
            // blocks. All other blocks pass.
            if (this.CoreObject.GetCoreProtection() >= CoreProtection.KnowHowWriteProtected)
            {
                if (this.IecplFacade.GetBusinessLogicBlock(this.CoreObject) is IPlusCodeBlock plusCodeBlock)
                {
                    if (((CodeBlockLibraryConformanceProvider)this.LibraryConformanceProvider).HasRegisterOrMemoryIndirectAccess)
                    {
                        bIsConsistencyCheckOk = false;
                        var blockName = plusCodeBlock.Name;
                        this.ErrorMessageId = "BL_LIBRARY_UTC_HASREGISTERORMEMORYINDIRECTACCESS";
                        var mcp = new MessageCellParameters(null, blockName);
                        this.MessageParameters = mcp.GetParameters().Select(i => (MultilingualText)i.ToString()).ToArray();
                    }
                }
            }

            return bIsConsistencyCheckOk;
        }

        /// <summary>
        /// Performs the consistency check on this block if the user library conformance is a library-conformant block.
        /// </summary>
        /// <returns><c>true</c> if the check is successful; otherwise, <c>false</c>.</returns>
        protected bool CheckConsistency_IsProdiagFB()
        {
            bool bIsConsistencyCheckOk = true;
            if (((CodeBlockLibraryConformanceProvider)this.LibraryConformanceProvider).IsProdiagFB)
            {
                var name = this.GetObjectName();
                bIsConsistencyCheckOk = false;
                this.ErrorMessageId = "BL_LIBRARY_UTC_ISPRODIAGFB";
                var mcp = new MessageCellParameters(null, name);
                this.MessageParameters = mcp.GetParameters().Select(i => (MultilingualText)i.ToString()).ToArray();
            }

            return bIsConsistencyCheckOk;
        }

        /// <summary>
        /// Unlike the renumbering and indirect-access checks, this one ignores protection. It
        /// applies to any IPlusCodeBlock and passes for other block kinds.
        /// </summary>
        protected bool CheckConsistency_HasErroneousSupervision()
        {
            var bIsConsistencyCheckOk = true;
            if (this.IecplFacade.GetBusinessLogicBlock(this.CoreObject) is IPlusCodeBlock plusCodeBlock)
            {
                if (((CodeBlockLibraryConformanceProvider)this.LibraryConformanceProvider).HasErroneousSupervision)
                {
                    bIsConsistencyCheckOk = false;

                    this.ErrorMessageId = "BL_LIBRARY_UTC_HASERRONEOUSSUPERVISION";
                    var objectName = plusCodeBlock.Name;
                    // Unlike the other checks, this passes four message arguments with the block
                    // name last, so the message text must expect this layout.
                    var mcp = new MessageCellParameters(null, "block", "Block", objectName);
                    this.MessageParameters = mcp.GetParameters().Select(i => (MultilingualText)i.ToString()).ToArray();
                }
            }

            return bIsConsistencyCheckOk;
        }
    }
}
