using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Names an HMI object by its type name and id; the object itself is fetched through the
	/// manager that the context's manager host holds for that type.
	/// </summary>
	[Serializable]
	public struct HmiObjectHandle
	{
		public static readonly HmiObjectHandle Empty = new HmiObjectHandle((string)null, Guid.Empty);

		private readonly string hmiType;
		private readonly Guid id;

		public HmiObjectHandle(string hmiType, Guid id)
		{
			this.hmiType = hmiType;
			this.id = id;
		}

		public HmiObjectHandle(Type hmiType, Guid id) : this(hmiType?.FullName, id) { }

		/// <summary>A handle naming only a type (no object yet).</summary>
		public HmiObjectHandle(Type hmiType) : this(hmiType, Guid.Empty) { }

		/// <summary>The type of the object (resolved from its full name); null for an empty handle.</summary>
		public Type HmiType { get { return this.hmiType == null ? null : TypeResolver.Resolve(this.hmiType); } }

		/// <summary>The full name of the type of the object.</summary>
		public string HmiTypeFullName { get { return this.hmiType; } }

		public Guid Id { get { return this.id; } }

		/// <summary>Makes the handle (a field of the owner) refer to the object of the new handle.</summary>
		public void SetReference(object owner, HmiObjectHandle value)
		{
			this = value;
		}

		public bool IsEmpty { get { return this.id == Guid.Empty; } }

		public IHmiObject GetHmiBaseObject(IManagerHost managerHost)
		{
			if (this.IsEmpty || managerHost == null)
			{
				return null;
			}
			return this.GetHmiBaseObject(managerHost[this.hmiType]);
		}

		public IHmiObject GetHmiBaseObject(IContext context)
		{
			return context == null ? null : this.GetHmiBaseObject(context.GetService(typeof(IManagerHost)) as IManagerHost);
		}

		public IHmiObject GetHmiBaseObject(IHmiObjects manager)
		{
			return (this.IsEmpty || manager == null) ? null : manager.GetHmiObject(this.id);
		}

		/// <summary>The object as callers see it: its proxy where it has one.</summary>
		public IHmiObject GetHmiObject(IManagerHost managerHost)
		{
			return ProxyOf(this.GetHmiBaseObject(managerHost));
		}

		public IHmiObject GetHmiObject(IContext context)
		{
			return ProxyOf(this.GetHmiBaseObject(context));
		}

		public IHmiObject GetHmiObject(IHmiObjects manager)
		{
			return ProxyOf(this.GetHmiBaseObject(manager));
		}

		private static IHmiObject ProxyOf(IHmiObject hmiObject)
		{
			return hmiObject == null ? null : (hmiObject.Proxy ?? hmiObject);
		}

		public override bool Equals(object obj)
		{
			return obj is HmiObjectHandle other && other.id == this.id;
		}

		public override int GetHashCode()
		{
			return this.id.GetHashCode();
		}

		public static bool operator ==(HmiObjectHandle left, HmiObjectHandle right)
		{
			return left.id == right.id;
		}

		public static bool operator !=(HmiObjectHandle left, HmiObjectHandle right)
		{
			return left.id != right.id;
		}

		public override string ToString()
		{
			return this.hmiType + ":" + this.id;
		}
	}
}
