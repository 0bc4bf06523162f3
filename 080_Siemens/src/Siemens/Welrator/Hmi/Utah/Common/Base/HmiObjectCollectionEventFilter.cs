using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The events a collection follows; changes only of the named properties when property names
	/// are given and filtered.
	/// </summary>
	public class HmiObjectCollectionEventFilter : IHmiObjectCollectionEventFilter
	{
		public HmiObjectCollectionEventFilter(EventTypes eventTypes)
			: this(eventTypes, null, false)
		{
		}

		public HmiObjectCollectionEventFilter(EventTypes eventTypes, string[] propertyNames, bool filterProperties)
		{
			this.EventTypes = eventTypes;
			this.PropertyNames = propertyNames == null ? new ArrayList() : new ArrayList(propertyNames);
			this.FilterProperties = filterProperties;
		}

		public EventTypes EventTypes { get; }

		public IList PropertyNames { get; }

		public bool FilterProperties { get; }

		public bool Follows(EventTypes eventType)
		{
			return (this.EventTypes & eventType) != 0;
		}

		/// <summary>Whether a change of the property is followed.</summary>
		public bool FollowsProperty(string propertyName)
		{
			return !this.FilterProperties || this.PropertyNames.Contains(propertyName);
		}
	}
}
