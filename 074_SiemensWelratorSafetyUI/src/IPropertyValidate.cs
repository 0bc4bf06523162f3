/*
 * Contract for objects that validate their current value.
 */
namespace Siemens.Welrator.Safety.UI
{
	internal interface IPropertyValidate
	{
		void ValidateValue();
	}
}
