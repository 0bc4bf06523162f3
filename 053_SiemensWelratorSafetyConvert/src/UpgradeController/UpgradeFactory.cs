/*
 * Owns the two upgrade controllers, one for failsafe CPUs and one for other CPUs, built once with
 * the same hooks and version resolver. DoUpgrade reads how many hook cycles the root object has
 * already passed and maps that count to an upgrade phase. It then runs that phase on each
 * controller that can handle the convert and combines their results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Safety.Convert.ConvertTasks.Factory;
using Siemens.Welrator.Safety.Convert.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Convert.UpgradeController
{
	/// <summary>
	/// This class manages the upgrade "controllers" (<see cref="UpgradeControllerBase"/>) for each safety related type.
	/// The method <see cref="DoUpgrade"/> triggers all running upgrade tasks.
	/// </summary>
	internal class UpgradeFactory : AbstractFactory, IUpgradeFactory
	{
		private IList<UpgradeControllerBase> m_UpgradeControllers;

		private ICoreContext CoreContext => RootObject.Context;
		private IFailsafeObjectFactory FailsafeObjectFactory => Resolve<IFailsafeObjectFactory>();

		/// <summary>
		/// Prefers the "Project" root object and falls back to "Library"; it is looked up again on
		/// every access.
		/// </summary>
		private ICoreObject RootObject
		{
			get
			{
				ICoreObject coreObject = Resolve<ICorePersistence>().RootObjects.GetObject("Project", false);
				if (coreObject is null)
				{
					coreObject = Resolve<ICorePersistence>().RootObjects.GetObject("Library", false);
				}
				return coreObject;
			}
		}

		public UpgradeFactory(IServiceContainer serviceContainer) : base(serviceContainer)
		{
			var storage = ((IDlc)Resolve<ICoreContext>()).WorkingContext.DlcManager;
			// The update action hooks are loaded from the DLC manager by filtering on the full
			// name of the IUpdateActionHook interface.
			var libs = storage.Load(new DlcLoadFilter { InterfaceIds = new[] { typeof(IUpdateActionHook).FullName } }).Cast<IUpdateActionHook>().ToList();
			var upgradeVersionResolver = new V14AndAboveVersionResolver(Resolve<ICorePersistence>());

			m_UpgradeControllers = new List<UpgradeControllerBase>
			{
				new FCpuUpgradeController(Resolve<IConvertFactory>(), CoreContext, FailsafeObjectFactory, libs, upgradeVersionResolver),
				new UnspecificCpuUpgradeController(Resolve<IConvertFactory>(), CoreContext, FailsafeObjectFactory, libs, upgradeVersionResolver)
			};
		}

		public bool DoUpgrade(IConvertInfo convertInfo)
		{
			int currentPhase = convertInfo.GetAlreadyPassedHookCycle(RootObject);

			// Using & instead of && makes every controller run even after one returns false. The
			// result is true only if all return true, and true when no controller can handle the
			// convert. For example, in MainConvert FCpuUpgradeController returns false, so
			// DoUpgrade returns false.
			return m_UpgradeControllers.Where(upgradeController => upgradeController.CanHandle(convertInfo))
				.Aggregate(true, (current, upgradeController) => upgradeController.DoUpgradeAction(GetConvertPhase(currentPhase), convertInfo) & current);
		}

		private UpgradePhase GetConvertPhase(int phase)
		{
			// Cycle counts 1, 2 and 3 map to Registration, PreConvert and MainConvert, any count
			// of 4 or more to PostConvert, and 0 or below to None.
			if (phase >= 4)
			{
				return UpgradePhase.PostConvert;
			}
			switch (phase)
			{
				case 1:
					return UpgradePhase.Registration;
				case 2:
					return UpgradePhase.PreConvert;
				case 3:
					return UpgradePhase.MainConvert;
				default:
					return UpgradePhase.None;
			}
		}

		protected override void RegisterServices()
		{
			Register<ICorePersistence>(Dlcs.CorePersistence);
			Register<IConvertFactory, ConvertFactory>();
			Register<ICoreContext>(Dlcs.CoreContext);
		}
	}
}
