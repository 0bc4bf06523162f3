using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An event about one HMI object: the object and its handle.
	/// </summary>
	public class HmiObjectEventArgs : EventArgs
	{
		public HmiObjectEventArgs(IHmiObject hmiObject)
		{
			this.Object = hmiObject;
			this.Handle = hmiObject == null ? HmiObjectHandle.Empty : hmiObject.Handle;
			this.Context = hmiObject?.Context;
		}

		public HmiObjectEventArgs(IContext context, IHmiObject hmiObject)
			: this(hmiObject)
		{
			this.Context = context;
		}

		/// <summary>An event about an object known by its handle only (Object stays null).</summary>
		public HmiObjectEventArgs(IContext context, HmiObjectHandle handle)
		{
			this.Handle = handle;
			this.Context = context;
		}

		public IHmiObject Object { get; }
		public HmiObjectHandle Handle { get; }
		public IContext Context { get; }
	}
}
