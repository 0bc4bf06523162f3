namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An object that describes some of its properties itself (adds property descriptors of its
	/// own to those of its class).
	/// </summary>
	public interface IPropertyDescriptor
	{
	}
}
