using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// A dynamic asks the property view to show one of its categories for an object.
	/// </summary>
	public class DynamicRequestToChangePropertySheetCategoryArgs : EventArgs
	{
		public HmiObjectHandle concernedObject;
		public string categoryName;

		public DynamicRequestToChangePropertySheetCategoryArgs(HmiObjectHandle concernedObject, string categoryName)
		{
			this.concernedObject = concernedObject;
			this.categoryName = categoryName;
		}
	}
}
