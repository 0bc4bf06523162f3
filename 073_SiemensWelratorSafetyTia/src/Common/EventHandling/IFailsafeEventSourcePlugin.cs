/*
 * A source raising ObjectChanged with FailsafeChangeEventArgs, identified by a string and switched
 * on and off through Activate and Deactivate.
 */
using System;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{

	public interface IFailsafeEventSourcePlugin
	{
		string UniqueIdentifier { get; }

		event EventHandler<FailsafeChangeEventArgs> ObjectChanged;

		void Deactivate();
		void Activate();
	}

}
