using System;

namespace Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport
{
	/// <summary>
	/// Flags, so All is Local and Global together; there is no zero member.
	/// </summary>
	[Flags]
	public enum RestrictedSymbolsCheckMode
	{
		Local = 1,
		Global = 2,
		All = Local | Global,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Unspecified = 4,
		SystemLibraryType = 8,
	}
}
