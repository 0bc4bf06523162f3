using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A collection of the objects of a collection model (e.g. a tag's child model, or a model filled
	/// by hand); objects are added by themselves or by their id.
	/// </summary>
	public class HmiObjectCollection2 : HmiObjectCollection, IList
	{
		public HmiObjectCollection2(ICollectionModel model)
			: this(model, false)
		{
		}

		public HmiObjectCollection2(ICollectionModel model, bool dynamic)
			: base((model as StaticCollectionModel)?.Manager as IHmiObjectManagerDataAccess, null, (model as StaticCollectionModel)?.MemberSelector, dynamic)
		{
			this.Model = model;
		}

		public ICollectionModel Model { get; }

		/// <summary>The adapter the model's rows are loaded through.</summary>
		public override HmiObjectCollectionAdapter Adapter
		{
			get { return (this.Model as Collections.StaticCollectionModel)?.Adapter; }
		}

		/// <summary>The model's objects (its rows hold objects or their handles).</summary>
		protected override IList LoadObjects(int start)
		{
			ArrayList objects = new ArrayList();
			if (this.Model != null)
			{
				for (int i = start; i < this.Model.Count; i++)
				{
					object row = this.Model[i];
					IHmiObject hmiObject = row as IHmiObject;
					if (hmiObject == null && row is HmiObjectHandle handle && this.Manager != null)
					{
						hmiObject = this.Manager.GetHmiObject(handle.Id);
					}
					if (hmiObject != null)
					{
						objects.Add(hmiObject);
					}
				}
			}
			return objects;
		}

		/// <summary>Adds an object, or the manager's object of an id.</summary>
		int IList.Add(object value)
		{
			if (value is Guid id)
			{
				value = this.Manager?.GetHmiObject(id);
				if (value == null)
				{
					return -1;
				}
			}
			return this.Add((IHmiObject)value);
		}
	}
}
