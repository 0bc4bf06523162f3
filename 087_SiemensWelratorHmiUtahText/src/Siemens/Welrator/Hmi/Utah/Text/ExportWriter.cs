using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Writes the rows of an export file (a tab separated value per property) with its header of
	/// comment lines; a property that is indexed ("Entry[de-DE]") takes a column per index.
	/// </summary>
	public class ExportWriter
	{
		public delegate void WritePropertyMethod(string propertyName, string value);

		protected bool writeHeaders;
		protected int currentFieldIndex;
		private readonly SeparatedValueWriter excelWriter;

		public ExportWriter(TextWriter textWriter, bool writeHeaders)
		{
			this.excelWriter = new SeparatedValueWriter(textWriter);
			this.writeHeaders = writeHeaders;
		}

		/// <summary>The writer of the values (already escaped where they need it).</summary>
		protected SeparatedValueWriter ExcelWriter
		{
			get { return this.excelWriter; }
		}

		protected void WriteCommentLine(string comment)
		{
			this.excelWriter.WriteCommentLine(comment);
		}

		protected void WriteEmptyLine()
		{
			this.excelWriter.WriteEmptyLine();
		}

		/// <summary>Writes the value in the row's next column.</summary>
		protected void WriteValue(string propertyName, string value)
		{
			this.excelWriter.WriteRawValue(value);
			this.currentFieldIndex++;
		}

		/// <summary>Writes the definition of a field of the texts (a pseudo property) in the row's next column.</summary>
		protected void WriteFieldValue(string propertyName, string value)
		{
			this.WriteValue(propertyName, value);
		}

		/// <summary>The keys of the properties the column info stands for (its indexed keys, sorted); null where there are none.</summary>
		protected static IList<string> ContainsKey(IDictionary<string, string> properties, PropertyWriteInfo info)
		{
			if (!info.Indexer)
			{
				return properties.ContainsKey(info.PropertyName) ? new List<string> { info.PropertyName } : null;
			}
			List<string> keys = properties.Keys
				.Where(key => key.StartsWith(info.PropertyName + "[", StringComparison.Ordinal) && key.EndsWith("]", StringComparison.Ordinal))
				.OrderBy(key => key, StringComparer.Ordinal)
				.ToList();
			return keys.Count == 0 ? null : keys;
		}

		/// <summary>A column of the file: the property, how its value is written, and whether it is indexed.</summary>
		public class PropertyWriteInfo
		{
			public PropertyWriteInfo(string propertyName, WritePropertyMethod writePropertyMethod, bool indexer = false)
			{
				this.PropertyName = propertyName;
				this.WritePropertyMethod = writePropertyMethod;
				this.Indexer = indexer;
			}

			public string PropertyName { get; }

			public WritePropertyMethod WritePropertyMethod { get; }

			public bool Indexer { get; }
		}
	}
}
