namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	/// <summary>
	/// A value range the range control edits: its bounds, its kind, and setting it from text
	/// ("from - to").
	/// </summary>
	public interface IRangeEx
	{
		long From { get; }
		long To { get; }
		RangeType RangeType { get; }
		void FromString(string rangeText);
	}
}
