using System;
using System.ComponentModel;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Describes a reference property whose value is an array of object handles (e.g. the objects
	/// a formatted text or an address refers to): reading and writing the handles of an object
	/// and whether they can be written. Derived classes say how.
	/// </summary>
	public abstract class HandleArrayReferenceInfo : IReferenceInfo
	{
		protected HandleArrayReferenceInfo(PropertyDescriptor property, Type referencedType)
		{
			this.Property = property;
			this.ReferencedType = referencedType;
		}

		public PropertyDescriptor Property { get; }

		/// <summary>
		/// The attributes of the reference (its property and referenced type), as derived classes
		/// read them.
		/// </summary>
		protected HandleArrayReferenceInfo attributes
		{
			get { return this; }
		}

		/// <summary>
		/// The type of the referred objects; null where any.
		/// </summary>
		public Type ReferencedType { get; }

		public bool IsReadOnly
		{
			get { return this.InternalGetIsReadOnly(); }
		}

		public HmiObjectHandle[] GetValues(IHmiObject o)
		{
			return this.InternalGetValues(o);
		}

		public void SetValues(IHmiObject o, HmiObjectHandle[] handles, BackRefHandling backRefHandling)
		{
			this.InternalSetValues(o, handles, backRefHandling);
		}

		protected abstract bool InternalGetIsReadOnly();

		protected abstract HmiObjectHandle[] InternalGetValues(IHmiObject o);

		protected abstract void InternalSetValues(IHmiObject o, HmiObjectHandle[] handles, BackRefHandling backRefHandling);
	}
}
