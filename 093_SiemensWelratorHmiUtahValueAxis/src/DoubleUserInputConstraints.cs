using System;
using System.Globalization;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.ValueAxis
{
	/// <summary>
	/// Input rules for a floating point value: its type, the range it must lie in, the decimal places
	/// shown and the greatest length typed in.
	/// </summary>
	public class DoubleUserInputConstraints : IUserInputConstraints
	{
		private readonly Type type;
		private readonly object minValue;
		private readonly object maxValue;
		private readonly int decimalPlaces;
		private readonly int maxLength;

		public DoubleUserInputConstraints(Type type, object minValue, object maxValue, int decimalPlaces, int maxLength)
		{
			this.type = type;
			this.minValue = minValue;
			this.maxValue = maxValue;
			this.decimalPlaces = decimalPlaces;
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
			get { return this.decimalPlaces; }
		}

		public Type CompatibleType(out object minValue, out object maxValue)
		{
			minValue = this.minValue;
			maxValue = this.maxValue;
			return this.type;
		}

		/// <summary>A value typed in must be a number of the range.</summary>
		public bool MatchAdvancedConstraints(string prevValue, string newValue, out string userMessage)
		{
			userMessage = null;
			if (string.IsNullOrEmpty(newValue))
			{
				return true;
			}
			double value;
			if (!double.TryParse(newValue, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
			{
				userMessage = newValue;
				return false;
			}
			if ((this.minValue != null && value < Convert.ToDouble(this.minValue, CultureInfo.InvariantCulture))
				|| (this.maxValue != null && value > Convert.ToDouble(this.maxValue, CultureInfo.InvariantCulture)))
			{
				userMessage = string.Format(CultureInfo.CurrentCulture, "{0} .. {1}", this.minValue, this.maxValue);
				return false;
			}
			return true;
		}
	}
}
