using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.BlockElementStructures;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Classifier
{
	/// <summary>
	/// Call Structure Changed Event
	/// </summary>
	public class CallStructureEventArgs : EventArgs
	{
		/// <summary>
		/// The caller blocks which are changed
		/// </summary>
		public IList<ICoreObject> CurrentCallers { get; }

		/// <summary>
		/// The instance data blocks which are changed
		/// </summary>
		public IList<ICoreObject> CurrentIdbs { get; }

		/// <summary>
		/// Runtime Group ID which has been changed
		/// </summary>
		public ObjectId RuntimeGroupId { get; }

		/// <summary>
		/// The reason for the event
		/// </summary>
		public NotificationReason NotificationReason { get; }

		/// <summary>
		/// Call Structure Changed Event Constructor
		/// </summary>
		/// <param name="reason">The reason for the event</param>
		/// <param name="runtimeGroupId">Runtime Group ID</param>
		/// <param name="callers">Caller blocks</param>
		/// <param name="idbs">IDBs</param>
		public CallStructureEventArgs(NotificationReason reason, ObjectId runtimeGroupId, IList<ICoreObject> callers, IList<ICoreObject> idbs)
		{
			// The caller and instance data block lists are stored as passed, not copied, so later
			// changes by the sender show through and null stays null.
			NotificationReason = reason;
			RuntimeGroupId = runtimeGroupId;
			CurrentCallers = callers;
			CurrentIdbs = idbs;
		}
	}
}
