/*
 * Runs the convert for every failsafe CPU in three steps: pre, main and post convert, each with
 * its own task factory and task engine. The relation list and the library-block map are created
 * fresh in the pre convert and handed to both the pre and post task factories. The relation list
 * is also exposed to the update hooks through StoredGctxRelations, so the pre convert must run on
 * this instance before the post convert, or those fields are still null.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Safety.Convert.Interfaces;
using Siemens.Welrator.Safety.Convert.ConvertTasks.Factory;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Convert.ConvertTasks;

namespace Siemens.Welrator.Safety.Convert.UpgradeController
{
	/// <summary>
	/// This upgrade controller is responsible for all failsafe cpu related convert actions.
	/// </summary>
	internal class FCpuUpgradeController : UpgradeControllerBase
	{
		private readonly IConvertTaskFactory m_MainConvertFactory;
		private readonly IEnumerable<IFCpu> m_FCpus;

		private IList<LibBlockGctxRelation> m_GctxRelationStorage;
		private IDictionary<string, HashSet<string>> m_LibraryBlocksUsedInFProgram;

		protected override IEnumerable<LibBlockGctxRelation> StoredGctxRelations => m_GctxRelationStorage;

		public FCpuUpgradeController(
			IConvertFactory convertFactory,
			ICoreContext coreContext,
			IFailsafeObjectFactory failsafeObjectFactory,
			IEnumerable<IUpdateActionHook> upgradeHooks,
			IUpgradeVersionResolver upgradeVersionResolver)
			: base(convertFactory, coreContext, failsafeObjectFactory, upgradeHooks, upgradeVersionResolver)
		{
			// The main factory is fetched once here, while the pre and post factories are created
			// per call because they need the shared storages.
			m_MainConvertFactory = convertFactory.GetMainConvertTaskFactory(ConvertScope.FCpu);
			// The CPU list is read from the core context once, when the controller is built, and
			// the same list is used in every phase.
			m_FCpus = m_FailsafeObjectFactory.TryCreateList<IFCpu>(CommonUtilities.GetAllCoreObjectsOfType(S7ControllerTargetData.TypeId, m_CoreContext, false, default(CollectionFlag)).ToListAndDispose());
		}

		/// <summary>
		/// Depends only on the resolved version, so it also holds for a project without failsafe
		/// CPUs; the task loop then runs zero times.
		/// </summary>
		public override bool CanHandle(IConvertInfo convertInfo) => m_UpgradeVersionResolver.ResolveUpgradeVersion(convertInfo) != ConvertFromVersion.Undefined;

		protected override bool OnPreConvert(UpgradePhase phase, IConvertInfo convertInfo)
		{
			m_GctxRelationStorage = new List<LibBlockGctxRelation>();
			m_LibraryBlocksUsedInFProgram = new Dictionary<string, HashSet<string>>();
			IConvertTaskFactory preConvertTaskFactory = m_ConvertFactory.GetPreConvertTaskFactory(m_CoreContext, m_GctxRelationStorage, m_LibraryBlocksUsedInFProgram);
			RunConvert(convertInfo, preConvertTaskFactory);
			// Pre and main convert report false and only the post convert reports true; these
			// values feed the combined result in UpgradeFactory.DoUpgrade.
			return false;
		}

		protected override bool OnMainConvert(UpgradePhase phase, IConvertInfo convertInfo)
		{
			RunConvert(convertInfo, m_MainConvertFactory);
			return false;
		}

		protected override bool OnPostConvert(UpgradePhase phase, IConvertInfo convertInfo)
		{
			var postConvertTaskFactory = m_ConvertFactory.GetPostConvertTaskFactory(m_CoreContext, m_GctxRelationStorage, m_LibraryBlocksUsedInFProgram);
			RunConvert(convertInfo, postConvertTaskFactory);
			return true;
		}

		private void RunConvert(IConvertInfo convertInfo, IConvertTaskFactory preConvertTaskFactory)
		{
			ITaskEngine taskEngine = m_ConvertFactory.GetTaskEngine(preConvertTaskFactory);
			RunConvertTasks(taskEngine,
				preConvertTaskFactory,
				m_UpgradeVersionResolver.ResolveUpgradeVersion(convertInfo),
				convertInfo,
				m_FCpus);
		}
	}
}
