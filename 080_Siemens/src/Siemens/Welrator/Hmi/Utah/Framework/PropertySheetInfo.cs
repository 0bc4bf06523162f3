namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// One property sheet: its category, the assembly and class of its page, and whether it is shown
	/// whatever categories the object reports.
	/// </summary>
	public class PropertySheetInfo
	{
		public PropertySheetInfo(string category, string assembly, string className, bool showAlways)
		{
			this.Category = category;
			this.Assembly = assembly;
			this.ClassName = className;
			this.ShowAlways = showAlways;
		}

		public string Category { get; }
		public string Assembly { get; }
		public string ClassName { get; }
		public bool ShowAlways { get; }
	}
}
