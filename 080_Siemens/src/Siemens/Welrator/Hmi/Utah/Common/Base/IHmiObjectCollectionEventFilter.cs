using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Chooses which object events a dynamic object collection follows, and for changes, which
	/// properties.
	/// </summary>
	public interface IHmiObjectCollectionEventFilter
	{
		EventTypes EventTypes { get; }
		IList PropertyNames { get; }
		bool Follows(EventTypes eventType);
	}
}
