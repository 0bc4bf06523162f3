using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// A dynamic of an object was switched on or off (projected): the object, the dynamic's
	/// internal name and whether it is now projected.
	/// </summary>
	public class DynamicEnabledChangedArgs : EventArgs
	{
		public HmiObjectHandle selectedObject;
		public string internalName;
		public bool projected;

		public DynamicEnabledChangedArgs(HmiObjectHandle selectedObject, string internalName, bool projected)
		{
			this.selectedObject = selectedObject;
			this.internalName = internalName;
			this.projected = projected;
		}
	}
}
