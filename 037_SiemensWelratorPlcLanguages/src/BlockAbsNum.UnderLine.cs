namespace Siemens.Welrator.PlcLanguages{
using System;
using System.Text.RegularExpressions;

/// <summary>
/// An absolute type block name: "UDT", "FB" or "SFB", optional whitespace, then the number
/// (groups TypeBlockAbs and Num), e.g. "UDT 5" or "sfb12".
/// </summary>
public class TypeBlockAbs_Num: System.Text.RegularExpressions.Regex{
	public TypeBlockAbs_Num():this(Regex.InfiniteMatchTimeout){
	}

	public TypeBlockAbs_Num(System.TimeSpan Timeout):base(
		"^(?<TypeBlockAbs>UDT|S?FB)\\s*(?<Num>\\d+)$",
		System.Text.RegularExpressions.RegexOptions.IgnoreCase|System.Text.RegularExpressions.RegexOptions.CultureInvariant,
		Timeout){
	}
}

/// <summary>
/// An absolute code block name: "FB", "SFB", "FC", "SFC" or "OB", optional whitespace, then the
/// number (groups CodeBlockAbs and Num), e.g. "OB 1" or "sfc20".
/// </summary>
public class CodeBlockAbs_Num: System.Text.RegularExpressions.Regex{
	public CodeBlockAbs_Num():this(Regex.InfiniteMatchTimeout){
	}

	public CodeBlockAbs_Num(System.TimeSpan Timeout):base(
		"^(?<CodeBlockAbs>S?FB|S?FC|OB)\\s*(?<Num>\\d+)$",
		System.Text.RegularExpressions.RegexOptions.IgnoreCase|System.Text.RegularExpressions.RegexOptions.CultureInvariant,
		Timeout){
	}
}

/// <summary>
/// Every underscore; callers replace the matches with "" to drop digit separators.
/// </summary>
public class UnderLine: System.Text.RegularExpressions.Regex{
	public UnderLine():this(Regex.InfiniteMatchTimeout){
	}

	public UnderLine(System.TimeSpan Timeout):base(
		"_",
		System.Text.RegularExpressions.RegexOptions.CultureInvariant,
		Timeout){
	}
}

/// <summary>
/// An underscore that stands between two decimal digits (a digit separator as in "2020_12_31");
/// other underscores are not matched.
/// </summary>
public class DecUnderLine: System.Text.RegularExpressions.Regex{
	public DecUnderLine():this(Regex.InfiniteMatchTimeout){
	}

	public DecUnderLine(System.TimeSpan Timeout):base(
		"(?<=\\d)_(?=\\d)",
		System.Text.RegularExpressions.RegexOptions.CultureInvariant,
		Timeout){
	}
}

/// <summary>
/// A double quote character.
/// </summary>
public class DoubleQuote: System.Text.RegularExpressions.Regex{
	public DoubleQuote():this(Regex.InfiniteMatchTimeout){
	}

	public DoubleQuote(System.TimeSpan Timeout):base(
		"\"",
		System.Text.RegularExpressions.RegexOptions.CultureInvariant,
		Timeout){
	}
}
}
