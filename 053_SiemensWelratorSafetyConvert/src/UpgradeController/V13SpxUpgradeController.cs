namespace Siemens.Welrator.Safety.Convert.UpgradeController
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Conversion;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.Safety.Common;
    using Siemens.Welrator.Safety.Convert.ConvertTasks;
    using Siemens.Welrator.Safety.Convert.ConvertTasks.Factory;
    using Siemens.Welrator.Safety.Convert.Interfaces;
    using Siemens.Welrator.Safety.Convert.Utilities;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Utilities;

    /// <summary>
    /// Convert controller for conversion from 13 to 14.
    /// The V13 program will be rebuild and executed in modelupgrade phase.
    /// In this phase all model dependent conversion will be executed, e.g. drv conversion.
    /// </summary>
    internal class V13SpxUpgradeController : UpgradeControllerBase
    {
        #region Constant and static fields

        /// <summary>
        /// ConvertState for f-blockcleanup.
        /// The FProgram was changed and the further f-blocks must be removed
        /// </summary>
        private const string ConvertStateBlockCleanup = "Siemens.Welrator.Safety.FConvert.BlockCleanup";

        #endregion Constant and static fields

        #region Member fields

        /// <summary>
        /// Convert states id.
        /// </summary>
        private int m_ConvertStateCookie = -1;

        #endregion Member fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="V13SpxUpgradeController" /> class.
        /// </summary>
        /// <param name="convertFactory">Factory to create convert tasks.</param>
        /// <param name="coreContext">Core context of project being upgraded.</param>
        /// <param name="failsafeObjectFactory">Fo factory.</param>
        /// <param name="updateActionHooks">Update action hooks collection.</param>
        /// <param name="upgradeVersionResolver">
        /// Resolver for determining convert from version of project being upgraded.
        /// </param>
        public V13SpxUpgradeController(
            IConvertFactory convertFactory,
            ICoreContext coreContext,
            IFailsafeObjectFactory failsafeObjectFactory,
            IEnumerable<IUpdateActionHook> updateActionHooks,
            IUpgradeVersionResolver upgradeVersionResolver)
            : base(convertFactory, coreContext, failsafeObjectFactory, updateActionHooks, upgradeVersionResolver)
        {
        }

        #endregion Constructor

        #region Public methods

        /// <inheritdoc />
        public override bool CanHandle(IConvertInfo convertInfo)
        {
            // Handling depends entirely on the resolver, so a project at major 14 or above is
            // rejected here and never reaches the phase callbacks.
            return this.m_UpgradeVersionResolver.ResolveUpgradeVersion(convertInfo) == ConvertFromVersion.V13SPx;
        }

        #endregion Public methods

        #region Protected Methods

        /// <inheritdoc />
        protected override bool OnRegistration(UpgradePhase phase, IConvertInfo convertInfo)
        {
            // The cookie must be registered before pre-convert runs, because OnPreConvert marks
            // this same cookie finished; if registration is skipped, the field keeps its initial
            // -1.
            this.m_ConvertStateCookie = this.RegisterFConvertBlockCleanup(convertInfo);
            return false;
        }

        /// <inheritdoc />
        protected override bool OnPreConvert(UpgradePhase phase, IConvertInfo convertInfo)
        {
            // The states are fetched before the tasks run, and the block-cleanup state is marked
            // finished only after ExecuteTasks returns, so an exception from a task leaves it
            // unfinished.
            IConvertStates states = convertInfo.GetConvertStates();
            // Empty library relations and an empty name map are passed, so pre-convert tasks start
            // with no library block context.
            IConvertTaskFactory convertTaskFactory = this.m_ConvertFactory.GetPreConvertTaskFactory(this.m_CoreContext, new List<LibBlockGctxRelation>(), new Dictionary<string, HashSet<string>>());
            ITaskEngine taskEngine = this.m_ConvertFactory.GetTaskEngine(convertTaskFactory);
            // A null CPU is passed, so the context covers the whole project rather than one
            // fail-safe CPU.
            IConvertContext convertContext = convertTaskFactory.GetConvertContext(null, convertInfo);
            taskEngine.ExecuteTasks(convertContext, ConvertPhase.ModelUpgrade, this.m_UpgradeVersionResolver.ResolveUpgradeVersion(convertInfo));
            states.SetFinished(this.m_ConvertStateCookie);
            // Returning false means the base class does no further default work for this phase.
            return false;
        }

        /// <inheritdoc />
        protected override bool OnPostConvert(UpgradePhase phase, IConvertInfo convertInfo)
        {
            IConvertTaskFactory convertTaskFactory = this.m_ConvertFactory.GetPostConvertTaskFactory(this.m_CoreContext, new List<LibBlockGctxRelation>(), new Dictionary<string, HashSet<string>>());
            ITaskEngine taskEngine = this.m_ConvertFactory.GetTaskEngine(convertTaskFactory);

            // ToListAndDispose materializes the core objects before wrapping; TryCreateList keeps
            // only those that can be created as IFCpu, so the list may be empty.
            IEnumerable<IFCpu> allCpus = this.m_FailsafeObjectFactory.TryCreateList<IFCpu>(CommonUtilities.GetAllCoreObjectsOfType(S7ControllerTargetData.TypeId, this.m_CoreContext).ToListAndDispose());

            this.RunConvertTasks(taskEngine, convertTaskFactory, this.m_UpgradeVersionResolver.ResolveUpgradeVersion(convertInfo), convertInfo, allCpus);

            // Default upgrader should perform data and model upgrade.
            return true;
        }
        #endregion Protected Methods

        #region Private methods

        /// <summary>
        /// Register the convert state for fconvert blockcleanup.
        /// </summary>
        /// <param name="conversionInfo">Convert information object.</param>
        /// <returns>
        /// Cookie for f-blockcleanup.
        /// </returns>
        private int RegisterFConvertBlockCleanup(IConvertInfo conversionInfo)
        {
            // The returned cookie identifies this state in later SetFinished calls and must be
            // kept until pre-convert.
            return conversionInfo.GetConvertStates().SetAvailable(ConvertStateBlockCleanup);
        }

        #endregion Private methods
    }
}
