namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// How a tag's tolerance is given; the tag keeps the option it is set to. No caller names one.
	/// </summary>
	public enum ToleranceOptions
	{
	}
}
