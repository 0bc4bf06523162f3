using System;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// An entry of the operating system's description (name and text) (a row of the version information view).
	/// </summary>
	[Serializable]
	public class OSVersionInfo
	{
		public string Name { get; set; }

		public string Description { get; set; }
	}
}
