/*
 * Three Regex subclasses, each fixing one anchored, culture-invariant pattern. The parameterless
 * constructors pass an infinite match timeout.
 */
namespace Siemens.Welrator.PlcLanguages{
using System;
using System.Text.RegularExpressions;

public class UDec1_dot_UDec2: System.Text.RegularExpressions.Regex{
	public UDec1_dot_UDec2():this(Regex.InfiniteMatchTimeout){
	}

	/// <summary>
	/// Digits, a dot, then digits: "12.5" gives UDec1 "12" and UDec2 "5", while a sign or a space
	/// makes the match fail.
	/// </summary>
	public UDec1_dot_UDec2(System.TimeSpan Timeout):base(
		"^(?<UDec1>\\d+)\\.(?<UDec2>\\d+)$",
		System.Text.RegularExpressions.RegexOptions.CultureInvariant,
		Timeout){
	}
}

public class Word_Num: System.Text.RegularExpressions.Regex{
	public Word_Num():this(Regex.InfiniteMatchTimeout){
	}

	/// <summary>
	/// Letters, optional whitespace, then digits: "DB 10" gives Word "DB" and Num "10".
	/// </summary>
	public Word_Num(System.TimeSpan Timeout):base(
		"^(?<Word>[A-Za-z]+)\\s*(?<Num>(\\d+))$",
		System.Text.RegularExpressions.RegexOptions.IgnoreCase|System.Text.RegularExpressions.RegexOptions.CultureInvariant,
		Timeout){
	}
}

public class IdentString: System.Text.RegularExpressions.Regex{
	public IdentString():this(Regex.InfiniteMatchTimeout){
	}

	/// <summary>
	/// Underscore lies in the excluded punctuation range, so it can appear only as a one-character
	/// prefix to a unit. That means a doubled or trailing underscore fails, while trailing carets
	/// are accepted.
	/// </summary>
	public IdentString(System.TimeSpan Timeout):base(
		"^([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*$",
		System.Text.RegularExpressions.RegexOptions.IgnoreCase|System.Text.RegularExpressions.RegexOptions.CultureInvariant,
		Timeout){
	}
}
}
