using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	/// <summary>
	/// The data behind a grid: its rows, columns and categories, each cell bound to a member of
	/// a row's object.
	/// </summary>
	public interface IViewData : IDisposable
	{
		IList CategoryList { get; }
		event MatrixChangedEventHandler MatrixChangedEvent;
		IAreaData RetrieveAreaData(AreaDescription areaDesc);
		IAreaData InsertRow(object startingRowIdent, bool directionFlag, object newRowIdent, CreationHints creationHints);
		IAreaData InsertColumn(string startingColumnIdent, bool directionFlag, string newColumnIdent);
		IAreaData InsertCategory(object startingCategoryIdent, bool directionFlag, object newCategoryIdent, object categoryDescriptor);
		void DeleteRows(object[] rowIdents);
		void DeleteColumns(string[] columnIdents);
		void DeleteCategory(object[] categoryIdents);
		bool ContainsColumn(string columnIdent);
		int GetRowCount();
		int IndexFromRow(object rowIdent);
		object RowFromIndex(int index);
		object GetParent(object rowIdent);
		int GetHierarchyLevel(object rowIdent);
		ObjectAttribute ObjectAttributeFactory(object refferedObject, string member);
	}
}
