/*
 * Handles loading a standard rack-type program onto an active failsafe device. The base
 * BuildMessages calls DisplayMessageForLoadingFromStdToF, which adds the confirmation message and
 * sets the deletion flag, and then AskForPlcStopAndPassword, which adds the stop and password
 * messages. Later, PreDownloadTarget reads the flag, stops the PLC if needed, and deletes the
 * failsafe control from the online tree and the device. BuildMessages must therefore run before
 * PreDownloadTarget.
 */
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Tia.Services;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.Core;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
	/// <summary>
	/// Logic for downloading a standard(rack type) target onto an F-target.
	/// </summary>
	internal class StandardToFailsafePlusHwcnDownload : StandardToFailsafeHwcnDownloadBase
	{
		#region Member
		/// <summary>
		/// Set only in DisplayMessageForLoadingFromStdToF. It stays false when BuildMessages shows
		/// no messages, and PreDownloadTarget then just returns true.
		/// </summary>
		private bool m_FailsafeControlMustBeDeleted = false;
		#endregion

        /// <summary>
        /// CTor
        /// </summary>
		internal StandardToFailsafePlusHwcnDownload(ILoadServiceData loadServiceData, DtoSwDownloadBase dtoSwDownloadBase, IDtoLoadServiceBase dtoLoadServiceBase)
			: base(loadServiceData, dtoSwDownloadBase, dtoLoadServiceBase) {}

		#region Overrides of LoadConditionSetterBase

        /// <summary>
        /// Deletes the FailsafeControl in the online tree and on the device if the flag has been set to true in DisplayMessageForLoadingFromStdToF.
        /// </summary>
        public override bool PreDownloadTarget()
		{
		    if (m_FailsafeControlMustBeDeleted)
		    {
                LoadConditionSetter.SetPlcToStopIfNeeded();
                // If either delete throws FOnlineException, an error message is added and false is
                // returned.
                try
                {
                    FailsafeOnlineService.DeleteFailsafeControlFromOnlineTree();
                    FailsafeOnlineService.DeleteFailsafeControlFromOnlineDevice();
                }
                catch (FOnlineException)
                {
                    DeleteFailsafeControlErrorMessage();
                    return false;
                }
		    }
            return true;
		}
		#endregion

        #region Overrides of StandardToFailsafeDownloadBase
        protected override void DisplayMessageForLoadingFromStdToF()
        {
            ShowDisplaysMessageForLoadingFromStdToF();
            m_FailsafeControlMustBeDeleted = true;
        }

        protected override void AskForPlcStopAndPassword()
        {
            ShowPlcStopAndFPasswordMessages();
        }
        #endregion
    }
}
