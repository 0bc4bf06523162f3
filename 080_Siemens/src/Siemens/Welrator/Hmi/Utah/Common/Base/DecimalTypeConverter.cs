using System.ComponentModel;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Converter of the HMI objects' decimal properties: numbers from and to text in the culture
	/// of the property grid.
	/// </summary>
	public class DecimalTypeConverter : DecimalConverter
	{
	}
}
