namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Tells whether a property's value is valid and what input it accepts.
	/// </summary>
	public interface IPropertyValid
	{
		bool IsValid(string propertyName);
		bool IsValid(string propertyName, out MultiLanguageStringData invalidReason);
		bool IsValid(string propertyName, object valueToValidate);
		bool IsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason);
		bool IsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason);
		IUserInputConstraints GetUserInputConstraints(string propertyName);
	}
}
