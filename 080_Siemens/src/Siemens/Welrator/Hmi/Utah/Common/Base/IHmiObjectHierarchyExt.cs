namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A hierarchical collection whose rows open and close: the objects below an object are in it
	/// only while the object is expanded.
	/// </summary>
	public interface IHmiObjectHierarchyExt : IHmiObjectHierarchy
	{
		/// <summary>Whether the collections below the objects are added to the collection.</summary>
		bool AddSubCollections { get; set; }

		void CollapseAllRows();

		void ExpandAllRows();

		/// <summary>Closes the object's row; the number of rows that went away.</summary>
		int CollapseRow(IHmiObject hmiObject);

		/// <summary>Opens the object's row; the number of rows that came.</summary>
		int ExpandRow(IHmiObject hmiObject);

		bool HasChildCollection(IHmiObject hmiObject);
	}
}
