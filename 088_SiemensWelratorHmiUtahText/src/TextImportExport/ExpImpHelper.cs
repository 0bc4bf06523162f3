using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;

using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Text.TextImportExport
{
	/// <summary>
	/// The settings and the file work of the text export and import: one file per text type (.xls
	/// workbook or .csv), whose first row holds the source and target language settings
	/// ("primary(sub) name") and whose further rows hold a source text and its translation, with
	/// marker rows where an export started or added texts. Also counts the errors and warnings and
	/// writes the messages to the output.
	/// </summary>
	public class ExpImpHelper
	{
		private const string CsvExtension = ".csv";
		private const string AllTextTypes = "$_AllOfTypA";
		private const string TextTypesStart = "$_TypA ";
		private const string TextTypesEnd = "$_End";
		private static readonly ResourceManager Resources = new ResourceManager(typeof(TextImExportClient));

		public ExpImpHelper()
		{
			this.ImportExcel = new List<HmiWorkbook>();
			this.ExportType = ".xls";
			this.PrimaryTextTypes = new StringCollection();
		}

		public int ErrorCount { get; set; }

		public int WarningCount { get; set; }

		/// <summary>The sheets read from the files.</summary>
		public List<HmiWorkbook> ImportExcel { get; }

		public bool IsImport { get; set; }

		/// <summary>The folder the export writes to.</summary>
		public string SelectPath { get; set; }

		/// <summary>The folder the import reads from.</summary>
		public string DocumentPath { get; set; }

		/// <summary>The file extension (.xls or .csv).</summary>
		public string ExportType { get; set; }

		public WriteType WriteType { get; set; }

		/// <summary>Whether the export names where each text is used.</summary>
		public bool UseLocation { get; set; }

		public CultureInfo SourceCultureInfo { get; set; }

		public CultureInfo TargetCultureInfo { get; set; }

		/// <summary>The text types of the texts.</summary>
		public StringCollection PrimaryTextTypes { get; set; }

		/// <summary>The text types chosen: "$_AllOfTypA", or "$_TypA " and the types one a line and "$_End".</summary>
		public string TextTypen { get; set; }

		/// <summary>The text of the message key with its arguments; the key and the arguments where the key has no text.</summary>
		public string CreateResultString(string key, params object[] args)
		{
			string format = null;
			try
			{
				format = Resources.GetString(key);
			}
			catch (MissingManifestResourceException)
			{
			}
			if (format == null)
			{
				return args == null || args.Length == 0 ? key : key + " " + string.Join(" ", args);
			}
			return args == null || args.Length == 0 ? format : string.Format(CultureInfo.CurrentCulture, format, args);
		}

		public void SendMessage(MessageLevels level, string message)
		{
			this.SendMessage(level, message, 1);
		}

		/// <summary>Writes the message to the output (categoryFlag 0: no category; else text import or export).</summary>
		public void SendMessage(MessageLevels level, string message, int categoryFlag)
		{
			if (!string.IsNullOrEmpty(message))
			{
				OutputViewCategory category = categoryFlag == 0 ? OutputViewCategory.None
					: this.IsImport ? OutputViewCategory.TextImport : OutputViewCategory.TextExport;
				ErrorService.AddMessage(this, OutputChannels.File, (int)category, level, message, string.Empty);
			}
		}

		/// <summary>The culture of the name (e.g. "de-DE"); null where there is none.</summary>
		public CultureInfo GetCultureInfo(string languageName)
		{
			if (string.IsNullOrWhiteSpace(languageName))
			{
				return null;
			}
			try
			{
				return new CultureInfo(languageName.Trim());
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		/// <summary>The text types chosen (TextTypen) out of the text types there are.</summary>
		public StringCollection GetTextTypesCollection(string textTypen, StringCollection primaryTextTypes)
		{
			StringCollection result = new StringCollection();
			if (primaryTextTypes == null)
			{
				return result;
			}
			if (string.IsNullOrEmpty(textTypen) || textTypen == AllTextTypes)
			{
				foreach (string type in primaryTextTypes)
				{
					result.Add(type);
				}
				return result;
			}
			string textTypeLines = textTypen.StartsWith(TextTypesStart, StringComparison.Ordinal) ? textTypen.Substring(TextTypesStart.Length) : textTypen;
			if (textTypeLines.EndsWith(TextTypesEnd, StringComparison.Ordinal))
			{
				textTypeLines = textTypeLines.Substring(0, textTypeLines.Length - TextTypesEnd.Length);
			}
			foreach (string type in textTypeLines.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (primaryTextTypes.Contains(type))
				{
					result.Add(type);
				}
			}
			return result;
		}

		/// <summary>Adds the culture's language to the texts' languages where they lack it.</summary>
		public void CheckCreateLanguage(ITextManager textManager, CultureInfo culture)
		{
			ILanguageManager languageManager = textManager?.LanguageManager;
			if (languageManager == null || culture == null)
			{
				return;
			}
			if (!languageManager.GetLanguageNames().Contains(culture.Name))
			{
				languageManager.CreateHmiObject(languageManager.FolderHandle, culture.Name);
			}
		}

		/// <summary>The translation of the source text in the sheet of the text type; null where it has none.</summary>
		public string GetTranslationText(string primaryTextType, string sourceText, string sourceCultureName)
		{
			HmiWorkbook workbook = this.ImportExcel.FirstOrDefault(x => x.SheetName == primaryTextType);
			if (workbook?.DataTable == null)
			{
				return null;
			}
			foreach (DataRow row in workbook.DataTable.Rows)
			{
				if (row[0].ToString() == sourceText)
				{
					string translation = row[1].ToString();
					return translation.Length == 0 ? null : translation;
				}
			}
			return null;
		}

		/// <summary>
		/// Parses "source;target..." settings ("primary(sub) name" each) into cultures; null where a
		/// setting names no culture.
		/// </summary>
		public void GetSourceAndTargetCultures(string settings, out CultureInfo sourceCulture, out List<CultureInfo> targetCultures)
		{
			string[] parts = (settings ?? string.Empty).Split(';');
			sourceCulture = CultureOfSetting(parts[0]);
			targetCultures = new List<CultureInfo>();
			for (int i = 1; i < parts.Length; i++)
			{
				targetCultures.Add(CultureOfSetting(parts[i]));
			}
		}

		/// <summary>
		/// Reads the file of the text type: keeps each sheet in ImportExcel and returns the language
		/// settings "source;target..." (the source of the first sheet, a target per sheet).
		/// </summary>
		public string CreateExcelData(string name, string fileFullPath, out string sourceLanguage, out List<string> targetLanguages)
		{
			targetLanguages = new List<string>();
			sourceLanguage = string.Empty;
			List<HmiWorkbook> sheets = ReadFile(name, fileFullPath);
			this.ImportExcel.RemoveAll(x => x.SheetName == name);
			foreach (HmiWorkbook sheet in sheets)
			{
				if (sourceLanguage.Length == 0)
				{
					sourceLanguage = sheet.SourceSetting;
				}
				targetLanguages.Add(sheet.TargetSetting);
			}
			if (sheets.Count != 0)
			{
				this.ImportExcel.Add(sheets[0]);
			}
			return string.Join(";", new[] { sourceLanguage }.Concat(targetLanguages));
		}

		/// <summary>Reads sheet number index (from 1) of the file into ImportExcel under the name.</summary>
		public void CreateNewTable(string name, string fileFullPath, int index)
		{
			List<HmiWorkbook> sheets = ReadFile(name, fileFullPath);
			this.ImportExcel.RemoveAll(x => x.SheetName == name);
			if (index >= 1 && index <= sheets.Count)
			{
				this.ImportExcel.Add(sheets[index - 1]);
			}
		}

		/// <summary>The table an export fills: source and target column, and the settings as its first row.</summary>
		public DataTable CreateTemplateTable(string type, string settings, string exportType)
		{
			DataTable table = new DataTable(type);
			table.Columns.Add("Source", typeof(string));
			table.Columns.Add("Target", typeof(string));
			// Where the text is used (the dialog fills it where the export names the locations).
			table.Columns.Add("Location", typeof(string));
			string[] parts = (settings ?? string.Empty).Split(';');
			table.ExtendedProperties["SourceSetting"] = parts[0];
			table.ExtendedProperties["TargetSetting"] = parts.Length > 1 ? parts[1] : string.Empty;
			table.ExtendedProperties["ExportType"] = exportType;
			return table;
		}

		/// <summary>Writes the table as the file (a workbook with one sheet, or comma separated values).</summary>
		public void NPOICreateTable(DataTable table, string type, string fileFullPath)
		{
			string sourceSetting = table.ExtendedProperties["SourceSetting"] as string ?? string.Empty;
			string targetSetting = table.ExtendedProperties["TargetSetting"] as string ?? string.Empty;
			if (string.Equals(Path.GetExtension(fileFullPath), CsvExtension, StringComparison.OrdinalIgnoreCase))
			{
				using (StreamWriter writer = new StreamWriter(fileFullPath, false, Encoding.UTF8))
				{
					writer.WriteLine(CsvLine(sourceSetting, targetSetting));
					foreach (DataRow row in table.Rows)
					{
						writer.WriteLine(CsvLine(row[0].ToString(), row[1].ToString()) + (table.Columns.Count > 2 && row[2].ToString().Length != 0 ? "," + Quote(row[2].ToString()) : string.Empty));
					}
				}
				return;
			}
			HSSFWorkbook workbook = new HSSFWorkbook();
			ISheet sheet = workbook.CreateSheet(type);
			IRow first = sheet.CreateRow(0);
			first.CreateCell(0).SetCellValue(sourceSetting);
			first.CreateCell(1).SetCellValue(targetSetting);
			for (int i = 0; i < table.Rows.Count; i++)
			{
				IRow row = sheet.CreateRow(i + 1);
				row.CreateCell(0).SetCellValue(table.Rows[i][0].ToString());
				row.CreateCell(1).SetCellValue(table.Rows[i][1].ToString());
				if (table.Columns.Count > 2 && table.Rows[i][2].ToString().Length != 0)
				{
					row.CreateCell(2).SetCellValue(table.Rows[i][2].ToString());
				}
			}
			using (FileStream stream = new FileStream(fileFullPath, FileMode.Create, FileAccess.Write))
			{
				workbook.Write(stream);
			}
		}

		/// <summary>Whether the row is the start marker (kind 0) or an add marker (kind 1) of an export.</summary>
		public bool IsExportLine(string source, int kind)
		{
			string marker = this.CreateResultString((kind == 0 ? TextTranslationEnum.ExportStart : TextTranslationEnum.ExportAdd).ToString());
			return source != null && marker.Length != 0 && source.StartsWith(marker, StringComparison.Ordinal);
		}

		/// <summary>The rows of the sheet that carry translations: without marker rows and rows marked to be left out.</summary>
		public DataTable CheckImportFile(DataTable table, string fileFullPath)
		{
			if (table == null)
			{
				return null;
			}
			DataTable result = table.Clone();
			foreach (DataRow row in table.Rows)
			{
				string source = row[0].ToString();
				string target = row[1].ToString();
				if (source.Length == 0 || this.IsExportLine(source, 0) || this.IsExportLine(source, 1) || target == "$_ignore")
				{
					continue;
				}
				result.Rows.Add(source, target);
			}
			return result;
		}

		private static CultureInfo CultureOfSetting(string setting)
		{
			string text = (setting ?? string.Empty).Trim();
			int open = text.IndexOf('(');
			int close = text.IndexOf(')');
			if (open <= 0 || close <= open
				|| !int.TryParse(text.Substring(0, open), NumberStyles.Integer, CultureInfo.InvariantCulture, out int primary)
				|| !int.TryParse(text.Substring(open + 1, close - open - 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int sub))
			{
				return null;
			}
			try
			{
				CultureInfo culture = new CultureInfo((sub << 10) | primary);
				return culture.LCID == CultureInfo.InvariantCulture.LCID ? null : culture;
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		private static List<HmiWorkbook> ReadFile(string name, string fileFullPath)
		{
			List<HmiWorkbook> sheets = new List<HmiWorkbook>();
			if (string.Equals(Path.GetExtension(fileFullPath), CsvExtension, StringComparison.OrdinalIgnoreCase))
			{
				List<string[]> lines = File.ReadAllLines(fileFullPath, Encoding.UTF8).Select(ParseCsvLine).ToList();
				DataTable table = NewTable(name);
				for (int i = 1; i < lines.Count; i++)
				{
					table.Rows.Add(Cell(lines[i], 0), Cell(lines[i], 1));
				}
				sheets.Add(new HmiWorkbook(name, lines.Count > 0 ? Cell(lines[0], 0) : string.Empty, lines.Count > 0 ? Cell(lines[0], 1) : string.Empty, table));
				return sheets;
			}
			using (FileStream stream = new FileStream(fileFullPath, FileMode.Open, FileAccess.Read))
			{
				HSSFWorkbook workbook = new HSSFWorkbook(stream);
				for (int s = 0; s < workbook.NumberOfSheets; s++)
				{
					ISheet sheet = workbook.GetSheetAt(s);
					IRow first = sheet.GetRow(0);
					DataTable table = NewTable(name);
					for (int r = 1; r <= sheet.LastRowNum; r++)
					{
						IRow row = sheet.GetRow(r);
						table.Rows.Add(row?.GetCell(0)?.ToString() ?? string.Empty, row?.GetCell(1)?.ToString() ?? string.Empty);
					}
					sheets.Add(new HmiWorkbook(name, first?.GetCell(0)?.ToString() ?? string.Empty, first?.GetCell(1)?.ToString() ?? string.Empty, table));
				}
			}
			return sheets;
		}

		private static DataTable NewTable(string name)
		{
			DataTable table = new DataTable(name);
			table.Columns.Add("Source", typeof(string));
			table.Columns.Add("Target", typeof(string));
			return table;
		}

		private static string Cell(string[] cells, int index)
		{
			return index < cells.Length ? cells[index] : string.Empty;
		}

		private static string CsvLine(string source, string target)
		{
			return Quote(source) + "," + Quote(target);
		}

		private static string Quote(string value)
		{
			value = value ?? string.Empty;
			return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
		}

		private static string[] ParseCsvLine(string line)
		{
			List<string> cells = new List<string>();
			StringBuilder cell = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (quoted)
				{
					if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
					{
						cell.Append('"');
						i++;
					}
					else if (c == '"')
					{
						quoted = false;
					}
					else
					{
						cell.Append(c);
					}
				}
				else if (c == '"')
				{
					quoted = true;
				}
				else if (c == ',')
				{
					cells.Add(cell.ToString());
					cell.Length = 0;
				}
				else
				{
					cell.Append(c);
				}
			}
			cells.Add(cell.ToString());
			return cells.ToArray();
		}
	}
}
