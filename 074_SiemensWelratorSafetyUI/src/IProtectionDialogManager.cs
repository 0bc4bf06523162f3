using System.Security;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// Interface for the ProtectionDialog Manager.
	/// It is used for define/change/login dialog.
	/// </summary>
	public interface IProtectionDialogManager
	{
		/// <summary>
		/// Opens the define dialog.
		/// </summary>
		/// <param name="plcId">The plc id used for write protection.</param>
		/// <param name="workingContext">The working context of the dialog.</param>
		/// <returns>True, if the user clicked OK at the end of the dialog. </returns>
		bool OpenDefineDialog(ObjectId plcId, IWorkingContext workingContext);

		/// <summary>
		/// Opens the change dialog.
		/// </summary>
		/// <param name="plcId">The plc id used for write protection.</param>
		/// <param name="workingContext">The working context of the dialog.</param>
		/// <returns>True, if the user clicked OK at the end of the dialog. </returns>
		bool OpenChangeDialog(ObjectId plcId, IWorkingContext workingContext);

		/// <summary>
		/// Opens the login dialog.
		/// </summary>
		/// <param name="plcId">The plc id used for write protection.</param>
		/// <param name="workingContext">The working context of the dialog.</param>
		/// <returns>True, if the user clicked OK at the end of the dialog. </returns>
		bool OpenLoginDialog(ObjectId plcId, IWorkingContext workingContext);

		/// <summary>
		/// Sets the authorization.
		/// </summary>
		/// <param name="plcId">The plc id.</param>
		/// <param name="password">The password how is used to save for the plc id.</param>
		/// <returns>True , if was successful. </returns>
		bool SetAuthorization(ObjectId plcId, SecureString password);

		/// <summary>
		/// Removes the authorization.
		/// </summary>
		/// <param name="plcId">The plc id.</param>
		void RemoveAuthorization(ObjectId plcId);
	}
}
