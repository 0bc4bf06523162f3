using System;
using System.Collections;
using System.Reflection;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Database;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>Whether a manager numbers its objects.</summary>
	public enum State
	{
		Inactive,
		Active
	}

	/// <summary>
	/// Numbers the objects of a manager whose class names a number field (NumberFieldNameAttribute):
	/// a new object gets the next free number of its folder from the database name service; a
	/// deleted object gives its number back and gets a free one again where it comes back.
	/// </summary>
	internal class NumberPropertyHandler : IDisposable
	{
		private NameCrazyHmiObjectManager manager;
		private readonly NumberFieldNameAttribute numberFieldName;

		public NumberPropertyHandler(NameCrazyHmiObjectManager manager)
		{
			this.manager = manager;
			this.numberFieldName = manager.GetType().GetCustomAttribute<NumberFieldNameAttribute>(true);
		}

		/// <summary>Active where the manager's class names a number field.</summary>
		public State StateOfNumberFieldNameAttribute
		{
			get { return this.numberFieldName != null && this.manager != null ? State.Active : State.Inactive; }
		}

		/// <summary>The name service of the manager's project; null before it is attached.</summary>
		public IDatabaseNameService DatabaseNameService
		{
			get { return this.manager?.Context?.GetService(typeof(IDatabaseNameService)) as IDatabaseNameService; }
		}

		/// <summary>Puts the next free number of the folder into the creation data under the property name.</summary>
		public void GetNewProperty(HmiObjectHandle parent, ref IDictionary initData, string propertyName)
		{
			IDatabaseNameService nameService = this.DatabaseNameService;
			if (nameService == null || this.numberFieldName == null)
			{
				return;
			}
			object number = nameService.CreateHmiProperty(this.manager.HmiType, this.numberFieldName.PropertyName, 1, 1, 1, new Guid[] { parent.Id }.GetEnumerator());
			if (initData == null)
			{
				initData = new Hashtable();
			}
			initData[propertyName] = number;
		}

		/// <summary>Gives the number of the deleted object back to its folder.</summary>
		public void HandleDelete(IHmiObject hmiObject, string propertyName)
		{
			IDatabaseNameService nameService = this.DatabaseNameService;
			long? number = this.NumberOf(hmiObject);
			if (nameService != null && number.HasValue)
			{
				nameService.FreeHmiProperty(this.manager.HmiType, this.numberFieldName.PropertyName, number.Value, new Guid[] { hmiObject.Parent.Id }.GetEnumerator());
			}
		}

		/// <summary>Gives the object that comes back a number again: its own where it is still free, else the next free one.</summary>
		public void HandleUnDelete(IHmiObject hmiObject, string propertyName)
		{
			IDatabaseNameService nameService = this.DatabaseNameService;
			long? number = this.NumberOf(hmiObject);
			if (nameService == null || !number.HasValue)
			{
				return;
			}
			IEnumerator folders = new Guid[] { hmiObject.Parent.Id }.GetEnumerator();
			if (nameService.ExistHmiProperty(this.manager.HmiType, this.numberFieldName.PropertyName, number.Value, folders) > 0)
			{
				object free = nameService.CreateHmiProperty(this.manager.HmiType, this.numberFieldName.PropertyName, 1, 1, 1, new Guid[] { hmiObject.Parent.Id }.GetEnumerator());
				(hmiObject as IPropertyAccess)?.SetProperty(this.numberFieldName.PropertyName, free);
			}
		}

		public void Dispose()
		{
			this.manager = null;
		}

		private long? NumberOf(IHmiObject hmiObject)
		{
			if (this.numberFieldName == null || !(hmiObject is IPropertyAccess access))
			{
				return null;
			}
			object value = access.GetProperty(this.numberFieldName.PropertyName, out PropertyResults result);
			return value is IConvertible ? Convert.ToInt64(value) : (long?)null;
		}
	}
}
