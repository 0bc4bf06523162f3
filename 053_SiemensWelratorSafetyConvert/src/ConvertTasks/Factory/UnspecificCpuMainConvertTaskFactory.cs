/*
 * Builds the conversion tasks for an unspecific CPU during the model-upgrade phase.
 * InitTaskCreators maps each listed source version to the same GetMainTasks generator.
 * GetConvertContext wraps the CPU and convert info in a MainConvertContext. The object factory and
 * collector given to the constructor are handed on to the tasks that need them.
 */
using System.Collections.Generic;


namespace Siemens.Welrator.Safety.Convert.ConvertTasks.Factory
{
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Conversion;
    using ConvertTasks.DataConvert;
    using ConvertTasks.MainConvert;
    using ConvertTasks.ModelConvert.Interfaces;
    using Interface.FOM;
    using Interfaces;

    internal class UnspecificCpuMainConvertTaskFactory : BaseConvertTaskFactory
    {
        private readonly IFailsafeObjectFactory m_ObjectFactory;
        private readonly IObjectCollector m_ObjectCollector;

        public UnspecificCpuMainConvertTaskFactory(IFailsafeObjectFactory objectFactory, ICoreContext coreContext, IObjectCollector objectCollector) : base(coreContext)
        {
            m_ObjectFactory = objectFactory;
            m_ObjectCollector = objectCollector;
        }

        public override IConvertContext GetConvertContext(IUnspecificCpu cpu, IConvertInfo convertInfo)
        {
            return new MainConvertContext(cpu, convertInfo);
        }

        /// <summary>
        /// Every version from V14SPx through V20 gets the identical task list, so adding a new
        /// source version means adding another line here.
        /// </summary>
        protected override void InitTaskCreators()
        {
            AddTaskCreator(ConvertPhase.ModelUpgrade, ConvertFromVersion.V14SPx, GetMainTasks);
            AddTaskCreator(ConvertPhase.ModelUpgrade, ConvertFromVersion.V15, GetMainTasks);
            AddTaskCreator(ConvertPhase.ModelUpgrade, ConvertFromVersion.V15_1, GetMainTasks);
            AddTaskCreator(ConvertPhase.ModelUpgrade, ConvertFromVersion.V16, GetMainTasks);
            AddTaskCreator(ConvertPhase.ModelUpgrade, ConvertFromVersion.V17, GetMainTasks);
            AddTaskCreator(ConvertPhase.ModelUpgrade, ConvertFromVersion.V18Spx, GetMainTasks);
            AddTaskCreator(ConvertPhase.ModelUpgrade, ConvertFromVersion.V19, GetMainTasks);
            AddTaskCreator(ConvertPhase.ModelUpgrade, ConvertFromVersion.V20, GetMainTasks);
        }

        /// <summary>
        /// Yields the tasks lazily in a fixed sequence, creating fresh task instances each time the
        /// result is enumerated, so enumerating twice builds two independent sets.
        /// </summary>
        private IEnumerable<IConvertTask> GetMainTasks()
        {
            yield return new BlockExpandoStringToCoreXmlBlobTask(null);
            yield return new MasterCopySafetySubtypeConvertTask(m_ObjectCollector, m_ObjectFactory);
            yield return new RemoveIncompleteBlockInterfacesTask(m_ObjectCollector);
            yield return new UpdatePlainToCodedRelationsTask();
            yield return new BlockExpandoDataCopyToBlockDataTask(null);
        }
    }
}
