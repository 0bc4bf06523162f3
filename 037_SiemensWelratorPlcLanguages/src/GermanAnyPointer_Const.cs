/*
 * Defines a precompiled regular expression for text starting with P#, whose matching is run by the
 * runner that the factory class creates. The pattern accepts one of three forms: an optional DB
 * number, an optional area code and two dotted digit groups captured as UDec1 and UDec2; a name;
 * or quoted text. Any of these may be followed by an optional name and number.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages 
{
	using System;
	using System.Collections;
	using System.Text.RegularExpressions;

	internal class GermanAnyPointer_ConstFactory54 : System.Text.RegularExpressions.RegexRunnerFactory
	{
		protected override RegexRunner CreateInstance()
		{
			return new GermanAnyPointer_ConstRunner54();
		}
	}

	public class GermanAnyPointer_Const : System.Text.RegularExpressions.Regex
	{
		public GermanAnyPointer_Const()
		{
			// Underscores may sit between digits, so P#1_0.2 matches with UDec1 = 1_0 and UDec2 =
			// 2.
			pattern = "^P\\#(\\s*(DB\\s*(\\d(_?\\d)*)\\s*\\.)?\\s*(E|A|M|DBX|DIX|L|P)?\\s*(?<UDec1>(\\d(_?\\d)*))\\.(?<UDec2>(\\d(_?\\d)*))|\\#?([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*|\\#?\"([^\"])*(\"|$|\\n))(\\s+([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*\\s+(\\d(_?\\d)*))?$";
			roptions = System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.ExplicitCapture | System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace | System.Text.RegularExpressions.RegexOptions.CultureInvariant;
			// Minus 10000 ticks equals Regex.InfiniteMatchTimeout, so this constructor never times
			// out.
			internalMatchTimeout = System.TimeSpan.FromTicks(-10000L);
			factory = new GermanAnyPointer_ConstFactory54();
			// With ExplicitCapture only the named groups capture, so group 0 plus UDec1 and UDec2
			// give a capsize of 3.
			capnames = new System.Collections.Hashtable();
			capnames.Add("0", 0);
			capnames.Add("UDec2", 2);
			capnames.Add("UDec1", 1);
			capslist = new string[]{
                	"0",
	            	"UDec1",
	            	"UDec2",
	        	};
			capsize = 3;
			InitializeReferences();
		}
		public GermanAnyPointer_Const(System.TimeSpan matchTimeout) : this()
		{
			// Checks the timeout before it replaces the infinite default set by this().
			ValidateMatchTimeout(matchTimeout);
			internalMatchTimeout = matchTimeout;
		}
	}
}
