using System;
using System.Collections.Generic;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The handlers an event of the event manager calls. Handlers of any delegate type are added
	/// and removed with + and -; each result is a new list, as with delegates.
	/// </summary>
	public sealed class EventTargets
	{
		private readonly List<Delegate> handlers;

		private EventTargets(List<Delegate> handlers)
		{
			this.handlers = handlers;
		}

		/// <summary>No handlers: what an event holds before any is added (its senders invoke it without a check).</summary>
		public static EventTargets Empty { get; } = new EventTargets(new List<Delegate>());

		public int Count { get { return this.handlers.Count; } }

		/// <summary>Calls the handlers in the order they were added.</summary>
		public void Invoke(object sender, EventArgs args)
		{
			foreach (Delegate handler in this.handlers.ToArray())
			{
				handler.DynamicInvoke(sender, args);
			}
		}

		/// <summary>The handlers as one event handler that calls them all.</summary>
		public static explicit operator EventHandler(EventTargets targets)
		{
			return targets == null ? null : new EventHandler(targets.Invoke);
		}

		public Delegate[] GetInvocationList()
		{
			return this.handlers.ToArray();
		}

		public static EventTargets operator +(EventTargets targets, Delegate handler)
		{
			List<Delegate> list = targets == null ? new List<Delegate>() : new List<Delegate>(targets.handlers);
			if (handler != null)
			{
				list.Add(handler);
			}
			return new EventTargets(list);
		}

		public static EventTargets operator -(EventTargets targets, Delegate handler)
		{
			if (targets == null)
			{
				return null;
			}
			List<Delegate> list = new List<Delegate>(targets.handlers);
			int index = list.FindLastIndex(d => handler != null && d.Method == handler.Method && Equals(d.Target, handler.Target));
			if (index >= 0)
			{
				list.RemoveAt(index);
			}
			return new EventTargets(list);
		}
	}
}
