using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	/// <summary>
	/// How a new row is to be filled: the columns whose values are not to be set, and whether it
	/// comes from auto fill-out over several selected rows.
	/// </summary>
	public class CreationHints
	{
		public CreationHints(string[] unaffectedColumns, bool autoFillOut, bool multiRowsSelected)
		{
			this.UnaffectedColumns = unaffectedColumns == null ? null : new ArrayList(unaffectedColumns);
			this.AutoFillOut = autoFillOut;
			this.MultiRowsSelected = multiRowsSelected;
		}

		public ArrayList UnaffectedColumns { get; }

		public bool AutoFillOut { get; }

		public bool MultiRowsSelected { get; }
	}
}
