namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An applicable-types service that can also tell the picker to leave a property alone.
	/// </summary>
	public interface IApplicableTypesExtended : IApplicableTypes
	{
		bool ShouldIgnoreForProperty(string propertyName);
	}
}
