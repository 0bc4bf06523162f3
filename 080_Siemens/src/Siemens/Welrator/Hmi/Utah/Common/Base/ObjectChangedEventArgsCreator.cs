using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Creates the arguments of an object's change event when the first listener needs them.
	/// </summary>
	public class ObjectChangedEventArgsCreator : HmiObjectEventArgsCreator
	{
		public ObjectChangedEventArgsCreator(Func<EventArgs> create) : base(create)
		{
		}
	}
}
