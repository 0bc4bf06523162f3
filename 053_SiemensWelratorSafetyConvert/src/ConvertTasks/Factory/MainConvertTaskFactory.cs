namespace Siemens.Welrator.Safety.Convert.ConvertTasks.Factory
{
    using System;
    using System.Collections.Generic;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Conversion;
    using Interface.FOM;
    using MainConvert;
    using ModelConvert.Interfaces;
    using Siemens.Welrator.Safety.Convert.Interfaces;

    /// <summary>
    /// Main convert task factory for CPU safety objects.
    /// </summary>
    internal class MainConvertTaskFactory : BaseConvertTaskFactory
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        private readonly IObjectCollector m_ObjectCollector;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainConvertTaskFactory" /> class.
        /// </summary>
        /// <param name="failsafeObjectFactory">The failsafe object factory.</param>
        /// <param name="coreContext">The ICoreContext.</param>
        /// <param name="objectCollector">Object collector</param>
        public MainConvertTaskFactory(IFailsafeObjectFactory failsafeObjectFactory, ICoreContext coreContext, IObjectCollector objectCollector)
            : base(coreContext)
        {
            // Both dependencies are checked here because the task iterators below use them lazily;
            // a null would otherwise only show up once a task list is enumerated.
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            if (objectCollector == null)
            {
                throw new ArgumentNullException("objectCollector");
            }

            this.m_FailsafeObjectFactory = failsafeObjectFactory;
            this.m_ObjectCollector = objectCollector;
        }

        /// <summary>
        /// Initializes the task creators.
        /// </summary>
        protected override void InitTaskCreators()
        {
            // Only the ModelUpgrade phase gets task creators; V14SPx and V15 share one list.
            // Versions with no creator here, such as anything between V16 and V18Spx, get no main
            // tasks from this factory.
            this.AddTaskCreator(ConvertPhase.ModelUpgrade, ConvertFromVersion.V14SPx, this.GetMainTasksV14AndV15);
            this.AddTaskCreator(ConvertPhase.ModelUpgrade, ConvertFromVersion.V15, this.GetMainTasksV14AndV15);
            this.AddTaskCreator(ConvertPhase.ModelUpgrade, ConvertFromVersion.V15_1, this.GetMainTasksV15_1);
            this.AddTaskCreator(ConvertPhase.ModelUpgrade, ConvertFromVersion.V16, this.GetMainTasksV16);
            this.AddTaskCreator(ConvertPhase.ModelUpgrade, ConvertFromVersion.V18Spx, this.GetMainTasksV18);
        }
        /// <summary>
        /// Gets the convert context.
        /// </summary>
        /// <param name="cpu">The CPU that conversion belongs to.</param>
        /// <param name="convertInfo">object containing migration information</param>
        /// <returns>
        /// A <see cref="IConvertContext"/>.
        /// </returns>
        public override IConvertContext GetConvertContext(IUnspecificCpu cpu,
          IConvertInfo convertInfo)
        {
            return new MainConvertContext(cpu, convertInfo);
        }

        /// <summary>
        /// Gets the main tasks for FCPU convert.
        /// </summary>
        private IEnumerable<IConvertTask> GetMainTasksV14AndV15()
        {
            // The null argument is passed on as it stands to the task constructor.
            yield return new BlockExpandoStringToCoreXmlBlobTask(null);
            yield return new DataConvert.MasterCopySafetySubtypeConvertTask(m_ObjectCollector, m_FailsafeObjectFactory);
            yield return new RemoveIncompleteBlockInterfacesTask(this.m_ObjectCollector);
            yield return new UpdatePlainToCodedRelationsTask();
            yield return new BlockExpandoDataCopyToBlockDataTask(null);
            yield return new FailsafeCompilationInfoExpandoToFailsafeCompilationInfoTask();
        }

        /// <summary>
        /// Gets the main tasks for CPU convert For V15.1.
        /// </summary>
        private IEnumerable<IConvertTask> GetMainTasksV15_1()
        {
            yield return new UpdateFlexibleFlinkCodeGenerationFingerprints();
            yield return new UpdateFlexibleFLinkUdtLinks(m_FailsafeObjectFactory);
            yield return new UpdateFlexibleFLinkDirection();
            yield return new DataConvert.MasterCopySafetySubtypeConvertTask(m_ObjectCollector, m_FailsafeObjectFactory);
            yield return new UpdatePlainToCodedRelationsTask();
            yield return new BlockExpandoDataCopyToBlockDataTask(null);
            yield return new FailsafeCompilationInfoExpandoToFailsafeCompilationInfoTask();
        }

        /// <summary>
        /// Gets the main tasks for CPU convert For V16.
        /// </summary>
        private IEnumerable<IConvertTask> GetMainTasksV16()
        {
            yield return new UpdatePlainToCodedRelationsTask();
            yield return new BlockExpandoDataCopyToBlockDataTask(null);
            yield return new FailsafeCompilationInfoExpandoToFailsafeCompilationInfoTask();
        }

        /// <summary>
        /// Get the main tasks for CPU convert For V18Spx
        /// </summary>
        private IEnumerable<IConvertTask> GetMainTasksV18()
        {
            yield return new FailsafeCompilationInfoExpandoToFailsafeCompilationInfoTask();
        }
    }
}
