namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The persisted properties of an HMI object.
	/// </summary>
	public interface IHmiPersistObject
	{
		/// <summary>A persisted property by its name; null where it was never set.</summary>
		object this[string name] { get; set; }
		string Name { get; set; }
		System.Type HmiType { get; set; }
		IHmiObjectHandleList BackReferences { get; set; }
		IHmiObjectHandleList ForwardReferences { get; set; }
		/// <summary>Drops the properties kept beyond the persisted ones.</summary>
		void FreeAdditionalProperties();
		/// <summary>Whether a property of the name is stored.</summary>
		bool Contains(object key);
		/// <summary>The handle of the object's parent.</summary>
		HmiObjectHandle Parent { get; }
		/// <summary>Whether the data was migrated from an older version (the hierarchy is rebuilt).</summary>
		bool IsMigrated { get; }
	}
}
