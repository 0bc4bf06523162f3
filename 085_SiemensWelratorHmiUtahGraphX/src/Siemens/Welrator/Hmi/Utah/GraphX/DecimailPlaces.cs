namespace Siemens.Welrator.Hmi.Utah.GraphX
{
	/// <summary>
	/// The decimal places a table column or axis shows; Auto chooses them from the value.
	/// </summary>
	public enum DecimailPlaces
	{
		Auto
	}
}
