using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// A dynamic (animation or event script) of an object was added, changed or removed; the new
	/// dynamic object, null where it was removed.
	/// </summary>
	public class DynamicChangedArgs : EventArgs
	{
		public DynamicChangedArgs(object newDynamicObject)
		{
			this.NewDynamicObject = newDynamicObject;
		}

		public object NewDynamicObject { get; }
	}
}
