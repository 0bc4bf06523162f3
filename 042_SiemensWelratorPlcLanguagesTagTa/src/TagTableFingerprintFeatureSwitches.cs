/*
 * Holds fixed feature switches for tag-table fingerprints, all of which follow
 * IsTagTableFingerprintsSupported, which is constant true. TagTableFingerprintsFeatureSet adds a
 * per-target check on top of the global switch, based on the project-compatibility version that
 * the target's info container provides.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints
{
	internal static class TagTableFingerprintFeatureSwitches
	{
		public static bool IsTagTableFingerprintsSupported
		{
			get
			{
				return true;
			}
		}

		public static bool IsTagTableFingerprintsComputationEnabled
		{
			get
			{
				return TagTableFingerprintFeatureSwitches.IsTagTableFingerprintsSupported;
			}
		}

		public static bool IsCreateMissingTagTableFingerprintContainersEnabled
		{
			get
			{
				return TagTableFingerprintFeatureSwitches.IsTagTableFingerprintsSupported;
			}
		}
	}
	internal sealed class TagTableFingerprintsFeatureSet
	{
		public TagTableFingerprintsFeatureSet(Func<ICoreObject, ITargetInfoContainer> getTargetInfoContainer)
		{
			this.m_GetTargetInfoContainer = getTargetInfoContainer;
		}

		public bool IsTagTableFingerprintSupported(ICoreObject targetDevice)
		{
			// The version check runs only when the global switch is on; a project major version of
			// 14 gives false and 15 gives true.
			return TagTableFingerprintFeatureSwitches.IsTagTableFingerprintsSupported && this.m_GetTargetInfoContainer(targetDevice).FeatureSetProvider.GetFeatureSet<IProjectCompatibilityFeatureSet>().ProjectVersion().Major > 14;
		}

		private Func<ICoreObject, ITargetInfoContainer> m_GetTargetInfoContainer;
	}
}
