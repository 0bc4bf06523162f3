using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// The rules of a formatted text, read from the properties of the object that owns it: the names of
	/// the entries that hold its formats, maximal length, field types and nesting.
	/// </summary>
	public class FormattedTextConstraints : IFormattedTextConstraints
	{
		private readonly IHmiObject hmiObject;
		private readonly IPropertyAccess propertyAccess;
		private readonly string[] entryNames;
		private readonly bool isGlobalPropertyList;

		public FormattedTextConstraints(IHmiObject hmiObject, IPropertyAccess propertyAccess, string formatsEntry,
			string maxTextLengthEntry, bool isGlobalPropertyList, string fieldTypesEntry, string entry,
			string nestingDepthEntry, string isFormatPatternSupportedEntry, string isControlTagSupportedEntry)
		{
			this.hmiObject = hmiObject;
			this.propertyAccess = propertyAccess;
			this.isGlobalPropertyList = isGlobalPropertyList;
			this.entryNames = new string[] { formatsEntry, maxTextLengthEntry, fieldTypesEntry, entry,
				nestingDepthEntry, isFormatPatternSupportedEntry, isControlTagSupportedEntry };
		}
	}
}
