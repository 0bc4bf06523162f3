/*
 * Turns a TargetType into the string stored as a compiler setting value, through EnumConverter.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings
{
	using Siemens.Welrator.Lang.Toolbox;

	// Compare to ProgrammingLanguageToString
	internal static class TargetTypeStringConverter
	{
		public static string AsString(this TargetType checksFlags)
		{
			return EnumConverter.ToString<TargetType>(checksFlags);
		}
	}
}
