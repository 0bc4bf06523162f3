namespace Siemens.Welrator.Safety.Convert.SPLUpgradeIntegration
{
    using System; 
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Convert.ConvertTasks;
    using Siemens.Welrator.Safety.Convert.ConvertTasks.Factory;
    using Siemens.Welrator.Safety.Convert.Interfaces;
    using Siemens.Welrator.Safety.Convert.Utilities;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Lang.Upgrade.DOL;
    using Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade;
    using Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade;
    using Siemens.Automation.Basics.Extensions;

    /// <summary>
    /// Instances of this class convert the safety program from S7 1500 V13 to V14.
    /// </summary>
    /// <remarks>
    /// This class is registered at the <see cref="ISplClientUpgradePluginFactory"/> and
    /// allows the spl upgrade service to perform the necessary conversion actions.
    /// <para>
    /// The V13 program will be rebuild and executed in modelupgrade phase.
    /// In this phase all model dependent conversion will be executed, e.g. drv conversion.
    /// </para>
    /// </remarks>
    internal class Convert13To14 : AbstractDlc, ISplClientUpgradePlugin
    {
        #region Constant and static fields

        /// <summary>
        /// The plugin id of the <see cref="Convert13To14"/> plugin.
        /// </summary>
        public const string DlcId = "Siemens.Welrator.Safety.Convert.SPLUpgradeIntegration.Convert13To14";

        #endregion Constant and static fields

        #region Member fields

        /// <summary>
        /// Flag if nullconvert done.
        /// </summary>
        private bool m_NullConvertDone;

        /// <summary>
        /// Factory to create convert tasks.
        /// </summary>
        private IConvertTaskFactory m_DataConvertTaskFactory;

        #endregion Member fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Convert13To14" /> class.
        /// </summary>
        /// <remarks>
        /// The constructor is private because we generally should not create
        /// additional instances of this class. Hence we disallow it, so that we can be sure
        /// that only the <see cref="ISplClientUpgradePluginFactory"/> will create instances.
        /// </remarks>
        private Convert13To14()
        {
        }

        #endregion Constructor

        #region AbstractDlc members

        /// <inheritdoc cref="AbstractDlc.OnPostAttach"/>
        protected override void OnPostAttach()
        {
            // The convert factory is registered on attach, so every later Resolve<IConvertFactory>
            // call depends on this having run first.
            this.Register<IConvertFactory, ConvertFactory>();
        }
        #endregion

        public void UpgradeGlobalDataOfSplClient(ICoreObject target, ISplClientGlobalDataUpgrade splClientGlobalDataUpgrade)
        {
            // Only the upgrade argument is checked; target is passed on unchecked and a
            // non-fail-safe target is silently skipped further down.
            if (splClientGlobalDataUpgrade == null)
            {
                throw new ArgumentNullException("splClientGlobalDataUpgrade");
            }

            // The own conversion runs before the verification clients, so they see
            // already-upgraded global data.
            this.DoGlobalDataUpgrade(target, splClientGlobalDataUpgrade.UpgradeLog);

            // The clients list is empty unless the target is a fail-safe CPU with compilation
            // info.
            this.GetConvertVerifyClients(target).ForEach(t => 
                {
                    t.UpgradeGlobalDataOfSplClient(target, splClientGlobalDataUpgrade);
                }); 
        }

        public void UpgradeLocalDataOfSplClient(ICoreObject target, ISplClientLocalDataUpgrade splClientLocalDataUpgrade)
        {
            if (splClientLocalDataUpgrade == null)
            {
                throw new ArgumentNullException("splClientLocalDataUpgrade");
            }

            // Local data upgrade reuses one cached data task factory, while global data upgrade
            // builds a new one on each call.
            this.DoLocalDataUpgrade(target, splClientLocalDataUpgrade.UpgradeLog);

            this.GetConvertVerifyClients(target).ForEach(t =>
            {
                t.UpgradeLocalDataOfSplClient(target, splClientLocalDataUpgrade);
            });
        }

        public void UpgradeModelOfSplClient(ICoreObject target, ISplClientModelUpgrade splClientModelUpgrade)
        {
            if (splClientModelUpgrade == null)
            {
                throw new ArgumentNullException("splClientModelUpgrade");
            }

            // The null convert inside runs once per plugin instance, before the first model
            // upgrade of any target.
            this.DoModelUpgrade(target, splClientModelUpgrade);

            this.GetConvertVerifyClients(target).ForEach(t =>
            {
                t.UpgradeModelOfSplClient(target, splClientModelUpgrade);
            });
        }

        /// <summary>
        /// Gets the data convert task factory.
        /// </summary>
        /// <param name="upgradeLog">Upgrade log.</param>
        /// <returns>Data convert task factory.</returns>
        private IConvertTaskFactory GetDataConvertTaskFactory(IUpgradeLog upgradeLog)
        {
            // The factory is created on first use with that call's log and cached; later calls get
            // the same factory even when they pass a different log.
            return this.m_DataConvertTaskFactory ?? (this.m_DataConvertTaskFactory = this.Resolve<IConvertFactory>().GetDataConvertTaskFactory(upgradeLog));
        }

        /// <summary>
        /// Gets the convert verify clients.
        /// </summary>
        /// <param name="target">Target object.</param>
        /// <returns>ConvertVerifyClients.</returns>
        private IEnumerable<ISafetyConvertTestVerification> GetConvertVerifyClients(ICoreObject target)
        {
            IFCpu target0;
            // Verification clients are loaded only for fail-safe CPUs whose program has
            // compilation info; all other targets get an empty sequence.
            if (this.FailsafeObjectFactory.TryCreate(target, out target0))
            {
                if (target0.FailsafeProgram.HasCompilationInfo)
                {
                    var dlcManager = this.WorkingContext.DlcManager;
                    var loadFilter = new DlcLoadFilter();
                    loadFilter.InterfaceIds = new[] { typeof(ISafetyConvertTestVerification).FullName };
                    // The load filter selects plugins by the full interface name, and every loaded
                    // plugin is cast, so a match that does not implement the interface throws
                    // during enumeration.
                    return dlcManager.Load(loadFilter).Cast<ISafetyConvertTestVerification>();
                }
            }

            return Enumerable.Empty<ISafetyConvertTestVerification>();
        }

        /// <summary>
        /// Does the local data upgrade.
        /// </summary>
        /// <param name="target">Target object.</param>
        /// <param name="upgradeLog">Upgrade log.</param>
        private void DoLocalDataUpgrade(ICoreObject target, IUpgradeLog upgradeLog)
        {
            IFCpu targetFCpu;
            if (this.FailsafeObjectFactory.TryCreate(target, out targetFCpu))
            {
                var fConvert = this.Resolve<IConvertFactory>();
                var convertTaskFactory = this.GetDataConvertTaskFactory(upgradeLog);
                var taskEngine = fConvert.GetTaskEngine(convertTaskFactory);
                var convertContext = convertTaskFactory.GetConvertContext(targetFCpu, upgradeLog);
                taskEngine.ExecuteTasks(convertContext, ConvertPhase.LocalDataUpgrade, ConvertFromVersion.V13SPx);
            }
        }

        /// <summary>
        /// Does the global data upgrade.
        /// </summary>
        /// <param name="target">Target object.</param>
        /// <param name="upgradeLog">Upgrade log.</param>
        private void DoGlobalDataUpgrade(ICoreObject target, IUpgradeLog upgradeLog)
        {
            IFCpu targetFCpu;
            if (this.FailsafeObjectFactory.TryCreate(target, out targetFCpu))
            {
                var fConvert = this.Resolve<IConvertFactory>();
                var convertTaskFactory = fConvert.GetDataConvertTaskFactory(upgradeLog);
                var taskEngine = fConvert.GetTaskEngine(convertTaskFactory);
                var convertContext = convertTaskFactory.GetConvertContext(targetFCpu, upgradeLog);
                taskEngine.ExecuteTasks(convertContext, ConvertPhase.GlobalDataUpgrade, ConvertFromVersion.V13SPx);
            }
        }

        /// <summary>
        /// Does the model upgrade.
        /// </summary>
        /// <param name="target">Target object.</param>
        /// <param name="splClientModelUpgrade">Spl client model upgrade.</param>
        private void DoModelUpgrade(ICoreObject target, ISplClientModelUpgrade splClientModelUpgrade)
        {
            this.DoNullConvert(splClientModelUpgrade);

            IUnspecificCpu targetFCpu;
            // Model upgrade accepts any IUnspecificCpu, a wider target set than the IFCpu required
            // by the data phases.
            if (this.FailsafeObjectFactory.TryCreate(target, out targetFCpu))
            {
                var fConvert = this.Resolve<IConvertFactory>();
                var convertTaskFactory = fConvert.GetModelConvertTaskFactory(splClientModelUpgrade);
                var taskEngine = fConvert.GetTaskEngine(convertTaskFactory);
                var convertContext = convertTaskFactory.GetConvertContext(targetFCpu, splClientModelUpgrade.UpgradeLog);
                taskEngine.ExecuteTasks(convertContext, ConvertPhase.ModelUpgrade, ConvertFromVersion.V13SPx);
            }
        }

        /// <summary>
        /// Does the null convert.
        /// </summary>
        /// <param name="splClientModelUpgrade">Spl client model upgrade.</param>
        private void DoNullConvert(ISplClientModelUpgrade splClientModelUpgrade)
        {
            // The flag is set only after ExecuteTasks returns, so if the tasks throw, the next
            // model upgrade call runs the null convert again.
            if (!this.m_NullConvertDone)
            {
                IConvertFactory convertFactory = this.Resolve<IConvertFactory>();
                IConvertTaskFactory convertTaskFactory = convertFactory.GetNullConvertTaskFactory(splClientModelUpgrade);
                ITaskEngine taskEngine = convertFactory.GetTaskEngine(convertTaskFactory);
                // A null CPU gives a context that is not bound to any target.
                IConvertContext convertContext = convertTaskFactory.GetConvertContext(null, splClientModelUpgrade.UpgradeLog);
                taskEngine.ExecuteTasks(convertContext, ConvertPhase.ModelUpgrade, ConvertFromVersion.V13SPx);
                this.m_NullConvertDone = true;
            }
        }
    }
}
