namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Marks the outdated default range of type DefaultTypeRangeValues, which is still read from older projects: its
	/// "DefaultValue" replacement is loaded in its place (see Range.DefaultTypeRangePattern).
	/// </summary>
	public enum DefaultTypeRangePattern
	{
	}
}
