namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The management side of the customization service: it writes the settings it holds to their
	/// store.
	/// </summary>
	public interface ICustomizationServiceManagment
	{
		void Save();
	}
}
