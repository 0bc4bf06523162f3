using System;
using System.Text;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Database.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Represents a filter that is used to get/remove HmiObjects to/from the IHmiObjectCollection
	/// </summary>
	/// <remarks>
	/// On the one hand to get all returns with a certain ImagePath and on th other hand to remove all with a certain ImagePath
	/// </remarks>
	public class ImagePathFilter : IMemberSelectorFilter, ICloneable
	{
		/// <summary>
		/// Constructs the <see cref="ImagePathFilter"/> object.
		/// </summary>
		/// <param name="strValue">Value to filter after.</param>
		public ImagePathFilter(string strValue)
		{
			// Set given parameter
			this.stringValue = strValue;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>The cloned instance.</returns>
		public object Clone()
		{
			// Only the filter value is copied; the clone starts with no MemberSelector, so callers
			// must assign it again.
			return new ImagePathFilter(this.stringValue);
		}

		/// <summary>
		/// Get/Set the <see cref="IHmiObjectMemberSelector"/> that controls this filter
		/// </summary>
		public IHmiObjectMemberSelector MemberSelector
		{
			get
			{
				return this.memberSelector;
			}
			set
			{
				this.memberSelector = value;
			}
		}

		/// <summary>
		/// Returns if the filter settings apply to the object
		/// </summary>
		public bool MatchesFilter(IHmiObject hmiObject)
		{
			// Null objects and objects whose base object is not an IHmiImage never match.
			bool matches = false;
			if (hmiObject != null)
			{
				if (hmiObject.BaseHmiObject is IHmiImage)
				{
					// Comparison is ordinal and case-sensitive, so paths differing only in letter
					// case or separator style do not match, while the database filter from
					// GetFilterAsString may compare differently.
					matches = (((IHmiImage)hmiObject.BaseHmiObject).ImagePath == stringValue);
				}
			}
			return matches;
		}

		/// <summary>
		/// Transforms the filter condition object into a string that contains a valid database value.
		/// </summary>
		/// <returns>The string representation of the filter.</returns>
		public string GetFilterAsString()
		{
			StringBuilder result = new StringBuilder();
			// The value is quoted through SqlHelper so a path containing quotes still yields one
			// literal, e.g. ImagePath='C:\a.png'.
			result.AppendFormat("{0}={1}", propertyName, SqlHelper.QuoteSqlString(this.stringValue, false));
			return result.ToString();
		}

		const string propertyName = "ImagePath";
		private string stringValue = null;
		private IHmiObjectMemberSelector memberSelector = null;
	}
}
