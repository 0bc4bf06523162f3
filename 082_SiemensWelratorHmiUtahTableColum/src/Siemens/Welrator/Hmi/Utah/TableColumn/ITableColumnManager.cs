using System;

namespace Siemens.Welrator.Hmi.Utah.TableColumn
{
	/// <summary>The manager of the table views' columns.</summary>
	public interface ITableColumnManager
	{
		/// <summary>The names of the column's settings that differ from the defaults (empty where none does).</summary>
		string GetChangedPropertyString(IHmiTableColumn tableColumn);
	}
}
