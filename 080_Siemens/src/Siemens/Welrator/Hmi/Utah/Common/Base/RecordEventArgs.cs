using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The event arguments a delayed event collected while it waited, handed on together.
	/// </summary>
	public class RecordEventArgs : EventArgs
	{
		private readonly IList args;

		public RecordEventArgs(IList args)
		{
			this.args = args;
		}

		/// <summary>
		/// The recorded event arguments, oldest first.
		/// </summary>
		public IList Args
		{
			get { return this.args; }
		}
	}
}
