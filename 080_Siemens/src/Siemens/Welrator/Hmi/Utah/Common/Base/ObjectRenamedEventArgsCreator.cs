using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Creates the arguments of an object's rename event when the first listener needs them.
	/// </summary>
	public class ObjectRenamedEventArgsCreator : HmiObjectEventArgsCreator
	{
		public ObjectRenamedEventArgsCreator(Func<EventArgs> create) : base(create)
		{
		}
	}
}
