using System.Globalization;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// A tag field of a text as the export writes its definition: "tag|name|display type|length|format pattern".
	/// </summary>
	public class TagFieldTextFragmentExt
	{
		private readonly TagFieldTextFragment fragment;
		private readonly string qualifiedTagName;

		public TagFieldTextFragmentExt(TagFieldTextFragment fragment, string qualifiedTagName)
		{
			this.fragment = fragment;
			this.qualifiedTagName = qualifiedTagName ?? string.Empty;
		}

		public string ToExportFormatWithPattern()
		{
			return string.Join("|", "tag", this.qualifiedTagName, this.fragment.DisplayType.ToString(),
				this.fragment.Length.ToString(CultureInfo.InvariantCulture), this.fragment.FormatPattern ?? string.Empty);
		}
	}
}
