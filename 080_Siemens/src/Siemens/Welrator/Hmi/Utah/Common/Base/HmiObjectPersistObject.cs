/*
 * Keeps an HMI object's persisted properties in a Hashtable keyed by name, with typed properties
 * over fixed keys and the explicit interface indexer reaching any key. FreeAdditionalProperties
 * removes every key not in BaseKeys, so the type, name, id, parent and reference lists survive it.
 */
using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The persisted properties of an HMI object, by name. The base keys (type, name, id, parent)
	/// stay when the additional properties are freed.
	/// </summary>
	[Serializable]
	public class HmiObjectPersistObject : Hashtable, IHmiPersistObject
	{
		/// <summary>
		/// The keys that FreeAdditionalProperties keeps; IsMigrated is not among them, so it reads
		/// false after freeing.
		/// </summary>
		private static readonly string[] BaseKeys = { "HmiType", "Name", "Id", "Parent", "BackReferences", "ForwardReferences" };

		public HmiObjectPersistObject()
		{
		}

		public HmiObjectPersistObject(Type hmiType)
		{
			this["HmiType"] = hmiType;
		}

		public Type HmiType
		{
			get { return this["HmiType"] as Type; }
			set { this["HmiType"] = value; }
		}

		public IHmiObjectHandleList BackReferences
		{
			get { return this["BackReferences"] as IHmiObjectHandleList; }
			set { this["BackReferences"] = value; }
		}

		public IHmiObjectHandleList ForwardReferences
		{
			get { return this["ForwardReferences"] as IHmiObjectHandleList; }
			set { this["ForwardReferences"] = value; }
		}

		public HmiObjectHandle Parent
		{
			// A missing or non-handle Parent entry reads as HmiObjectHandle.Empty rather than
			// null.
			get { return this["Parent"] is HmiObjectHandle parent ? parent : HmiObjectHandle.Empty; }
		}

		public bool IsMigrated
		{
			get { return this["IsMigrated"] is bool migrated && migrated; }
		}

		public string Name
		{
			get { return this["Name"] as string; }
			set { this["Name"] = value; }
		}

		object IHmiPersistObject.this[string name]
		{
			get { return base[name]; }
			set { base[name] = value; }
		}

		public void FreeAdditionalProperties()
		{
			// The keys are copied first because removing from a Hashtable while enumerating its
			// Keys would throw.
			foreach (object key in new ArrayList(this.Keys))
			{
				if (Array.IndexOf(BaseKeys, key as string) < 0)
				{
					this.Remove(key);
				}
			}
		}
	}
}
