/*
 * Entry service for the safety convert: after attaching, it registers the persistence and upgrade
 * factory services. On Convert it hands the convert info to the upgrade factory only when the
 * persistence holds a "Project" or "Library" root object.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Safety.Convert.UpgradeController;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FConvert;

namespace Siemens.Welrator.Safety.Convert.FConvert
{
	/// <summary>
	/// Hint: DLC name is still "FConvert" for backward compatibility (bat file starts this dlc).
	/// </summary>
	internal class FConvertService : AbstractDlc, IFConvertService
	{
		private FConvertService()
		{
		}

		protected override void OnPostAttach()
		{
			Register<ICorePersistence>(Dlcs.CorePersistence);
			Register<IUpgradeFactory, UpgradeFactory>();
		}

		public bool Convert(IConvertInfo convertInfo)
		{
			// Without either root object there is nothing to upgrade, so the convert counts as
			// successful; a null convertInfo is only rejected after this point.
			if (!IsUpgradeNeeded())
			{
				return true;
			}
			IUpgradeFactory upgradeController = Resolve<IUpgradeFactory>();
			return upgradeController.DoUpgrade(convertInfo ?? throw new ArgumentNullException(nameof(convertInfo)));
		}

		private bool IsUpgradeNeeded()
		{
			var corePersistence = Resolve<ICorePersistence>();
			var programObject = corePersistence.RootObjects.GetObject("Project", false);
			if (programObject != null)
			{
				return true;
			}
			var libraryObject = corePersistence.RootObjects.GetObject("Library", false);
			if (libraryObject != null)
			{
				return true;
			}

			return false;
		}
	}
}
