using System;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// An assembly of the installation: its name, version, creation time and size (a row of the version information view).
	/// </summary>
	[Serializable]
	public class AssemblyVersionInfo
	{
		public string Name { get; set; }

		public string Version { get; set; }

		public string CreationTime { get; set; }

		public string Size { get; set; }
	}
}
