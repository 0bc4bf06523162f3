/*
 * Holds the mutable name, width, visibility and column number of one table column. VarTableLayout
 * keeps one instance per column name, and VarTableLayoutDefinitions keeps the shared default
 * instances.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Layout
{
	internal class VarTableColumnSettings : IVarTableColumnSettings
	{
		private string m_Name;
		private bool m_Visible;
		private int m_ColumnNumber = -1;
		private int m_Width = -1;
		
		/// <summary>
		/// Leaves the column hidden with number and width at -1; ReadVarTableLayout overwrites all
		/// four fields from XML right after constructing it.
		/// </summary>
		public VarTableColumnSettings()
		{
			this.m_Name = string.Empty;
			this.m_ColumnNumber = -1;
			this.m_Width = -1;
			this.m_Visible = false;
		}
		
		public VarTableColumnSettings(string name, int number, int width, bool visible)
		{
			this.m_Name = name;
			this.m_ColumnNumber = number;
			this.m_Width = width;
			this.m_Visible = visible;
		}
		
		/// <summary>
		/// Copies each field, so CreateSettingFromDefault can hand out settings that callers change
		/// without altering the shared static defaults.
		/// </summary>
		public VarTableColumnSettings(VarTableColumnSettings columnSettings)
		{
			this.m_Name = columnSettings.Name;
			this.m_ColumnNumber = columnSettings.ColumnNumber;
			this.m_Width = columnSettings.Width;
			this.m_Visible = columnSettings.Visible;
		}
		
		public string Name
		{
			get { return this.m_Name; }
			set { this.m_Name = value; }
		}
		
		public int Width
		{
			get { return this.m_Width; }
			set { this.m_Width = value; }
		}
		
		public int ColumnNumber
		{
			get { return this.m_ColumnNumber; }
			set { this.m_ColumnNumber = value; }
		}
		
		public bool Visible
		{
			get { return this.m_Visible; }
			set { this.m_Visible = value; }
		}
	}
}
