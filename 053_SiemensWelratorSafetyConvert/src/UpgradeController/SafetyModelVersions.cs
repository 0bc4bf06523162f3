using System;

namespace Siemens.Welrator.Safety.Convert.UpgradeController
{
	/// <summary>
	/// This class contains all fail safe relevant version infos which are necessary to resolve the (outdated) safety model version.
	/// The output of the version check (create some infos) is determined with the <see cref="Siemens.Automation.ObjectFrame.Conversion.IConvertInfo.GetOldVersion(Siemens.Automation.ObjectFrame.ITypeNumber)"/> method.
	/// </summary>
	public static class SafetyModelVersions
	{
		public static Version Current => V21_00_00_00;
		public static Version V11_00_02_00 { get; } = new Version(2, 0, 0, 0);
		public static Version V12_00_01_00 { get; } = new Version(2, 0, 0, 2);
		public static Version V13_00_00_00 { get; } = new Version(2, 0, 0, 4);
		public static Version V13_00_01_00 { get; } = new Version(2, 0, 0, 6);
		public static Version V14_00_00_00 { get; } = new Version(5, 0, 0, 0);
		public static Version V15_00_00_00 { get; } = new Version(5, 0, 0, 2);
		public static Version V15_00_01_00 { get; } = new Version(5, 0, 0, 4);
		public static Version V16_00_00_00 { get; } = new Version(5, 0, 0, 5);
		public static Version V17_00_00_00 { get; } = new Version(5, 0, 0, 8);
		public static Version V18_00_00_00 { get; } = new Version(5, 0, 0, 10);
		public static Version V18_00_01_00 { get; } = new Version(5, 0, 0, 12);
		public static Version V19_00_00_00 { get; } = new Version(5, 0, 0, 14);
		public static Version V20_00_00_00 { get; } = new Version(5, 0, 0, 16);
		public static Version V21_00_00_00 { get; } = new Version(5, 0, 0, 18);
	}
}
