namespace Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings
{
	using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
	using Siemens.Welrator.Lang.Toolbox;

	/// <summary>
	/// This static class was just to write String value = programmingLanguage.AsString()
	/// instead of String value = EnumConverter.ToString(programmingLanguage).
	/// Easier to read.
	/// </summary>
	internal static class ProgrammingLanguageToString
	{
		/// <summary>
		/// The resulting text is the first segment of every compiler settings key.
		/// </summary>
		public static string AsString(this ProgrammingLanguage programmingLanguage)
		{
			return EnumConverter.ToString<ProgrammingLanguage>(programmingLanguage);
		}
	}
}
