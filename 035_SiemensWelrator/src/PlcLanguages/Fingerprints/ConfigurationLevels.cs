using System;
using System.Diagnostics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
	/// <summary>
	/// Provides configuration information of fingerprints
	/// </summary>
	/// <remarks>
	/// <para>
	/// Fingerprint data can retrieved in different 'granularities'; all configuration
	/// values must be handled in a case-insensitive way
	/// </para>
	/// <para>
	/// <list type="bullet">
	/// <item>
	/// <term><see cref="Root" /></term>
	/// <description>
	///         Designates the available order. It must not be NULL or empty
	///         Examples are:
	///         <c>General</c> | <c>Interface</c> | <c>Code</c> | <c>Comments</c> | <c>VersionControlInterface</c>
	/// </description>
	/// </item>
	/// <item>
	/// <term><see cref="SubLevel" /></term>
	/// <description>
	/// The second level specifies details of the order the data is calculated (optional)
	/// Examples are:
	/// <c>Code</c> | <c>Interface\SyntethicInterfaceChanges</c> | <c>Comments</c>
	/// </description>
	/// </item>
	/// <item>
	/// <term><see cref="DetailsLevel" /></term>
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
	[DebuggerDisplay("{Root} | {SubLevel} | {DetailsLevel}")]
	public struct ConfigurationLevels
		:
			IEquatable<ConfigurationLevels>
	{
		private readonly string m_Root;
		private readonly string m_SubLevel;
		private readonly string m_DetailsLevel;
		/// <summary>
		/// A default(ConfigurationLevels) skips the constructor: all names and
		/// m_StringRepresentation are null, so ToString returns null and GetHashCode returns 0.
		/// </summary>
		private readonly string m_StringRepresentation;
		private readonly int m_HashCode;

		/// <summary>
		/// Gets the root configuration name.
		/// </summary>
		/// <value>The root.</value>
		public string Root
		{ get { return m_Root; } }

		/// <summary>
		/// Gets the sub configuration name.
		/// </summary>
		/// <value>The sub level.</value>
		public string SubLevel
		{ get { return m_SubLevel; } }

		/// <summary>
		/// Gets the details configuration name.
		/// </summary>
		/// <value>The details level.</value>
		public string DetailsLevel
		{ get { return m_DetailsLevel; } }

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationLevels" /> struct.
		/// </summary>
		/// <param name="root">The root.</param>
		/// <param name="subLevel">The sub level.</param>
		/// <param name="detailsLevel">The details level.</param>
		/// <exception cref="System.ArgumentException">
		/// rootLevel must not be null
		/// or
		/// The subLevel must not be empty if detailsLevel is provided
		/// </exception>
		public ConfigurationLevels(string root, string subLevel = null, string detailsLevel = null)
		{
			// Rejects empty roots as well as null ones.
			if (string.IsNullOrEmpty(root))
				throw new ArgumentException("rootLevel must not be null");

			// A details level is allowed only under a sub level; empty strings count as missing
			// for both.
			if (!string.IsNullOrEmpty(detailsLevel) && string.IsNullOrEmpty(subLevel))
			{
				throw new ArgumentException(
					string.Format("The subLevel must not be empty if detailsLevel is provided: {0} - empty - {1}", root,
						detailsLevel));
			}

			m_Root = root;
			// Empty strings are stored as null, so an empty level and a missing level compare
			// equal and both act as unspecified in IsMatch and SimilarityLevel.
			m_SubLevel = !string.IsNullOrEmpty(subLevel) ? subLevel : null;
			m_DetailsLevel = !string.IsNullOrEmpty(detailsLevel) ? detailsLevel : null;

			// Built once, since the struct cannot change afterwards. Example: ("Interface", "A")
			// gives "[ Interface | A ]" and ("Code") gives "[ Code ]".
			m_StringRepresentation = "[ " + m_Root;

			if (m_SubLevel != null)
				m_StringRepresentation += " | " + m_SubLevel;

			if (m_DetailsLevel != null)
				m_StringRepresentation += " | " + m_DetailsLevel;

			m_StringRepresentation += " ]";

			// Equal levels produce the same representation and therefore the same hash, which
			// keeps GetHashCode consistent with Equals.
			m_HashCode = m_StringRepresentation.GetHashCode();
		}


		#region Equality

		/// <summary>
		/// Implements the operator ==.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator ==(ConfigurationLevels x, ConfigurationLevels y)
		{ return x.Equals(y); }

		/// <summary>
		/// Implements the operator !=.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator !=(ConfigurationLevels x, ConfigurationLevels y)
		{ return !x.Equals(y); }

		/// <summary>
		/// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
		/// <returns>
		/// <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (!(obj is ConfigurationLevels))
				return false;

			return Equals((ConfigurationLevels) obj);
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
		/// </returns>
		public override int GetHashCode()
		{
			return m_HashCode;
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return m_StringRepresentation;
		}

		/// <summary>
		/// Equalses the specified other.
		/// </summary>
		/// <param name="other">The other.</param>
		/// <returns><c>true</c> if equal; otherwise <c>false</c>.</returns>
		public bool Equals(ConfigurationLevels other)
		{
			// string == compares ordinally and case-sensitively, so "Code" and "code" are
			// different levels here.
			return this.Root == other.Root
				&& this.SubLevel == other.SubLevel
				&& this.DetailsLevel == other.DetailsLevel;
		}
		#endregion Equality

		/// <summary>
		/// Determines whether the specified configuration level matches this instance.
		/// </summary>
		/// <param name="configLevel">The configuration level.</param>
		/// <returns><c>true</c> if the specified configuration levels matches; <c>false</c> otherwise.</returns>
		/// <remarks>
		/// <para>The result is <c>true</c> in the following cases:
		/// <list type="bullet">
		/// <item><c>Root</c> of both levels match; all other level are ignored</item>
		/// <item>In addition to the root match, <c>SubLevel</c> of both levels match (but not in case of <code>DetailsLevel</code>)</item>
		/// <item><c>Root</c>, <c>SubLevel</c>, and <c>DetailsLevel</c> of both match</item>
		/// </list>
		/// </para>
		/// </remarks>
		public bool IsMatch(ConfigurationLevels configLevel)
		{
			// start by checking the roots
			var result = this.Root == configLevel.Root;

			// now check the sub level if one is specified on the instance
			if (this.SubLevel != null)
				result &= this.SubLevel == configLevel.SubLevel;

			// finally, check the details level if one is specified on the instance
			if (this.DetailsLevel != null)
				result &= this.DetailsLevel == configLevel.DetailsLevel;

			// Null levels on the instance act as wildcards, so the match is not symmetric: [ Code
			// ] matches [ Code | A ], but [ Code | A ] does not match [ Code ].
			return result;
		}

		/// <summary>
		/// Calculates the similarity level between two configuration levels.
		/// </summary>
		/// <param name="configLevel">The configuration level.</param>
		/// <returns>Similarity level between the two configuration levels.</returns>
		public ConfigurationLevelsEqualities SimilarityLevel(ConfigurationLevels configLevel)
		{
			// Only levels missing on the instance widen the result. Example: this [ Interface ]
			// against [ Interface | A ] gives Root, and swapped the result is Unequal. This [
			// Interface | A ] against [ Interface | A | B ] gives SubLevel.
			var result = ConfigurationLevelsEqualities.Unequal;

			// check if there is an equality at all
			if (this == configLevel)
				result = ConfigurationLevelsEqualities.Full;
			// if the sub level equal the difference must be in the details level
			else if (Root == configLevel.Root && SubLevel == configLevel.SubLevel
				&& DetailsLevel != configLevel.DetailsLevel && DetailsLevel == null)
				result = ConfigurationLevelsEqualities.SubLevel;
			// same as before but on sub level
			else if (Root == configLevel.Root && SubLevel != configLevel.SubLevel && SubLevel == null)
				result = ConfigurationLevelsEqualities.Root;

			return result;
		}
	}
}
