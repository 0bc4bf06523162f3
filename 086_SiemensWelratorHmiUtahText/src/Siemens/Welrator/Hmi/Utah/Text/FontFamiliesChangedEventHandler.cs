namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>The handler of the event that the configured font families (of a device or of all) changed.</summary>
	public delegate void FontFamiliesChangedEventHandler(object sender, FontFamiliesChangedEventArgs fontFamilyChangedEventArgs);
}
