using System.Data;

namespace Siemens.Welrator.Hmi.Utah.Text.TextImportExport
{
	/// <summary>
	/// A sheet read from a translation file: the text type it belongs to (its sheet name), the
	/// language settings of its first row, and its rows of source text and translation.
	/// </summary>
	public class HmiWorkbook
	{
		public HmiWorkbook(string sheetName, string sourceSetting, string targetSetting, DataTable dataTable)
		{
			this.SheetName = sheetName;
			this.SourceSetting = sourceSetting;
			this.TargetSetting = targetSetting;
			this.DataTable = dataTable;
		}

		public string SheetName { get; }

		public string SourceSetting { get; }

		public string TargetSetting { get; }

		public DataTable DataTable { get; set; }
	}
}
