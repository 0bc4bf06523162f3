using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// such an interface is required for the application of the logical command pattern for the PN
	/// IO controller safety signature grid
	/// </summary>
	public interface ISignatureGridLogic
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
		/// Gets the failsafe online services interface.
		/// </summary>
		/// <value>FailsafeOnlineService interface for online communication with the FCpu.</value>
		IFailsafeOnlineService FailsafeOnlineService { get; }
		
		/// <summary>
		/// (Event) Occures at a change from the consistency properties.
		/// </summary>
		event EventHandler<FailsafeSignatureEventArgs> ConsistencyChanged;

		/// <summary>
		/// Gets the online overall signature.
		/// </summary>
		/// <returns>The online overall signature.</returns>
		int GetOnlineOverallSignature();

		/// <summary>
		/// Gets the offline overall functional signature.
		/// </summary>
		/// <returns>The offline overall functional signature.</returns>
		int GetOfflineOverallFunctionalSignature();

		/// <summary>
		/// Gets the offline software functional signature.
		/// </summary>
		/// <returns>The offline software functional signature.</returns>
		int GetOfflineSoftwareFunctionalSignature();

		/// <summary>
		/// Gets the offline hardware functional signature.
		/// </summary>
		/// <returns>The offline hardware functional signature.</returns>
		int GetOfflineHardwareFunctionalSignature();

		/// <summary>
		/// Gets the offline communication properties signature.
		/// </summary>
		/// <returns>The offline communication properties signature.</returns>
		int GetOfflineCommunicationPropertiesSignature();

		/// <summary>
		/// Gets the offline communication adress signature.
		/// </summary>
		/// <returns>The offline communication adress signature.</returns>
		int GetOfflineCommunicationAdressSignature();

		/// <summary>
		/// Gets the offline compile time.
		/// </summary>
		/// <returns>The offline compile time.</returns>
		DateTime GetOfflineCompileTime();
		
		/// <summary>
		/// Compares offline and online overall signature.
		/// </summary>
		/// <returns>true if signatures are equal.</returns>
		bool AreVersionsOnlineOfflineEqual();
		
		/// <summary>
		/// Gets the state of the offline consistency.
		/// </summary>
		/// <returns>valid or invalid.</returns>
		FailsafeConsistencyState GetOfflineConsistencyState();

		/// <summary>
		/// Gets the state of the online consistency.
		/// </summary>
		/// <returns>valid or invalid.</returns>
		FailsafeConsistencyState GetOnlineConsistencyState();
	}
}
