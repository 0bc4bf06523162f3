/*
 * Handler side of a double dispatch: there is one HandleObjectsChanged overload per
 * change-argument kind, and an argument object that receives the plugin through
 * IFailsafeObjectChangedHandable.AcceptHandler can call the overload for its own type.
 */
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{

	public interface IFailsafeEventHandlerPlugin
	{
		/// <summary>
		/// An integer position among plugins; the interface alone does not say which direction
		/// sorts first.
		/// </summary>
		int OrderIndex { get; }

		void HandleObjectsChanged(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs);
		void HandleObjectsChanged(IFailsafeCoreObjectChangedEventArgs failsafeObjectChangedEventArgs);
		/// <summary>
		/// Takes the batched form, a list of core-object change arguments, rather than a single
		/// one.
		/// </summary>
		void HandleObjectsChanged(IFailsafeCoreObjectsChangedEventArgs failsafeCoreObjectsChangedEventArgs);
		void HandleObjectsChanged(IFailsafeLibraryElementChangedEventArgs failsafeObjectChangedEventArgs);
		void HandleObjectsChanged(IFailsafeBlockInterfaceChangedEventArgs failsafeBlockInterfaceChangedEventArgs);
		void HandleObjectsChanged(IFailsafeNvtChangedEventArgs failsafeNvtChangedEventArgs);
	}

}
