/*
 * Builds the pieces of a fast commissioning check run: a fixed list of check tasks created once
 * per factory, a runner, and a context whose kind depends on the check location. The service asks
 * this factory for a context, a runner and the tasks for one location, then hands the tasks and
 * context to the runner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Telemetry;
using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;


namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Factory
{
    internal class FastCommissioningCheckFactory : AbstractFactory, IFastCommissioningCheckFactory
    {
        /// <summary>
        /// Filled once in the constructor, and every GetCheckTasks call filters this same list, so
        /// task instances are shared across runs.
        /// </summary>
        private IList<IFastCommissioningCheckTask> m_Tasks;
        
        private void InitializeTasks()
        {
            // List order is run order, because GetCheckTasks keeps it when filtering and the
            // runner executes the tasks in that order.
            m_Tasks = new List<IFastCommissioningCheckTask>
            {
                new AddedTimerBlocksCheckTask(new LibBlockReferenceUsageDetector()),
                new AddedSendRcvDpBlocksCheckTask(new SendRcvDpUsageDetector()),
                new ChangedIoModulesCheckTask(new IoBlockReferenceUsageDetector(), Resolve<ICompileTelemetry>(), Resolve<IFailsafeSignatureService>(), Resolve<IFCpuSigning>()),
                new RemovedSendRcvDpBlocksCheckTask(new LibBlockReferenceUsageDetector()),
                new ChangedDisplayVersionCheckTask(Resolve<ILibraryDisplayVersionSerivce>()),
                new WrongSsvCheckTask(),
                new FCommunicationUdtCheckTask(), 
                new FCommunicationNewAccessCheckTask(new FCommunicationBlockReferenceUsageDetector()),
                new FioChangedAccessCheckTask(new IoBlockReferenceUsageDetector(), Resolve<ICompileTelemetry>())
            };
        }

        /// <summary>
        /// Picks the context type per location: PreCompile drops the tree enumeration, while
        /// MainCompile wraps it so its tasks can read the source tree.
        /// </summary>
        private readonly IDictionary<FastCommissioningCheckLocation, Func<IFCpu, IFeedbackEntry, ITreeEnumeration, IFastCommissioningCheckContext>> m_ContextCreationMappings = new Dictionary<FastCommissioningCheckLocation, Func<IFCpu, IFeedbackEntry,ITreeEnumeration, IFastCommissioningCheckContext>> 
        {
            {FastCommissioningCheckLocation.PreCompile, (fCpu, feedbackEntry, treeEnumeration) => new FastCommissioningCheckContext(fCpu, feedbackEntry)},
            {FastCommissioningCheckLocation.MainCompile, (fCpu, feedbackEntry, treeEnumeration) => new FastCommissioningCheckContextWithSourceTree(fCpu, feedbackEntry, treeEnumeration)}
        };

        public FastCommissioningCheckFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
            InitializeTasks();
        }

        /// <summary>
        /// Names the implementations that the Resolve calls in InitializeTasks ask for.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IFailsafeSignatureService>(Dlcs.FailsafeSignatureService);
            Register<IFCpuSigning>("Siemens.Simatic.Hwcn.FHwcn.FEngineItf.FCpuInfo");
            Register<ILibraryDisplayVersionSerivce>(Dlcs.LibraryDisplayVersionSerivce);
            Register<ICompileTelemetry>("Siemens.Simatic.Safety.Telemetry.Dlc.SafetyTelemetry");
        }

        public IFastCommissioningCheckRunner GetFastCommissioningCheckRunner()
        {
            // The runner holds no state, so a fresh one per run behaves the same as a shared one.
            return new FastCommissioningCheckRunner();
        }

        public IFastCommissioningCheckContext CreateContext(IFCpu cpu, FastCommissioningCheckLocation checkLocation, IFeedbackEntry feedbackEntryRoot, ITreeEnumeration plainTreeEnumeration)
        {
            // Only PreCompile and MainCompile are mapped; any other location makes the indexer
            // throw KeyNotFoundException.
            return m_ContextCreationMappings[checkLocation](cpu, feedbackEntryRoot, plainTreeEnumeration);
        }

        public IEnumerable<IFastCommissioningCheckTask> GetCheckTasks(FastCommissioningCheckLocation checkLocation)
        {
            // This is a lazy filter that runs when the runner enumerates it. It yields only the
            // tasks whose own CheckLocation matches, in list order.
            return m_Tasks.Where(t => t.CheckLocation == checkLocation);
        }
    }
}
