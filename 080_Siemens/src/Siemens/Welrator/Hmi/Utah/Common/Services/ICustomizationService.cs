namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The settings the program keeps between sessions, by kind (<see cref="CustomizationTypes"/>)
	/// and name.
	/// </summary>
	public interface ICustomizationService
	{
		object GetSetting(CustomizationTypes customizationType, string name);

		/// <summary>The setting; with clearEntry it is removed once read.</summary>
		object GetSetting(CustomizationTypes customizationType, string name, bool clearEntry);

		string GetSettingString(CustomizationTypes customizationType, string name);

		/// <summary>The setting as a number (0 where it is not stored or not a number).</summary>
		int GetSettingInt(CustomizationTypes customizationType, string name);

		/// <summary>Removes the setting.</summary>
		void ClearSetting(CustomizationTypes customizationType, string name);

		void SaveSetting(CustomizationTypes customizationType, string name, object objectToStore);
	}
}
