/*
 * Applies the FLD compiler settings to a code block's settings and writes them back as XML; blocks
 * that are not ICodeBlock are left untouched.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PLCMigration
{
	public static class PLCMigrationSetupCompilerSettings
	{
		public static void SetupFLDCompilerSettings(IBlock block)
		{
			if (block is ICodeBlock codeBlock)
			{
				var codeBlockSetting = codeBlock.GetCompilerSettings();
				CompilerSettingsFLD.SetupFLDCompilerSettings(codeBlockSetting);
				codeBlockSetting.WriteXml();
			}
		}
	}
}
