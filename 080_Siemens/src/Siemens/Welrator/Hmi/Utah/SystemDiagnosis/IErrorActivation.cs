using System;

namespace Siemens.Welrator.Hmi.Utah.SystemDiagnosis
{
	/// <summary>
	/// A part that a message of the output leads back to: activating the message (e.g. by a double
	/// click) lets the part show where it came from.
	/// </summary>
	public interface IErrorActivation
	{
		/// <summary>The message of the given event (with the object it came with) is activated.</summary>
		void MessageActivate(string eventID, object userObject);

		/// <summary>Whether the output holds the part only by a weak reference.</summary>
		bool UseWeakReference { get; }
	}
}
