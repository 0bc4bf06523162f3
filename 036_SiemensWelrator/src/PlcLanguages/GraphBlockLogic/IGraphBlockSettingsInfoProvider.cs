namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
	using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

	/// <summary>
	/// Provide the related settings key for a block settings key name
	/// </summary>
	public interface IGraphBlockSettingsInfoProvider
	{
		/// <summary>
		/// returns setting key for create minimized DB of programmingLanguage
		/// </summary>
		/// <param name="blockLanguage">Programming language of block</param>
		/// <returns>setting key</returns>
		string GetSettingsKey_CREATE_MINIMIZED_DB(ProgrammingLanguage blockLanguage);

		/// <summary>
		/// returns setting key for graph version of programmingLanguage
		/// </summary>
		/// <param name="blockLanguage">Programming language of block</param>
		/// <returns>setting key</returns>
		string GetSettingsKey_GRAPH_VERSION(ProgrammingLanguage blockLanguage);

		/// <summary>
		/// returns settingkey for the block settings of corresponding programming language
		/// </summary>
		/// <param name="blockLanguageIndependentSettingsName">Generic name of setting.</param>
		/// <param name="blockLanguage">Programming language of block</param>
		/// <returns>Gets the settings key.</returns>
		string GetSettingsKey(string blockLanguageIndependentSettingsName, ProgrammingLanguage blockLanguage);

		/// <summary>
		/// check if a given setting belongs to block settings
		/// </summary>
		/// <param name="settingKey">setting key</param>
		/// <param name="blockLanguage">Programming language of block</param>
		/// <returns>True if it is setting.</returns>
		bool IsBlockSetting(string settingKey, ProgrammingLanguage blockLanguage);

		/// <summary>
		/// returns blockLanguageIndependentSettingsName for a settingKey
		/// </summary>
		/// <param name="settingKey">Programming language of block</param>
		/// <returns>Block independent setting key.</returns>
		string GetBlockLanguageIndependentSettingsName(string settingKey);
	}
}
