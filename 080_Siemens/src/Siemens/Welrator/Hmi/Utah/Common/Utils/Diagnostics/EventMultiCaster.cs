using System;
using System.Collections.Generic;


namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Diagnostics
{
	/// <summary>
	/// The listeners of one named event, called in the order they were added. Adding and removing
	/// may happen while the event is raised: a call works on the listeners of that moment.
	/// </summary>
	public class EventMultiCaster
	{
		private readonly string eventName;
		private readonly List<Delegate> listeners = new List<Delegate>();
		private readonly object sync = new object();

		public EventMultiCaster(string eventName)
		{
			this.eventName = eventName;
		}

		public string EventName
		{
			get { return this.eventName; }
		}

		public int Count
		{
			get { lock (this.sync) { return this.listeners.Count; } }
		}

		public void AddListener(Delegate listener)
		{
			if (listener == null)
			{
				return;
			}
			lock (this.sync)
			{
				this.listeners.Add(listener);
			}
		}

		public void RemoveListener(Delegate listener)
		{
			lock (this.sync)
			{
				this.listeners.Remove(listener);
			}
		}

		/// <summary>
		/// Calls every listener with the sender and the event arguments.
		/// </summary>
		public void Invoke(object sender, EventArgs args)
		{
			Delegate[] current;
			lock (this.sync)
			{
				current = this.listeners.ToArray();
			}
			foreach (Delegate listener in current)
			{
				try
				{
					listener.DynamicInvoke(sender, args);
				}
				catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
		}
	}
}
