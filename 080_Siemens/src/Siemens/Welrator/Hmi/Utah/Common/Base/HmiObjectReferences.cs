using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The back or forward references of an HMI object: the handles of the objects that refer to it
	/// (or that it refers to), kept in the handle list of its persist object. Enumerating gives a
	/// <see cref="Reference"/> for each handle.
	/// </summary>
	public class HmiObjectReferences : IHmiObjectReferencesEx
	{
		private readonly HmiObject owner;
		private readonly bool forward;
		private IHmiObjectHandleList references = new HmiObjectHandleList();

		public HmiObjectReferences(HmiObject owner, bool forward)
		{
			this.owner = owner;
			this.forward = forward;
		}

		/// <summary>One reference: the handle of the referring (or referred) object.</summary>
		public class Reference
		{
			private readonly HmiObjectHandle handle;

			public Reference(HmiObjectHandle handle)
			{
				this.handle = handle;
			}

			public HmiObjectHandle Handle
			{
				get { return this.handle; }
			}
		}

		/// <summary>Whether these are the owner's forward references (else its back references).</summary>
		public bool IsForward
		{
			get { return this.forward; }
		}

		/// <summary>The handle list the references are kept in (the persist object's).</summary>
		public IHmiObjectHandleList References
		{
			get { return this.references; }
			set { this.references = value ?? new HmiObjectHandleList(); }
		}

		public IManagerHost ManagerHost
		{
			get { return this.owner.ManagerHost; }
		}

		public IHmiObjectHandleList GetReferencesByType(Type hmiType)
		{
			HmiObjectHandleList handles = new HmiObjectHandleList();
			foreach (HmiObjectHandle handle in this.references)
			{
				if (hmiType == null || handle.HmiTypeFullName == hmiType.FullName)
				{
					handles.Add(handle);
				}
			}
			return handles;
		}

		public bool Contains(HmiObjectHandle handle)
		{
			return this.references.Contains(handle);
		}

		public IList GetReferencingObjects(string hmiTypeFullName)
		{
			return this.GetReferencingObjects(hmiTypeFullName, null, false);
		}

		public IList GetReferencingObjects(Type hmiType)
		{
			return this.GetReferencingObjects(hmiType?.FullName, null, false);
		}

		public IList GetReferencingObjects(Type hmiType, bool returnBase)
		{
			return this.GetReferencingObjects(hmiType?.FullName, null, returnBase);
		}

		/// <summary>The objects of the handles of the type (resolved in the owner's project) the selector chooses.</summary>
		public IList GetReferencingObjects(string hmiTypeFullName, IHmiObjectMemberSelector selector, bool returnBase)
		{
			ArrayList objects = new ArrayList();
			IManagerHost managerHost = this.owner.ManagerHost;
			foreach (HmiObjectHandle handle in this.references)
			{
				if (handle.HmiTypeFullName == null || (hmiTypeFullName != null && handle.HmiTypeFullName != hmiTypeFullName))
				{
					continue;
				}
				IHmiObject referencing = returnBase ? handle.GetHmiBaseObject(managerHost) : handle.GetHmiObject(managerHost);
				if (referencing != null && (selector == null || selector.MatchesFilter(referencing.BaseHmiObject ?? referencing)))
				{
					objects.Add(referencing);
				}
			}
			return objects;
		}

		public HmiObjectHandle this[int index]
		{
			get { return (HmiObjectHandle)this.references[index]; }
		}

		public int Count
		{
			get { return this.references.Count; }
		}

		public bool Add(HmiObjectHandle handle)
		{
			if (this.references.Contains(handle))
			{
				return false;
			}
			this.references.Add(handle);
			return true;
		}

		public bool Remove(HmiObjectHandle handle)
		{
			int index = this.references.IndexOf(handle);
			if (index < 0)
			{
				return false;
			}
			this.references.RemoveAt(index);
			return true;
		}

		public IEnumerator GetEnumerator()
		{
			ArrayList entries = new ArrayList();
			foreach (HmiObjectHandle handle in this.references)
			{
				entries.Add(new Reference(handle));
			}
			return entries.GetEnumerator();
		}
	}
}
