namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	/// <summary>
	/// The kind of a value range edited by the range control: Tag is a range of long values that
	/// may be negative.
	/// </summary>
	public enum RangeType
	{
		Tag
	}
}
