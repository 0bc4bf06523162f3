using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Crossreference
{
	/// <summary>
	/// Service to control the cross reference data base synchronization.
	/// Due to project load times, the cross reference data base synchronization might be put to sleep and therefore needs to 
	/// be activated.
	/// </summary>
	[PublicUse]
	public interface IXRefDataBaseSynchronization
	{
		/// <summary>
		/// Activates the IdentChangedHandler that triggers cross reference base synchronization.
		/// !! It is important to explicitly deactivate the IdentChangedHandler afterwards, if it was set to <see cref="XRefDataBaseSynchronizationState.Deactivated"/> before. !!
		/// </summary>
		/// <param name="xRefDataBaseSynchronizationState">Enum containing the current cross reference data base synchronization state.</param>
		void SetSynchronizationState(XRefDataBaseSynchronizationState xRefDataBaseSynchronizationState);

		/// <summary>
		/// Gets the state of the cross reference data base synchronization.
		/// </summary>
		/// <returns>Enum containing the current cross reference data base synchronization state.</returns>
		XRefDataBaseSynchronizationState GetSynchronizationState();

		/// <summary>
		/// Enable sending Cross-Reference changes during Ident changed events.
		/// </summary>
		/// <remarks>
		/// Dispose the return value to remove the changer and disable sending of changes again.
		/// </remarks>
		/// 
		/// <returns> Disposable object to clear the conext under preservation of the context's content.</returns>
		IDisposable EnableXRefSynchronisationOnIdentAdaption();

		/// <summary>
		/// Returns whether the IdentChangedHandler is currently active with the maintenance of the IdentChanged handler.
		/// </summary>
		/// <returns>true if IdentChangedHandler is active, false otherwise</returns>
		bool IsIdentChangedHandlerActive();
	}

	/// <summary>
	/// Available states of the cross reference data base synchronization handler
	/// </summary>
	[PublicUse]
	public enum XRefDataBaseSynchronizationState
	{
		/// <summary>
		/// IdentChangedHandler to maintain the cross reference data base is deactivated.
		/// Only the state GetSynchronizationState() of <see cref="IXRefDataBaseSynchronization"/> is enabled.
		/// </summary>
		Deactivated = 0,

		/// <summary>
		/// IdentChangedHandler to maintain the cross reference data base is activated.
		/// </summary>
		Activated = 1,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		RecreateDatabase = 2,
		Synchronize = 3,
		// The safety tree writer's (050) names: synchronization switched off, and ignored while it writes (a value after the highest).
		Disable = Deactivated,
		Ignore = 4,
	}
}
