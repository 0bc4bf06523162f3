using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Creates the event arguments of an object event once, when the first listener needs them.
	/// </summary>
	public class HmiObjectEventArgsCreator
	{
		private readonly Func<EventArgs> create;
		private EventArgs eventArgs;

		public HmiObjectEventArgsCreator(Func<EventArgs> create)
		{
			this.create = create;
		}

		public EventArgs EventArgs
		{
			get
			{
				if (this.eventArgs == null && this.create != null)
				{
					this.eventArgs = this.create();
				}
				return this.eventArgs;
			}
		}
	}
}
