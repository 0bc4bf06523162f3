using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// A property row of the grid property view: the property's caption and value on the selected
	/// object, its dynamic and event settings, and the category row it hangs below.
	/// </summary>
	public class GridPropertyViewLine : IGridPropertyViewLine
	{
		private readonly PropertyDescriptor propertyDescriptor;

		public GridPropertyViewLine(PropertyDescriptor propertyDescriptor, object referringObject)
		{
			this.propertyDescriptor = propertyDescriptor;
			this.SelectedObject = referringObject;
		}

		public object SelectedObject { get; set; }

		public string Name
		{
			get { return this.propertyDescriptor.Name; }
		}

		/// <summary>The caption of the row.</summary>
		public string PropertyName
		{
			get { return this.propertyDescriptor.DisplayName; }
		}

		public object PropertyValue
		{
			get { return this.SelectedObject == null ? null : this.propertyDescriptor.GetValue(this.SelectedObject); }
			set { this.propertyDescriptor.SetValue(this.SelectedObject, value); }
		}

		/// <summary>The dynamic (tag or script) the property is made dynamic with; null for none.</summary>
		public object DynamicValue { get; set; }

		/// <summary>The function list of the event the row stands for; null for a property row.</summary>
		public object EventValue { get; set; }

		public string CategoryName
		{
			get { return this.propertyDescriptor.Category; }
		}

		/// <summary>The category row the property row hangs below.</summary>
		public object Parent { get; set; }
	}
}
