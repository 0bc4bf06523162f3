using System;
using System.Globalization;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The constraints of a value of a simple type: the type, and the range it must lie in where one
	/// is given; a text that is no value of the type, or lies outside the range, is refused.
	/// </summary>
	public class BasicUserInputConstraints : IUserInputConstraints
	{
		private readonly Type type;
		private readonly object minValue;
		private readonly object maxValue;
		private readonly char[] deadCharacters = new char[0];
		private readonly int maxLength;

		public BasicUserInputConstraints(Type type)
			: this(type, null, null)
		{
		}

		/// <summary>Constraints of a text: the characters it may not hold and its greatest length.</summary>
		public BasicUserInputConstraints(char[] deadCharacters, int maxLength)
			: this(typeof(string))
		{
			this.deadCharacters = deadCharacters;
			this.maxLength = maxLength;
		}

		/// <summary>Constraints of a value of the type typed in with at most the length.</summary>
		public BasicUserInputConstraints(int maxLength, Type type)
			: this(type)
		{
			this.maxLength = maxLength;
		}

		public BasicUserInputConstraints(Type type, object minValue, object maxValue)
		{
			this.type = type;
			this.minValue = minValue;
			this.maxValue = maxValue;
		}

		public char[] DeadCharacters
		{
			get { return this.deadCharacters; }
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
			minValue = this.minValue;
			maxValue = this.maxValue;
			return this.type;
		}

		public bool MatchAdvancedConstraints(string prevValue, string newValue, out string userMessage)
		{
			userMessage = null;
			if (this.type == null || string.IsNullOrEmpty(newValue) || this.type == typeof(string))
			{
				return true;
			}
			try
			{
				IComparable value = (IComparable)Convert.ChangeType(newValue, this.type, CultureInfo.CurrentCulture);
				if ((this.minValue != null && value.CompareTo(Convert.ChangeType(this.minValue, this.type, CultureInfo.InvariantCulture)) < 0)
					|| (this.maxValue != null && value.CompareTo(Convert.ChangeType(this.maxValue, this.type, CultureInfo.InvariantCulture)) > 0))
				{
					userMessage = string.Format(CultureInfo.CurrentCulture, "{0} .. {1}", this.minValue, this.maxValue);
					return false;
				}
				return true;
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
			{
				userMessage = e.Message;
				return false;
			}
		}
	}
}
