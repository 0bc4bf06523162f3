/*
 * Turns a CompilerType into the string stored as a compiler setting value, through EnumConverter.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings
{
	using Siemens.Welrator.Lang.Toolbox;

	// Compare to ProgrammingLanguageToString
	internal static class CompilerTypeStringConverter
	{
		public static string AsString(this CompilerType checksFlags)
		{
			return EnumConverter.ToString<CompilerType>(checksFlags);
		}
	}
}
