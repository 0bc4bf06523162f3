using System;

namespace Siemens.Welrator.Hmi.Utah.Text.TextImportExport
{
	/// <summary>
	/// The key of an exported text: its source text and the object that holds it (its location). Keys are
	/// ordered by source text, then by location, so the rows of one source text stand together.
	/// </summary>
	public class ExportParams : IComparable<ExportParams>, IComparable
	{
		private readonly string sourceText;
		private readonly string referenceHost;

		public ExportParams(string sourceText, string referenceHost)
		{
			this.sourceText = sourceText ?? string.Empty;
			this.referenceHost = referenceHost ?? string.Empty;
		}

		public string SourceText
		{
			get { return this.sourceText; }
		}

		/// <summary>The name of the object the text belongs to (empty where it is not known).</summary>
		public string ReferenceHost
		{
			get { return this.referenceHost; }
		}

		public int CompareTo(ExportParams other)
		{
			if (ReferenceEquals(other, null))
				return 1;
			int result = string.CompareOrdinal(this.sourceText, other.sourceText);
			return result != 0 ? result : string.CompareOrdinal(this.referenceHost, other.referenceHost);
		}

		int IComparable.CompareTo(object obj)
		{
			return CompareTo(obj as ExportParams);
		}

		public override bool Equals(object obj)
		{
			ExportParams other = obj as ExportParams;
			return other != null && CompareTo(other) == 0;
		}

		public override int GetHashCode()
		{
			return this.sourceText.GetHashCode() ^ this.referenceHost.GetHashCode();
		}
	}
}
