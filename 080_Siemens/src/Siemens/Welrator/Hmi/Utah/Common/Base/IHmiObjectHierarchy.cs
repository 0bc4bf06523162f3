namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A collection whose objects form a hierarchy (structure tags and their elements): the level
	/// and the parent of an object below the collection's parent.
	/// </summary>
	public interface IHmiObjectHierarchy
	{
		/// <summary>Whether the objects form a hierarchy at all.</summary>
		bool HasHierarchy { get; }

		/// <summary>Whether the collection shows the hierarchy (else its objects are flat).</summary>
		bool UseHierarchy { get; set; }

		int GetHierarchyLevel(HmiObjectHandle parent, IHmiObject hmiObject);

		/// <summary>The object the object hangs below; null at the top level.</summary>
		object GetParent(HmiObjectHandle parent, IHmiObject hmiObject);
	}
}
