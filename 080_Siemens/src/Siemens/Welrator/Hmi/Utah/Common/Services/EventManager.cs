using System;
using System.Collections.Generic;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The named events of a context (its IEventManager service): handlers are added to an event's
	/// targets by name, and whoever sends the event invokes its targets. The indexer creates an event
	/// on first request, as its callers add handlers without a check. A delayed event (handlers of
	/// RecordDelayEventHandler, which receive the recorded calls) is an event of its own under its name.
	/// </summary>
	public class EventManager : IEventManager
	{
		private readonly Dictionary<string, Event> events = new Dictionary<string, Event>();
		private readonly Dictionary<string, Event> delayedEvents = new Dictionary<string, Event>();

		public IEvent this[string name]
		{
			get { return this.GetEvent(name, true); }
		}

		public IEvent GetEvent(string name)
		{
			return this.GetEvent(name, true);
		}

		public IEvent GetEvent(string name, bool create)
		{
			return this.GetEvent(name, create, EventPromoteFlags.None);
		}

		/// <summary>The event of the name; null where it doesn't exist and is not to be created.</summary>
		public IEvent GetEvent(string name, bool create, EventPromoteFlags promoteFlags)
		{
			return Get(this.events, name, create, promoteFlags, 0);
		}

		public IEvent GetDelayedEvent(string name, int delay, EventPromoteFlags promoteFlags, bool create)
		{
			return Get(this.delayedEvents, name, create, promoteFlags, delay);
		}

		private static IEvent Get(Dictionary<string, Event> table, string name, bool create, EventPromoteFlags promoteFlags, int delay)
		{
			if (!table.TryGetValue(name, out Event found) && create)
			{
				found = new Event(name, promoteFlags, delay);
				table.Add(name, found);
			}
			return found;
		}

		/// <summary>A named event and the handlers it calls.</summary>
		private sealed class Event : IEvent
		{
			public Event(string name, EventPromoteFlags promoteFlags, int delay)
			{
				this.Name = name;
				this.PromoteFlags = promoteFlags;
				this.Delay = delay;
			}

			public string Name { get; }

			public EventPromoteFlags PromoteFlags { get; }

			/// <summary>The delay in ms of a delayed event; 0 for a plain one.</summary>
			public int Delay { get; }

			public EventTargets Targets { get; set; } = EventTargets.Empty;

			public bool HasTargets
			{
				get { return this.Targets != null && this.Targets.Count > 0; }
			}
		}
	}
}
