using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
	/// <summary>
	/// Provider for logging specific additional text in case of PLC migration
	/// </summary>
	public interface ILogTextProvider
	{
		/// <summary>
		/// provides additional text for a compile unit
		/// </summary>
		/// <param name="block">block given to search in</param>
		/// <param name="compileUnitRefId">Ident refId of compile unit</param>
		/// <returns>Multilingual text representing the additional log text</returns>
		MultilingualText GetTextForCompileUnit(ICoreObject block, int compileUnitRefId);
	}
}
