using System.ComponentModel;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Converter of the HMI objects' boolean properties (the object's properties name it by type
	/// or by its full name): true and false from and to text, offered as a fixed choice.
	/// </summary>
	public class BooleanTypeConverter : BooleanConverter
	{
	}
}
