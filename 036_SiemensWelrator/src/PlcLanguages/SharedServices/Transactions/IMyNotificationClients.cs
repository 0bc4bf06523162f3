/*
 * Declares an internal callback contract that takes one untyped notification argument.
 */
using Siemens.Automation.ObjectFrame.Notification;
namespace Siemens.Welrator.PlcLanguages.SharedServices.Transactions {
	internal interface IMyNotificationClients {
		/// <summary>
		/// The argument is typed object, so each implementer must cast it itself.
		/// </summary>
		void Notify(object param);
	}

}
