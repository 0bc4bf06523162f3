namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Marks the outdated default range of type DefaultTypeRangeValues2, which is still read from older projects: its
	/// "DefaultValue" replacement is loaded in its place (see Range.Default2TypeRangePattern).
	/// </summary>
	public enum Default2TypeRangePattern
	{
	}
}
