using System;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Input constraints of a text: at most the given number of characters, and the text must match
	/// the regular expression (else the user is told the message).
	/// </summary>
	public class RegularExpressionBasedInputConstraints : IUserInputConstraints
	{
		private readonly Regex regex;
		private readonly MultiLanguageStringData message;
		private readonly int maxLength;

		public RegularExpressionBasedInputConstraints(string pattern, MultiLanguageStringData message, int maxLength)
		{
			this.regex = new Regex(pattern);
			this.message = message;
			this.maxLength = maxLength;
		}

		public char[] DeadCharacters
		{
			get { return new char[0]; }
		}

		public int MaxLength
		{
			get { return this.maxLength; }
		}

		public int DecimalPlaces
		{
			get { return 0; }
		}

		public Type CompatibleType(out object minValue, out object maxValue)
		{
			minValue = null;
			maxValue = null;
			return typeof(string);
		}

		public bool MatchAdvancedConstraints(string prevValue, string newValue, out string userMessage)
		{
			userMessage = null;
			if (this.regex.IsMatch(newValue ?? string.Empty))
			{
				return true;
			}
			userMessage = this.message != null ? this.message.ToString() : string.Empty;
			return false;
		}
	}
}
