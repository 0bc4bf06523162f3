namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    using PlcLanguages.BlockLogic;
    using PlcLanguages.BlockLogic.Online;

    /// <summary>
    /// Internal base class to check the downloaded blocks to online.
    /// </summary>
    internal class DLiRCheck
    {
        /// <summary>
        /// The load context instance
        /// </summary>
        private IPlusLoadContext m_loadContext;

        /// <summary>
        /// Instance of the class DLiRCheckRuleImplementation
        /// </summary>
        private Rules.DLiRCheckRuleImplementation m_DLiRCheckRule;

        /// <summary>
        /// The rules to apply for the downloadcheck.
        /// </summary>
        protected DLiRCheckRuleDelegate m_DLiRCheckRuleDelegate;

        /// <summary>
        /// Initializes a new instance of the <see cref="DLiRCheck"/> class.
        /// </summary>
        /// <param name="context">The load context.</param>
        public DLiRCheck(IPlusLoadContext context)
        {
            this.m_loadContext = context;

            // Creation of instances.
            this.m_DLiRCheckRule = new Rules.DLiRCheckRuleImplementation(context, context.LoadConnection.OfflineTarget, context.LoadConditionService, context.OmsErrorHandling);

            // Get the version info of the offline PLC.
            VelvoTroVersionInfo plcVersionInfo = OnlineUtilities.GetPlcVersionInfo(this.m_loadContext.LoadConnection.OfflineTarget);

            // Evaluate rules for the downloadcheck.
            this.m_DLiRCheckRuleDelegate += this.m_DLiRCheckRule.CheckMDD;
            // Rules run in the order they are added; ApplyDLiRCheck stops at the first one that
            // fails.
            this.m_DLiRCheckRuleDelegate += this.m_DLiRCheckRule.CheckHooksForDLiR;
            this.m_DLiRCheckRuleDelegate += this.m_DLiRCheckRule.CheckDownloadForNoWebDb;

            switch (plcVersionInfo.PlcScope)
            {
                case PlcScope.SERIE:
                    this.m_DLiRCheckRuleDelegate += this.m_DLiRCheckRule.CheckBlocksToDownload;
                    this.m_DLiRCheckRuleDelegate += this.m_DLiRCheckRule.CheckBlocksToDelete;
                    this.m_DLiRCheckRuleDelegate += this.m_DLiRCheckRule.CheckDifferentEvents;

                    // The firmware check is a text prefix test, so only V1, V2 and V3 strings add
                    // the three extra rules.
                    if (plcVersionInfo.FwVersion.StartsWith("V1", System.StringComparison.InvariantCultureIgnoreCase) || plcVersionInfo.FwVersion.StartsWith("V2", System.StringComparison.InvariantCultureIgnoreCase) || plcVersionInfo.FwVersion.StartsWith("V3", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.m_DLiRCheckRuleDelegate += this.m_DLiRCheckRule.CheckBlocksToOverwrite;
                        this.m_DLiRCheckRuleDelegate += this.m_DLiRCheckRule.CheckDeleteAndDownload;
                        this.m_DLiRCheckRuleDelegate += this.m_DLiRCheckRule.CheckESVersion;
                    }

                    break;

                case PlcScope.V1_SERIE:
                    this.m_DLiRCheckRuleDelegate += this.m_DLiRCheckRule.CheckEventDataModification;
                    break;

                case PlcScope.CPU:

                    // CPUs with V1 or V2 firmware get no event data check; later firmware and
                    // unparsed strings do.
                    if (!plcVersionInfo.FwVersion.StartsWith("V1", System.StringComparison.InvariantCultureIgnoreCase) && !plcVersionInfo.FwVersion.StartsWith("V2", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.m_DLiRCheckRuleDelegate += this.m_DLiRCheckRule.CheckEventDataModification;
                    }

                    break;
                // Any other scope keeps only the three common rules.
                default:

                    break;
            }
        }

        /// <summary>
        /// Applies the rules of the downloadcheck.
        /// </summary>
        /// <param name="stopReason">The stop reason.</param>
        /// <returns><c>True</c> if all rules passed, <c>false</c> otherwise.</returns>
        public bool ApplyDLiRCheck(ref string stopReason)
        {
            // Walking the invocation list lets the loop stop at the first failing rule; calling
            // the delegate directly would run all rules and return only the last result.
            System.Delegate[] invocationList = this.m_DLiRCheckRuleDelegate.GetInvocationList();

            foreach (DLiRCheckRuleDelegate item in invocationList)
            {
                // A failing rule leaves its reason in stopReason.
                if (!item(ref stopReason))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Delegate to the different rule methods
        /// </summary>
        /// <param name="stopModulReason">The stop modul reason.</param>
        /// <returns>returns false if modul terminated with error</returns>
        protected delegate bool DLiRCheckRuleDelegate(ref string stopModulReason);
    }
}
