/*
 * Reads and writes one named instance member of an object by reflection. A property is tried
 * first, then a public or non-public field. A null object or an empty member name reads as null
 * and writes nothing.
 */
using System.Reflection;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	/// <summary>
	/// A member of an object that a grid cell shows: read and written through reflection.
	/// </summary>
	public class ObjectAttribute
	{
		protected object referringObject;
		protected string memberName;

		public ObjectAttribute(object referringObject, string memberName)
		{
			this.referringObject = referringObject;
			this.memberName = memberName;
		}

		public object ReferringObject { get { return this.referringObject; } }

		public string MemberName { get { return this.memberName; } }

		public virtual object ReadAttribute()
		{
			if (this.referringObject == null || string.IsNullOrEmpty(this.memberName))
			{
				return null;
			}
			// Members of any visibility are found; with no such property, the lookup falls through
			// to fields.
			PropertyInfo property = this.referringObject.GetType().GetProperty(this.memberName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (property != null)
			{
				return property.GetValue(this.referringObject, null);
			}
			FieldInfo field = this.referringObject.GetType().GetField(this.memberName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			// With neither a property nor a field of that name, the read gives null, like a stored
			// null.
			return field?.GetValue(this.referringObject);
		}

		public virtual void WriteAttribute(object obj)
		{
			if (this.referringObject == null || string.IsNullOrEmpty(this.memberName))
			{
				return;
			}
			PropertyInfo property = this.referringObject.GetType().GetProperty(this.memberName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (property != null)
			{
				// A property without a setter makes SetValue throw, and the field lookup is not
				// tried.
				property.SetValue(this.referringObject, obj, null);
				return;
			}
			// With no matching field either, the write does nothing.
			this.referringObject.GetType().GetField(this.memberName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(this.referringObject, obj);
		}
	}
}
