using System;
using System.Reflection;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Listening to the events of the object a handle names.
	/// </summary>
	public static class HmiObjectHandleEvents
	{
		/// <summary>Adds the handler to the event of the name (of IHmiObjectEvents) of the handle's object in the context.</summary>
		public static void AddEventListener(this HmiObjectHandle handle, IContext context, string eventName, Delegate handler)
		{
			IHmiObjectEvents target;
			EventInfo objectEvent = Find(handle, context, eventName, out target);
			if (objectEvent != null)
			{
				objectEvent.AddEventHandler(target, handler);
			}
		}

		/// <summary>Removes the handler from the event of the name of the handle's object in the context.</summary>
		public static void RemoveEventListener(this HmiObjectHandle handle, IContext context, string eventName, Delegate handler)
		{
			IHmiObjectEvents target;
			EventInfo objectEvent = Find(handle, context, eventName, out target);
			if (objectEvent != null)
			{
				objectEvent.RemoveEventHandler(target, handler);
			}
		}

		private static EventInfo Find(HmiObjectHandle handle, IContext context, string eventName, out IHmiObjectEvents target)
		{
			target = handle.GetHmiBaseObject(context) as IHmiObjectEvents;
			return target == null ? null : typeof(IHmiObjectEvents).GetEvent(eventName);
		}
	}
}
