using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using System;
namespace Siemens.Welrator.PlcLanguages.SharedServices {
	/// <summary>
	/// Service to evaluate CheckConsequences for specified RefIds and IdentTypes of IIdents as well as for a given
	/// set of changes (<see cref="IIdentChanges"/>).
	/// </summary>
	public interface ICheckConsequenceService {
		/// <summary>
		/// check consequence for a specified ident state and an ident type(reference Id) against the ident state (external -> internal)
		/// </summary>
		/// <param name="refId">reference id</param>
		/// <param name="identType">ident type - IIdent type or IVariable type</param>
		/// <param name="identState">ident state</param>
		/// <returns>state after comparison</returns>
		CheckConsequenceResult CheckConsequence(int refId, Type identType, IdentStates identState);

		/// <summary>
		/// check consequence as specified by <see cref="IIdentChanges.CheckConsequence"/>.
		/// </summary>
		/// <param name="identType">ident type</param>
		/// <param name="extChangeTypes">flags set indicating the ident changes that
		/// were done inside the notification.</param>
		/// <param name="isInBlockingList">indicates whether the identType is contained
		/// in the list of ident types to be blocked in this notification</param>
		/// <returns>consequences as specified by <see cref="IIdentChanges.CheckConsequence"/>.</returns>
		CheckConsequenceResult CheckConsequence(Type identType, ExtendedIdentChangeTypes extChangeTypes, bool isInBlockingList);
		
		/// <summary>
		/// check consequence for a specific entry of IIdentChanges
		/// </summary>
		/// <param name="identChanges">set of changes</param>
		/// <param name="notificationCookie">cookie indicating the ident checks that should be realized for every ident in identChanges</param>
		/// <returns>CheckConsequenceResult for the set of changes described in prmIdentChanges</returns>
		CheckConsequenceResult CheckConsequence(IIdentChanges identChanges, IIdentManagerCookie notificationCookie);
		
		/// <summary>
		/// Gets the notification service to be notified for a certain changes with a given check consequence
		/// </summary>
		/// <param name="identManager">Ident Manager to used for communication with notification system</param>
		/// <returns>notification service that fits to the given ident manager notification system</returns>
		ICheckConsequenceNotificationService GetNotificationService(IIdentManager identManager);

		/// <summary>
		/// Releases a given notification service and prepares it for deletion 
		/// </summary>
		/// <param name="service">Notification service to be released</param>
		void ReleaseNotificationService(ICheckConsequenceNotificationService service);
	}
}
