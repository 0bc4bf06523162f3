using System;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// A product installed: its name, version and release (a row of the version information view).
	/// </summary>
	[Serializable]
	public class ProductVersionInfo
	{
		public string Name { get; set; }

		public string Version { get; set; }

		public string Release { get; set; }

		public string ReleaseNumber { get; set; }
	}
}
