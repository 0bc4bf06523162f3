namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Tells whether a property's value is valid and what input it accepts.
	/// </summary>
	public interface IPropertyValid
	{
		bool IsValid(string propertyName);
		IUserInputConstraints GetUserInputConstraints(string propertyName);
	}
}
