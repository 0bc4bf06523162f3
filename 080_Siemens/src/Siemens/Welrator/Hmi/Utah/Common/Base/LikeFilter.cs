using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Chooses the objects whose property matches a pattern (SQL LIKE: % any text, _ one character;
	/// a pattern without them matches the values that start with it); case is ignored.
	/// </summary>
	public class LikeFilter : IMemberSelectorFilter
	{
		private readonly Regex regex;

		public LikeFilter(string propertyName, string pattern)
		{
			this.PropertyName = propertyName;
			this.Pattern = pattern ?? string.Empty;
			string like = this.Pattern.IndexOfAny(new[] { '%', '_' }) < 0 ? this.Pattern + "%" : this.Pattern;
			this.regex = new Regex("^" + Regex.Escape(like).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}

		public string PropertyName { get; }

		public string Pattern { get; }

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			if (hmiObject == null)
			{
				return false;
			}
			object value = TypeDescriptor.GetProperties(hmiObject)[this.PropertyName]?.GetValue(hmiObject);
			return value != null && this.regex.IsMatch(value.ToString());
		}

		public string GetFilterAsString()
		{
			return this.PropertyName + " LIKE '" + this.Pattern.Replace("'", "''") + "'";
		}

		public object Clone()
		{
			return new LikeFilter(this.PropertyName, this.Pattern);
		}
	}
}
