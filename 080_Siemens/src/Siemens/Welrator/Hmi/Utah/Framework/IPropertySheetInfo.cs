namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The property sheets an object shows in the property view (each with its category and the class
	/// of its page), and whether its animations and events are shown.
	/// </summary>
	public interface IPropertySheetInfo
	{
		PropertySheetInfo[] SheetInfo { get; }
		bool ShowAnimations { get; }
		bool ShowEvents { get; }
	}
}
