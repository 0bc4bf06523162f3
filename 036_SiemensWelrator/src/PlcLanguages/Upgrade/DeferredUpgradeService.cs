namespace Siemens.Welrator.PlcLanguages.Upgrade
{
	using System;
	using Siemens.Automation.Basics;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

	/// <summary>
	/// The deferred upgrade of a persisted element of the PLC languages, under the id its callers load it by (035's
	/// StringDefs.DlcServiceId.DeferredUpgradeService): an element stored with the version it is to be upgraded to needs
	/// no step; the steps from an older version are not in the tree.
	/// </summary>
	[DlcServiceId("Siemens.Simatic.Lang.Upgrade.DeferredUpgradeService")]
	internal sealed class DeferredUpgradeService : DlcBase, IDeferredUpgradeService
	{
		public void Upgrade(ICoreObject objectToUpgrade, DeferredUpgradeInfo upgradeInfo)
		{
			if (objectToUpgrade == null)
			{
				throw new ArgumentNullException(nameof(objectToUpgrade));
			}

			if (upgradeInfo.OldVersion != upgradeInfo.NewVersion)
			{
				throw new NotSupportedException($"No upgrade steps from version {upgradeInfo.OldVersion} to {upgradeInfo.NewVersion} are in the tree.");
			}
		}
	}
}
