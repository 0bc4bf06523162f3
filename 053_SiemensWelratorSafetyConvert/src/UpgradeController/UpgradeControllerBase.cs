/*
 * Shared driver for the upgrade controllers: DoUpgradeAction maps an upgrade phase to one of the
 * overridable phase handlers and runs it. It then notifies every update action hook with the
 * phase, whether it was the finishing step, and the stored relations. Derived classes decide with
 * CanHandle whether they take part and use RunConvertTasks to execute the convert tasks per CPU.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Convert.ConvertTasks.Factory;
using Siemens.Welrator.Safety.Convert.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Convert.ConvertTasks;

namespace Siemens.Welrator.Safety.Convert.UpgradeController
{
	/// <summary>
	/// This is the base class of all failsafe upgrade controllers.
	/// </summary>
	internal abstract class UpgradeControllerBase
	{
		private readonly IEnumerable<IUpdateActionHook> m_UpdateActionHooks;

		/// <summary>
		/// Name of the convert state that must be finished before any phase after the main convert
		/// is processed.
		/// </summary>
		private const string SplConvert = "Siemens.Welrator.Lang.SPLConvert";

		protected readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
		protected readonly ICoreContext m_CoreContext;
		protected readonly IConvertFactory m_ConvertFactory;
		protected readonly IUpgradeVersionResolver m_UpgradeVersionResolver;
		public abstract bool CanHandle(IConvertInfo convertInfo);
		/// <summary>
		/// Empty unless a derived class overrides it; the value is passed to every hook after each
		/// phase action.
		/// </summary>
		protected virtual IEnumerable<LibBlockGctxRelation> StoredGctxRelations => Enumerable.Empty<LibBlockGctxRelation>();

		protected UpgradeControllerBase(
			IConvertFactory convertFactory,
			ICoreContext coreContext,
			IFailsafeObjectFactory failsafeObjectFactory,
			IEnumerable<IUpdateActionHook> updateActionHooks,
			IUpgradeVersionResolver upgradeVersionResolver)
		{
			m_ConvertFactory = convertFactory ?? throw new ArgumentNullException(nameof(convertFactory));
			m_CoreContext = coreContext ?? throw new ArgumentNullException(nameof(coreContext)); ;
			m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory)); ;
			m_UpdateActionHooks = updateActionHooks ?? throw new ArgumentNullException(nameof(updateActionHooks));
			m_UpgradeVersionResolver = upgradeVersionResolver ?? throw new ArgumentNullException(nameof(upgradeVersionResolver)); ;
		}

		public bool DoUpgradeAction(UpgradePhase phase, IConvertInfo convertInfo)
		{
			// Callers must check CanHandle first; a call for a convert the controller cannot
			// handle throws instead of returning false.
			if (CanHandle(convertInfo))
			{
				switch (phase)
				{
					case UpgradePhase.Registration:
						return CallUpgradeAction(phase, false, () => OnRegistration(phase, convertInfo));
					case UpgradePhase.PreConvert:
						return CallUpgradeAction(phase, false, () => OnPreConvert(phase, convertInfo));
					case UpgradePhase.MainConvert:
						return CallUpgradeAction(phase, false, () => OnMainConvert(phase, convertInfo));
					default:
						// Phases not matched above run the post convert only if they come after
						// MainConvert and the SPL convert is finished, and only then with
						// isFinished set. Otherwise nothing runs, no hook is called and the result
						// is false.
						if (phase > UpgradePhase.MainConvert && convertInfo.GetConvertStates().IsFinished(SplConvert))
						{
							return CallUpgradeAction(phase, true, () => OnPostConvert(phase, convertInfo));
						}
						break;
				}
			}
			else
			{
				throw new InvalidOperationException($"Controller {GetType().Name} is not able to handle the convert. Call {nameof(CanHandle)}({nameof(IConvertInfo)} {nameof(convertInfo)}) before.");
			}

			return false;
		}

		protected virtual bool OnRegistration(UpgradePhase phase, IConvertInfo convertInfo) => false;
		protected virtual bool OnPreConvert(UpgradePhase phase, IConvertInfo convertInfo) => false;
		protected virtual bool OnMainConvert(UpgradePhase phase, IConvertInfo convertInfo) => false;
		/// <summary>
		/// The post convert defaults to true, the other phases to false.
		/// </summary>
		protected virtual bool OnPostConvert(UpgradePhase phase, IConvertInfo convertInfo) => true;

		protected void RunConvertTasks(ITaskEngine taskEngine,
			IConvertTaskFactory taskFactory,
			ConvertFromVersion convertFromVersion,
			IConvertInfo convertInfo,
			IEnumerable<IUnspecificCpu> unspecificCpus)
		{
			// Each CPU gets a new context from the factory; an empty CPU sequence runs no tasks.
			foreach (IUnspecificCpu cpu in unspecificCpus)
			{
				IConvertContext context = taskFactory.GetConvertContext(cpu, convertInfo);
				taskEngine.ExecuteTasks(context, ConvertPhase.ModelUpgrade, convertFromVersion);
			}
		}

		private bool CallUpgradeAction(UpgradePhase phase, bool isFinished, Func<bool> upgradeAction)
		{
			bool result = upgradeAction();

			// Hooks are notified after the action returns, in list order; if the action throws, no
			// hook is called.
			m_UpdateActionHooks.ForEach(t => t.UpgradeActionDone(phase, isFinished, StoredGctxRelations));

			return result;
		}
	}
}
