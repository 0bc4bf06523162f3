namespace Siemens.Welrator.PlcLanguages{
using System;
using System.Text.RegularExpressions;

// One name: an identifier (Ident, optionally after #) or a quoted symbol (SKZ); the same alternatives as the last
// segment of PathString.
public class SkzOrIdentString: System.Text.RegularExpressions.Regex{
	public SkzOrIdentString():this(Regex.InfiniteMatchTimeout){
	}

	public SkzOrIdentString(System.TimeSpan Timeout):base(
		"^(\\#?(?<Ident>([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*)|(?<SKZ>(\\#?\"([^\"])*(\"|$|\\n)|_\\.\"([^\"])*(\"|$|\\n))))$",
		System.Text.RegularExpressions.RegexOptions.IgnoreCase|System.Text.RegularExpressions.RegexOptions.CultureInvariant,
		Timeout){
	}
}
}
