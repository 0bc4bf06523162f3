using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// The logic behind the PROFIsafe grid. It exposes the F-base id, read online when it can be
	/// with the offline value as fallback, and the services used to read it. It also raises
	/// BaseIdChanged so the grid can refresh when the id changes, whether the change happens online
	/// or offline.
	/// </summary>
	public interface IProfiSafeGridLogic
	{
		/// <summary>
		/// Gets the controller under which the FCpu for which this ISignatureLogic is associated is stored (most of the time
		/// itself if it is a S7-1500 CPU).
		/// </summary>
		/// <value><see cref="ICoreObject"/> of the FCpu, controller.</value>
		ICoreObject ControllerTargetOfFailsafeInfo { get; }

		/// <summary>
		/// Gets the FCpu which is associated to this ISignatureLogic.
		/// </summary>
		/// <value>The FCpu.</value>
		IFCpu OfflineFCpu { get; }

		/// <summary>
		/// Failsafe online services interface.
		/// </summary>
		/// <value>FailsafeOnlineService interface for online communication with the FCpu.</value>
		IFailsafeOnlineService FailsafeOnlineService { get; }

		/// <summary>
		/// Gets the F-base id
		/// </summary>
		/// <returns>F-base id</returns>
		long GetOfflineFBaseId();

		/// <summary>
		/// Tries to get the F-base ID online or offline. First try to read it online and fallback to offline
		/// </summary>
		/// <param name="fBaseId">F-base id.</param>
		/// <returns><c>true</c>, if reading was successful, <c>false</c> otherwise.</returns>
		bool TryGetFBaseId(out long fBaseId);

		/// <summary>
		/// Event that is fired when the F-Base ID has changed, fires on online and offline changes
		/// </summary>
		event EventHandler<FailsafeBaseIdEventArgs> BaseIdChanged;
	}
}
