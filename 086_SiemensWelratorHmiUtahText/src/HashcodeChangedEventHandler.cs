namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Represents the method that handles the hashcode changed event of an Vis700 text object.
	/// </summary>
	public delegate void HashcodeChangedEventHandler(object sender, HashcodeChangedEventArgs args);
}
