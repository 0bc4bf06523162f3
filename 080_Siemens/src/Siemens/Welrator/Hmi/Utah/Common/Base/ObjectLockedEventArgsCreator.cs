using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Creates the arguments of an object's lock event when the first listener needs them.
	/// </summary>
	public class ObjectLockedEventArgsCreator : HmiObjectEventArgsCreator
	{
		public ObjectLockedEventArgsCreator(Func<EventArgs> create) : base(create)
		{
		}
	}
}
