/*
 * Converts SimpleAccessModifier values to and from their XML text, the member names None,
 * Peripherie and Quality.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport;

static class SimpleAccessModifierXmlValueConvert
{
	/// <summary>
	/// Null, empty and unknown text all map to None; matching is case-sensitive.
	/// </summary>
	public static SimpleAccessModifier FromXmlValue(string samValue)
	{
		if (string.IsNullOrEmpty(samValue))
		{
			return SimpleAccessModifier.None;
		}

		return samValue switch
		{
			"None" => SimpleAccessModifier.None,
			"Peripherie" => SimpleAccessModifier.Peripherie,
			"Quality" => SimpleAccessModifier.Quality,
			_ => SimpleAccessModifier.None
		};
	}

	public static string ToXmlValue(SimpleAccessModifier samValue)
	{
		// Other values fall back to ToString.
		return samValue switch
		{
			SimpleAccessModifier.None => "None",
			SimpleAccessModifier.Peripherie => "Peripherie",
			SimpleAccessModifier.Quality => "Quality",
			_ => samValue.ToString()
		};
	}
}
