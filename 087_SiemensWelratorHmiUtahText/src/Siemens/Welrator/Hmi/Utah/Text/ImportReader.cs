using System;
using System.Collections.Generic;
using System.IO;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>Whether a row of an import file could be read.</summary>
	public enum ImportErrorType
	{
		None,
		BadLine
	}

	/// <summary>The value of a property read from a row of an import file.</summary>
	public class PropertyInfoValue
	{
		public PropertyInfoValue(object value)
		{
			this.Value = value;
		}

		public object Value { get; set; }
	}

	/// <summary>A row read: its line, whether it could be read, and its properties by name.</summary>
	public class ImportResult
	{
		public ImportResult(int lineNumber, ImportErrorType errorType, IDictionary<string, PropertyInfoValue> properties)
		{
			this.LineNumber = lineNumber;
			this.ErrorType = errorType;
			this.Properties = properties ?? new Dictionary<string, PropertyInfoValue>();
		}

		public int LineNumber { get; }

		public ImportErrorType ErrorType { get; }

		public IDictionary<string, PropertyInfoValue> Properties { get; }
	}

	/// <summary>
	/// Reads an import file row by row: its comment lines (the header with the column names among
	/// them) are skipped, and each other line gives a result with the properties of its columns.
	/// </summary>
	public abstract class ImportReader
	{
		protected readonly TextReader textReader;
		protected readonly ILogging logger;
		private int lineNumber;

		protected ImportReader(TextReader textReader, ILogging logger)
		{
			this.textReader = textReader ?? throw new ArgumentNullException(nameof(textReader));
			this.logger = logger;
		}

		/// <summary>The row read last.</summary>
		public ImportResult Result { get; private set; }

		/// <summary>Reads the next row; false at the end of the file.</summary>
		public bool Read()
		{
			string line;
			while ((line = this.textReader.ReadLine()) != null)
			{
				this.lineNumber++;
				if (line.Trim().Length == 0)
				{
					continue;
				}
				if (line.StartsWith(this.CommentLineMarker, StringComparison.Ordinal))
				{
					this.ReadCommentLine(line.Substring(this.CommentLineMarker.Length));
					continue;
				}
				this.Result = this.ReadLine(this.lineNumber, line);
				return true;
			}
			return false;
		}

		protected virtual string CommentLineMarker
		{
			get { return "//"; }
		}

		/// <summary>Takes what a comment line says (e.g. the column names).</summary>
		protected abstract void ReadCommentLine(string comment);

		protected abstract ImportResult ReadLine(int lineNumber, string line);
	}
}
