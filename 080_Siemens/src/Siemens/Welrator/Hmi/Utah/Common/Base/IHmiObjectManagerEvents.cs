using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The events of an object manager about its objects: those of each object, and the ones only the
	/// manager raises (an object about to be created, modified, loaded), which it can hold back for a time.
	/// </summary>
	public interface IHmiObjectManagerEvents : IHmiObjectEvents
	{
		event HmiObjectEventHandler ObjectCreatingEvent;

		event HmiObjectEventHandler ObjectModifiedEvent;

		event HmiObjectEventHandler ObjectLoadedEvent;

		/// <summary>Holds the manager's events back until <see cref="ResumeEvents"/>.</summary>
		void SuspendEvents();

		void ResumeEvents();
	}
}
