/*
 * Event arguments carrying an event name and an initially empty list of EventInfo entries. Callers
 * fill the list through InfoList and read entries by position or by name.
 */
using System;
using System.Collections;
namespace DevExpress.XtraPrinting {
	public class ChangeEventArgs : EventArgs {
		string eventName;
		IList infoList;
		public string EventName {
			get { return eventName; }
		}
		public IList InfoList {
			get { return infoList; }
		}
		public EventInfo this[string name] {
			get {
				// Returns the first entry whose Name matches, or null when none does. Every list
				// item must be an EventInfo, or the foreach cast throws.
				foreach(EventInfo info in infoList)
					if(info.Name.Equals(name)) return info;
				return null;
			}
		}
		public EventInfo this[int index] {
			get {
				return (EventInfo)infoList[index];
			}
		}
		public ChangeEventArgs(string eventName) {
			this.eventName = eventName;
			this.infoList = new ArrayList();
		}
	}
}
