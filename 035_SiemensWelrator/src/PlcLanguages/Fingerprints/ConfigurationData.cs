using System;
using System.Diagnostics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
	/// <summary>
	/// Provides configuration information to retrieve fingerprint data
	/// </summary>
	/// <remarks>
	/// <para>
	/// Fingerprint data can retrieved in different 'granularities'; all configuration
	/// values must be handled in a case-insensitive way
	/// </para>
	/// <para>
	/// <list type="bullet">
	/// <item>
	/// <term><see cref="Levels.Root" /></term>
	/// <description>
	///         Designates the available order. It must not be NULL or empty
	///         Examples are:
	///         <c>General</c> | <c>Interface</c> | <c>Code</c> | <c>Comments</c> | <c>VersionControlInterface</c>
	/// </description>
	/// </item>
	/// <item>
	/// <term><see cref="Levels.SubLevel" /></term>
	/// <description>
	/// The second level specifies details of the order the data is calculated (optional)
	/// Examples are:
	/// <c>Code</c> | <c>Interface\SyntethicInterfaceChanges</c> | <c>Comments</c>
	/// </description>
	/// </item>
	/// <item>
	/// <term><see cref="Levels.DetailsLevel" /></term>
	/// <description>
	/// The third level specifies more details of the order the data is calculated (optional)
	/// Examples are:
	/// <c>Comments</c> | <c>Utility</c> | <c>InterfaceArea</c> | <c>Interface\SyntheticInterfaceChanges\Default</c>
	/// </description>
	/// </item>
	/// </list>
	/// </para>
	/// </remarks>
	[PublicUse]
	[DebuggerDisplay("{Levels.Root} | {Levels.SubLevel} | {Levels.DetailsLevel}")]
	public struct ConfigurationData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationData" /> struct.
		/// /// </summary>
		/// <param name="configurationLevels">The fingerprint path.</param>
		/// <param name="configurationRawObject">Raw configuration data. </param>
		/// <remarks>The validity is set to <c>true</c> as default. </remarks>
		/// <exception cref="System.ArgumentException">
		/// Fingerprint path must not be null
		/// </exception>
		public ConfigurationData(ConfigurationLevels configurationLevels, object configurationRawObject)
			: this(configurationLevels, configurationRawObject, configurationValid: true)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationData" /> struct.
		/// /// </summary>
		/// <param name="configurationLevels">The fingerprint path.</param>
		/// <param name="configurationRawObject">Raw configuration data. </param>
		/// <param name="configurationValid">Validity information.</param>
		/// <param name="runDlc">Whether the data is computed anew by the data sources' DLCs.</param>
		/// <exception cref="System.ArgumentException">
		/// Fingerprint path must not be null
		/// </exception>
		public ConfigurationData(ConfigurationLevels configurationLevels, object configurationRawObject, bool configurationValid = true, bool runDlc = false)
		{
			RunDlc = runDlc;
			// Levels is stored without further checks. Its root rule is enforced by the
			// ConfigurationLevels constructor, so default(ConfigurationLevels), whose Root is
			// null, passes through unchanged.
			Levels = configurationLevels;
			// RawObject keeps the reference the caller passed; its type and content are not
			// inspected here.
			RawObject = configurationRawObject;
			// The two-argument constructor passes true, while default(ConfigurationData) has
			// IsValid false, a default Levels and a null RawObject.
			IsValid = configurationValid;
		}

		/// <summary>
		/// Gets the configuration levels.
		/// </summary>
		/// <value>The configuration levels.</value>
		public ConfigurationLevels Levels
		{ get; }

		/// <summary>
		/// Gets the raw configuration data.
		/// </summary>
		/// <value>The configuration raw object.</value>
		public object RawObject
		{ get; }

		/// <summary>
		/// Gets the validity information.
		/// </summary>
		/// <value><c>true</c> if the data is valid; otherwise <c>false</c>.</value>
		public bool IsValid
		{ get; }

		/// <summary>
		/// Gets whether the data is computed anew by the data sources' DLCs.
		/// </summary>
		public bool RunDlc
		{ get; }
	}
}
