/*
 * Defines a case-insensitive, anchored regex for constants starting with P#, whose first branch
 * accepts an optional DB number, an optional area such as I, Q or M, and a dotted pair of digit
 * groups captured as UDec1 and UDec2. Matching is handed through the factory to
 * InternationalAnyPointer_ConstRunner55.
 */
using System;
using System.Collections;
using System.Resources;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages
{
	internal class InternationalAnyPointer_ConstFactory55 : RegexRunnerFactory
	{
		protected override RegexRunner CreateInstance()
		{
			return new InternationalAnyPointer_ConstRunner55();
		}
	}

	public class InternationalAnyPointer_Const : Regex
	{
		public InternationalAnyPointer_Const()
		{
			pattern = "^P\\#(\\s*(DB\\s*(\\d(_?\\d)*)\\s*\\.)?\\s*(I|Q|M|DBX|DIX|L|P)?\\s*(?<UDec1>(\\d(_?\\d)*))\\.(?<UDec2>(\\d(_?\\d)*))|\\#?([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*|\\#?\"([^\"])*(\"|$|\\n))(\\s+([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*\\s+(\\d(_?\\d)*))?$";
			roptions = RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
			// A negative one-millisecond span equals Regex.InfiniteMatchTimeout, so only the
			// timeout constructor sets a real limit, after ValidateMatchTimeout checks it.
			internalMatchTimeout = TimeSpan.FromTicks(-10000L);
			factory = new InternationalAnyPointer_ConstFactory55();
			capnames = new Hashtable
			{
				{ "0", 0 },
				{ "UDec2", 2 },
				{ "UDec1", 1 }
			};
			capslist = new string[3] { "0", "UDec1", "UDec2" };
			capsize = 3;
			InitializeReferences();
		}

		public InternationalAnyPointer_Const(TimeSpan timeout)
			: this()
		{
			Regex.ValidateMatchTimeout(timeout);
			internalMatchTimeout = timeout;
		}
	}

}
