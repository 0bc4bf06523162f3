namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Which icon the instances of a type show: none, the icon they keep from their original, or
	/// the prototype's icon.
	/// </summary>
	public enum InstanceIconUsages
	{
		None,
		IsKeptOriginal,
		PrototypeIcon
	}
}
