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

		/// <summary>The name of the changed property (of the arguments it creates).</summary>
		public string PropertyName
		{
			get { return (this.EventArgs as ObjectChangedEventArgs)?.PropertyName; }
		}

		/// <summary>The value of the property before the change.</summary>
		public object OldValue
		{
			get { return (this.EventArgs as ObjectChangedEventArgs)?.OldValue; }
		}
	}
}
