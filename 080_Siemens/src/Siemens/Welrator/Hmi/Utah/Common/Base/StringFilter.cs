using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A filter given as a condition of the database's query language ("Property = value", several
	/// joined by AND; =, &lt;&gt;, &lt;, &gt;, &lt;=, &gt;=). The objects are checked against it
	/// through their properties (true is 1, false 0; quoted values are texts).
	/// </summary>
	public class StringFilter : IMemberSelectorFilter
	{
		private static readonly Regex Comparison = new Regex(@"^\s*([\w.]+)\s*(<>|<=|>=|=|<|>)\s*(.+?)\s*$");

		public StringFilter(string condition)
		{
			this.Condition = condition ?? string.Empty;
		}

		public string Condition { get; }

		/// <summary>Whether the condition names the text (e.g. a property or value).</summary>
		public bool Contains(string text)
		{
			return this.Condition.IndexOf(text, StringComparison.Ordinal) >= 0;
		}

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			if (hmiObject == null)
			{
				return false;
			}
			foreach (string part in Regex.Split(this.Condition, @"\s+AND\s+", RegexOptions.IgnoreCase))
			{
				Match match = Comparison.Match(part.Trim().TrimStart('(').TrimEnd(')'));
				if (!match.Success)
				{
					continue;
				}
				object value = TypeDescriptor.GetProperties(hmiObject)[match.Groups[1].Value]?.GetValue(hmiObject);
				if (!Compare(value, match.Groups[2].Value, match.Groups[3].Value))
				{
					return false;
				}
			}
			return true;
		}

		public string GetFilterAsString()
		{
			return this.Condition;
		}

		public object Clone()
		{
			return new StringFilter(this.Condition);
		}

		private static bool Compare(object value, string op, string literal)
		{
			int result;
			if (value is DateTime date && literal.Length > 1 && literal[0] == '\'' && DateTime.TryParse(literal.Trim('\''), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime wanted))
			{
				// A date without a time of day stands for the day.
				result = (wanted.TimeOfDay == TimeSpan.Zero ? date.Date : date).CompareTo(wanted);
			}
			else if (literal.Length > 1 && literal[0] == '\'' && literal[literal.Length - 1] == '\'')
			{
				result = string.Compare(Convert.ToString(value, CultureInfo.InvariantCulture), literal.Substring(1, literal.Length - 2).Replace("''", "'"), StringComparison.OrdinalIgnoreCase);
			}
			else if (double.TryParse(literal, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
			{
				double actual = value is bool boolValue ? (boolValue ? 1 : 0) : value is Enum ? Convert.ToInt64(value) : value is IConvertible ? Convert.ToDouble(value, CultureInfo.InvariantCulture) : double.NaN;
				result = actual.CompareTo(number);
			}
			else
			{
				result = string.Compare(Convert.ToString(value, CultureInfo.InvariantCulture), literal, StringComparison.OrdinalIgnoreCase);
			}
			switch (op)
			{
				case "<>": return result != 0;
				case "<": return result < 0;
				case ">": return result > 0;
				case "<=": return result <= 0;
				case ">=": return result >= 0;
				default: return result == 0;
			}
		}
	}
}
