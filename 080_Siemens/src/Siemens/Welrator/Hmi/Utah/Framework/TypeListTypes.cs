namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The lists of types a service startup file holds.
	/// </summary>
	public enum TypeListTypes
	{
		None,
		ServiceStartupEntries
	}
}
