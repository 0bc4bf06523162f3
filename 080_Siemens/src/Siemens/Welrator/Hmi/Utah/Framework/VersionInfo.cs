/*
 * Reports the product names held by NortaVelConfiguration and the version of the assembly that
 * defines that type, formatting version text through UtahVersion.
 */
using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The version of the program: the product names of the configuration and the version of its
	/// assembly.
	/// </summary>
	public class VersionInfo : IVersionInfo
	{
		/// <summary>
		/// Read once per instance; every version string below formats it.
		/// </summary>
		private readonly Version version = typeof(NortaVelConfiguration).Assembly.GetName().Version;

		public string ProductName
		{
			get { return NortaVelConfiguration.NortaVelFlexibleCurrentVersion; }
		}

		public string ProductNameCommon
		{
			get { return NortaVelConfiguration.VersionIndependentName; }
		}

		public string EditionName
		{
			get { return NortaVelConfiguration.Edition; }
		}

		public Version Version
		{
			get { return this.version; }
		}

		public string VersionString(bool withBuild)
		{
			return new UtahVersion(this.version).ToString(withBuild, false);
		}

		public string VersionStringInternal(bool withRevision = false)
		{
			return new UtahVersion(this.version).ToString(true, withRevision);
		}

		public string GetProductNameVersionBefore(int amountOfVersionsBefore)
		{
			// Clamped at zero because Version rejects negative parts; e.g. major 4 with 2 versions
			// before gives 2.
			int major = Math.Max(0, this.version.Major - amountOfVersionsBefore);
			// Build stays unset, so the text reads like "V2.0".
			return this.ProductNameCommon + " " + new UtahVersion(new Version(major, 0));
		}
	}
}
