/*
 * Runs the main convert for CPUs that are not failsafe CPUs, using the OtherCpu task factory; the
 * registration, pre and post phases keep the base defaults. It takes part only when a known
 * upgrade version is resolved and at least one CPU in the context is created as IUnspecificCpu.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Safety.Convert.ConvertTasks;
using Siemens.Welrator.Safety.Convert.ConvertTasks.Factory;
using Siemens.Welrator.Safety.Convert.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Convert.UpgradeController
{
	/// <summary>
	/// This upgrade controller is responsible for all unspecific cpu related convert actions.
	/// </summary>
	internal class UnspecificCpuUpgradeController : UpgradeControllerBase
	{
		private readonly IEnumerable<IUnspecificCpu> m_UnspecificCpus;

		public UnspecificCpuUpgradeController(IConvertFactory convertFactory,
			ICoreContext coreContext,
			IFailsafeObjectFactory failsafeObjectFactory,
			IEnumerable<IUpdateActionHook> updateActionHooks,
			IUpgradeVersionResolver upgradeVersionResolver)
			: base(convertFactory, coreContext, failsafeObjectFactory, updateActionHooks, upgradeVersionResolver)
		{
			// This list is used only for the CanHandle check; the CPUs that are actually converted
			// are read again in OnMainConvert.
			m_UnspecificCpus = failsafeObjectFactory.TryCreateList<IUnspecificCpu>(CommonUtilities.GetAllCoreObjectsOfType(S7ControllerTargetData.TypeId, m_CoreContext, false, default(CollectionFlag)).ToListAndDispose());
		}

		public override bool CanHandle(IConvertInfo convertInfo) => m_UpgradeVersionResolver.ResolveUpgradeVersion(convertInfo) != ConvertFromVersion.Undefined && m_UnspecificCpus.Any();

		protected override bool OnMainConvert(UpgradePhase phase, IConvertInfo convertInfo)
		{
			var mainConvertTaskFactory = m_ConvertFactory.GetMainConvertTaskFactory(ConvertScope.OtherCpu);
			ITaskEngine taskEngine = m_ConvertFactory.GetTaskEngine(mainConvertTaskFactory);
			// Failsafe cpus are handled by their own controller.
			var unspecificCpusWithoutFCpu = m_FailsafeObjectFactory.TryCreateList<IUnspecificCpu>(CommonUtilities.GetAllCoreObjectsOfType(S7ControllerTargetData.TypeId, m_CoreContext, false, default(CollectionFlag)).ToListAndDispose())
				.Where(cpu => !(cpu is IFCpu)).ToList();

			// The CPU list is queried fresh rather than reusing m_UnspecificCpus, and every IFCpu
			// is dropped; if only failsafe CPUs exist, CanHandle is still true but no tasks run.
			RunConvertTasks(taskEngine,
				mainConvertTaskFactory,
				m_UpgradeVersionResolver.ResolveUpgradeVersion(convertInfo),
				convertInfo,
				unspecificCpusWithoutFCpu);

			// Returning false makes the combined result of the main phase false in
			// UpgradeFactory.DoUpgrade.
			return false;
		}
	}
}
