using System.ComponentModel;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Service of an edited object: the values its list editor offers for a property, or null.
	/// </summary>
	public interface IObjectPickerItems
	{
		ObjectPickerItems this[PropertyDescriptor pd] { get; }
	}
}
