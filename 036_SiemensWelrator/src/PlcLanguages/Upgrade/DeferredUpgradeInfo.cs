namespace Siemens.Welrator.PlcLanguages.Upgrade
{
	using System;
	using System.Diagnostics;

	/// <summary>
	/// Value type for the scheduling of a deferred upgrade.
	/// </summary>
	[DebuggerDisplay("{Scenario}: {OldVersion} -> {NewVersion}")]
	public struct DeferredUpgradeInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeferredUpgradeInfo"/> struct.
		/// </summary>
		/// <param name="scenario">The scenario under which the upgrade shall be initially run.</param>
		/// <param name="oldVersion">The version of the persisted element to be upgraded.</param>
		/// <param name="newVersion">The version to upgrade the persisted element to.</param>
		public DeferredUpgradeInfo(DeferredUpgradeScenario scenario, Version oldVersion, Version newVersion)
			: this()
		{
			// Both versions are validated before any field is set, so a failed construction
			// assigns nothing. No ordering between oldVersion and newVersion is checked.
			if (oldVersion == null)
			{
				throw new ArgumentNullException("oldVersion");
			}

			if (newVersion == null)
			{
				throw new ArgumentNullException("newVersion");
			}

			this.Scenario = scenario;
			this.OldVersion = oldVersion;
			this.NewVersion = newVersion;
		}

		/// <summary>
		/// Gets the scenario under which the upgrade shall be initially run.
		/// </summary>
		public DeferredUpgradeScenario Scenario { get; private set; }

		/// <summary>
		/// Gets the version of the persisted element to be upgraded.
		/// </summary>
		public Version OldVersion { get; private set; }

		/// <summary>
		/// Gets the version to upgrade the persisted element to.
		/// </summary>
		public Version NewVersion { get; private set; }
	}
}
