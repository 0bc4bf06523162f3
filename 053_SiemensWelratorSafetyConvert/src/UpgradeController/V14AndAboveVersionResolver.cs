using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Safety.Convert.Interfaces;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Convert.UpgradeController
{
	/// <summary>
	/// Upgrade version resolver based on the given convert info.
	/// The output of the version check (create some infos) is determined with <see cref="IConvertInfo.GetOldVersion(ITypeNumber)"/>.
	/// This resolver is usable for v14 and above.
	/// Hint: Reialisation depends on the version format of the safety block version <see cref="SafetyModelVersions"/>.
	/// </summary>
	internal class V14AndAboveVersionResolver : IUpgradeVersionResolver
	{
		private readonly ICorePersistence m_CorePersistence;
		// This map defines the upgrade from a block version (major number) to special model version.
		private readonly Dictionary<Tuple<Version, Version>, ConvertFromVersion> m_VersionMap = new Dictionary<Tuple<Version, Version>, ConvertFromVersion>
		{
			{ new Tuple<Version, Version>(SafetyModelVersions.V14_00_00_00, SafetyModelVersions.V15_00_00_00), ConvertFromVersion.V14SPx },
			{ new Tuple<Version, Version>(SafetyModelVersions.V15_00_00_00, SafetyModelVersions.V15_00_01_00), ConvertFromVersion.V15 },
			{ new Tuple<Version, Version>(SafetyModelVersions.V15_00_01_00, SafetyModelVersions.V16_00_00_00), ConvertFromVersion.V15_1 },
			{ new Tuple<Version, Version>(SafetyModelVersions.V16_00_00_00, SafetyModelVersions.V17_00_00_00), ConvertFromVersion.V16 },
			{ new Tuple<Version, Version>(SafetyModelVersions.V17_00_00_00, SafetyModelVersions.V18_00_00_00), ConvertFromVersion.V17 },
			{ new Tuple<Version, Version>(SafetyModelVersions.V18_00_00_00, SafetyModelVersions.V19_00_00_00), ConvertFromVersion.V18Spx },
			{ new Tuple<Version, Version>(SafetyModelVersions.V19_00_00_00, SafetyModelVersions.V20_00_00_00), ConvertFromVersion.V19 },
			{ new Tuple<Version, Version>(SafetyModelVersions.V20_00_00_00, SafetyModelVersions.V21_00_00_00), ConvertFromVersion.V20 }
		};

		public V14AndAboveVersionResolver(ICorePersistence corePersistence) => m_CorePersistence = corePersistence;

		public ConvertFromVersion ResolveUpgradeVersion(IConvertInfo convertInfo)
		{
			// The old version of the failsafe info type is the safety model version the data was
			// saved with.
			Version blockVersion = convertInfo.GetOldVersion(m_CorePersistence.Meta.GetObjectType(FailsafeInfo.TypeId));

			// Revision varies between component and updateable shared library (cause structured versions uses AssemblyVersion Attribute in MetaUtil),
			// although Major stays same.
			foreach (var versionTuple in m_VersionMap)
			{
				if (blockVersion.Major == versionTuple.Key.Item1.Major && blockVersion.Revision < versionTuple.Key.Item2.Revision)
				{
					return versionTuple.Value;
				}
			}

			return ConvertFromVersion.Undefined;
		}
	}
}
