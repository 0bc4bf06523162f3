using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The values a property's list editor offers to pick from.
	/// </summary>
	public class ObjectPickerItems
	{
		private readonly ICollection pickerItems;

		public ObjectPickerItems(ICollection pickerItems)
		{
			this.pickerItems = pickerItems;
		}

		/// <summary>
		/// The values to pick from, in the order given.
		/// </summary>
		public ICollection PickerItems
		{
			get { return this.pickerItems; }
		}
	}
}
