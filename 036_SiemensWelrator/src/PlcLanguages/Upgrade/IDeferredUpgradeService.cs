namespace Siemens.Welrator.PlcLanguages.Upgrade
{
	using Siemens.Automation.ObjectFrame;

	/// <summary>
	/// The service (DLC "Siemens.Simatic.Lang.Upgrade.DeferredUpgradeService") that upgrades a persisted element
	/// of the PLC languages from the version it was stored with to the current one.
	/// </summary>
	public interface IDeferredUpgradeService
	{
		/// <summary>
		/// Upgrades <paramref name="objectToUpgrade"/> as <paramref name="upgradeInfo"/> says (scenario, old and new version).
		/// </summary>
		void Upgrade(ICoreObject objectToUpgrade, DeferredUpgradeInfo upgradeInfo);
	}
}
