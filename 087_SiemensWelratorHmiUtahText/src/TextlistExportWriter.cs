/*
 * Writes text list rows field by field in the fixed order of textlistProperties, taking values
 * from a name-to-text dictionary. Plain columns match by name, while indexed ones such as
 * "Entry[3]" go to their own writer methods. When headers are requested and the Excel writer has a
 * comment marker, the first Write call first emits file header lines and a localized column
 * header. A row that leaves any property unwritten throws after its line end is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Text;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Text;

public class TextlistExportWriter : ExportWriter
{
	public bool textlistHeaderWrited;

	public const string NamePropertyName = "Name";

	public const string ListRangePropertyName = "ListRange";

	public const string CommentPropertyName = "Comment";

	public const string ValuePropertyName = "Value";

	public const string EntryPropertyName = "Entry";

	public const string DefaultValuePropertyName = "Default";

	private readonly ExportWriter.PropertyWriteInfo[] textlistProperties;

	public TextlistExportWriter(TextWriter textWriter)
		: this(textWriter, writeHeaders: false)
	{
	}

	public TextlistExportWriter(TextWriter textWriter, bool writeHeaders)
		: base(textWriter, writeHeaders)
	{
		// This order is the column order of both the header and each row; the last two are indexer
		// columns, expanded to one column per matching key.
		textlistProperties = new ExportWriter.PropertyWriteInfo[6]
		{
			new ExportWriter.PropertyWriteInfo("Name", null),
			new ExportWriter.PropertyWriteInfo("ListRange", null),
			new ExportWriter.PropertyWriteInfo("Comment", null),
			new ExportWriter.PropertyWriteInfo("Value", null),
			new ExportWriter.PropertyWriteInfo("Entry", WriteItemTextValue, indexer: true),
			new ExportWriter.PropertyWriteInfo("FieldPseudoProperty", WriteFieldValue, indexer: true)
		};
	}

	/// <summary>
	/// Looks up "&lt;name&gt;_Name" in the resources and falls back to the raw name. For indexed
	/// names the trailing bracket part is split off and reattached, e.g. "Entry[3]" looks up
	/// "Entry_Name" and appends "[3]". Names containing "PseudoProperty" always use this class's
	/// resources.
	/// </summary>
	protected static string LocalizedPropertyName(string propertyName, ResourceManager resourceManager, bool indexed)
	{
		string localizedName = propertyName;
		if (propertyName != null)
		{
			string indexSuffix = string.Empty;
			if (propertyName.Contains("PseudoProperty"))
			{
				resourceManager = new ResourceManager(typeof(TextlistExportWriter));
			}
			if (indexed)
			{
				int bracketIndex = propertyName.LastIndexOf('[');
				if (bracketIndex > 0 && propertyName[propertyName.Length - 1] == ']')
				{
					indexSuffix = propertyName.Substring(bracketIndex, propertyName.Length - bracketIndex);
					propertyName = propertyName.Remove(bracketIndex);
				}
			}
			if (resourceManager != null)
			{
				string @string = resourceManager.GetString(propertyName + "_Name");
				if (@string != null)
				{
					localizedName = @string;
				}
			}
			localizedName += indexSuffix;
		}
		return localizedName;
	}

	protected void WriteHeaders(IDictionary<string, string> properties)
	{
		if (base.ExcelWriter.CommentLineMarker != null)
		{
			WriteFileHeader();
			WriteColumnHeader(properties);
		}
	}

	protected void WriteFileHeader()
	{
		if (base.ExcelWriter.CommentLineMarker != null)
		{
			IConfiguration configuration = UtahApplication.Configuration;
			if (configuration != null)
			{
				IVersionInfo versionInfo = configuration.VersionInfo;
				// Writes product and internal version, a localized general header, the local
				// export time and a fixed format marker; nothing is written without a
				// configuration.
				WriteCommentLine(" " + versionInfo.ProductName + " " + versionInfo.VersionStringInternal(true));
				ResourceManager resourceManager = new ResourceManager(GetType());
				WriteCommentLine(" " + resourceManager.GetString("ExportFileHeaderGeneral"));
				WriteCommentLine(" " + DateTime.Now.ToString());
				WriteCommentLine(" @V1.0.0");
			}
		}
	}

	/// <summary>
	/// Fixed columns always get a heading; indexer columns get one heading per key of the row
	/// passed to Write that matches them. Headings are tab-joined into one comment line between
	/// empty lines, and writeHeaders is cleared so later rows skip this.
	/// </summary>
	protected void WriteColumnHeader(IDictionary<string, string> properties)
	{
		if (base.ExcelWriter.CommentLineMarker == null)
		{
			return;
		}
		ResourceManager resourceManager = new ResourceManager(GetType());
		if (resourceManager != null)
		{
			ExportWriter.PropertyWriteInfo[] propertyWriteInfos = textlistProperties;
			StringBuilder stringBuilder = new StringBuilder();
			foreach (ExportWriter.PropertyWriteInfo propertyWriteInfo in propertyWriteInfos)
			{
				if (!propertyWriteInfo.Indexer)
				{
					if (stringBuilder.Length != 0)
					{
						stringBuilder.Append('\t');
					}
					stringBuilder.Append(LocalizedPropertyName(propertyWriteInfo.PropertyName, resourceManager, indexed: false));
					continue;
				}
				IList<string> matchingKeys = ContainsKey(properties, propertyWriteInfo);
				if (matchingKeys == null)
				{
					continue;
				}
				{
					foreach (string item in matchingKeys)
					{
						if (stringBuilder.Length != 0)
						{
							stringBuilder.Append('\t');
						}
						stringBuilder.Append(LocalizedPropertyName(item, resourceManager, indexed: true));
					}
					continue;
				}
			}
			WriteEmptyLine();
			WriteCommentLine(stringBuilder.ToString());
			WriteEmptyLine();
			writeHeaders = false;
		}
	}

	public void Write(IDictionary<string, string> properties)
	{
		if (properties == null)
		{
			throw new ArgumentException("Properties must not be null");
		}
		if (writeHeaders && base.ExcelWriter.CommentLineMarker != null)
		{
			WriteHeaders(properties);
		}
		else
		{
			textlistHeaderWrited = true;
		}
		currentFieldIndex = 0;
		// A copy, so removing written keys leaves the caller's dictionary intact and any leftovers
		// mark unwritten properties.
		IDictionary<string, string> dictionary = new Dictionary<string, string>(properties);
		ExportWriter.PropertyWriteInfo[] propertyWriteInfos = textlistProperties;
		foreach (ExportWriter.PropertyWriteInfo propertyWriteInfo in propertyWriteInfos)
		{
			// WriteValue is the default; a PropertyWriteInfo's own method, such as
			// WriteItemTextValue for entries, replaces it.
			ExportWriter.WritePropertyMethod writePropertyMethod = WriteValue;
			string value = null;
			IList<string> matchingKeys = ContainsKey(dictionary, propertyWriteInfo);
			if (matchingKeys == null)
			{
				continue;
			}
			foreach (string item in matchingKeys)
			{
				if (propertyWriteInfo.WritePropertyMethod != null)
				{
					writePropertyMethod = propertyWriteInfo.WritePropertyMethod;
				}
				value = dictionary[item];
				writePropertyMethod(item, value);
				dictionary.Remove(item);
			}
		}
		base.ExcelWriter.WriteEndOfLine();
		if (dictionary.Count > 0)
		{
			throw new ArgumentException("Not written properties");
		}
		// After the first complete row, or from the start when no header is written, entry texts are written as "key=text".
		textlistHeaderWrited = true;
	}

	/// <summary>
	/// Takes the index between the last '[' and a closing ']': "Entry[5]" with text "On" writes
	/// "5=On" once textlistHeaderWrited is set, and just "On" before. A name without such brackets
	/// writes nothing.
	/// </summary>
	private void WriteItemTextValue(string propertyName, string text)
	{
		int indexStart = propertyName.LastIndexOf('[') + 1;
		if (indexStart > 0 && propertyName[propertyName.Length - 1] == ']')
		{
			string arg = propertyName.Substring(indexStart, propertyName.Length - indexStart - 1);
			if (textlistHeaderWrited)
			{
				WriteValue(propertyName, $"{arg}={text}");
			}
			else
			{
				WriteValue(propertyName, text);
			}
		}
	}
}
