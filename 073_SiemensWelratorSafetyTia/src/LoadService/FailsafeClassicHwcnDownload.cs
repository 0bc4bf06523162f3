using Siemens.Automation.DomainServices;
using Siemens.Welrator.Force;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.Lang.CommonServices;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// HWCN-download for classic controller.
    /// </summary>
    internal class FailsafeClassicHwcnDownload : FailsafeHwcnDownloadBase
    {
        #region construction
        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeClassicHwcnDownload"/> class.
        /// </summary>
        public FailsafeClassicHwcnDownload(ILoadServiceData loadServiceData, IDtoLoadServiceBase dtoLoadServiceBase) : base(loadServiceData, dtoLoadServiceBase)
        {
        }
        #endregion

        #region public overrides
        /// <summary>
        /// Completes message display list when necessary.
        /// </summary>
        public override void BuildMessages()
        {
            base.BuildMessages();
            // The base messages are built first so the SDB 99 entries are added to that list.
            this.HandleOnlineSdb99();
        }
        #endregion

        #region private methods

        #region SDB 99
        /// <summary>
        /// Handles Online SDB 99, check if there's an offline sdb99 in the project
        /// </summary>
        private void HandleOnlineSdb99()
        {
            if (this.FailsafeOnlineService.IsBlockOnPlc(BlockClass.SDB, 99))
            {
                // Note: currently there are no HW-Config objects for SDB 99
                // so HW-App uses the "lang-object" of the sdb 99 from the PLC
                // directly to generate the binary data deposited into this lang-object.
                // So we don't know the state of the offline SDB 99. Hence we now
                // have to check if the SDB 99 is or is not part of the project.
                ISystemDataBlock offlineSdb99 = this.LoadServiceData.GetSdb99ToLoad();
                
                if (offlineSdb99 != null)
                {
                    // SDB 99 is part of the project, 
                    // make sure that the pressence of the SDB 99
                    // does not prevent a successful download
                    this.CheckSdb99OfflineOnlineAreEqual(offlineSdb99);
                }
                else
                {
                    this.CheckDeletinSdb99Online();
                }
            }

            // This runs whether or not SDB 99 was found on the controller.
            this.FailsafeOnlineService.CloseTemporaryConnections();
        }

        private void CheckSdb99OfflineOnlineAreEqual(ISystemDataBlock offlineSdb99)
        {
            IFOnlineBlock onlineSdb99 = null;
            try
            {
                // A connection failure leaves onlineSdb99 null, so no comparison is made and no
                // password prompt is set up.
                onlineSdb99 = this.FailsafeOnlineService.GetOnlineSdb99();
            }
            catch (FOnlineConnectionException)
            {
                // Leave null value in onlineSdb99
            }
                
            // only check if the offline sdb99 is the same as the online sdb99
            // this is necessary in case we delete the sb99
            // to prevent a password needed during loading - because of that it comes to an error during load
            // if onlineSdb99 equals null then the sdb 99 is deleted in online
            // change the password to false because the sdb99 already exist and is maybe protected with maximum password if null then the password will not be changed
            // in that case we get the falsch password message
            if (onlineSdb99 != null)
            {
                // A checksum of 0 on either side counts as unknown, so it is handled like a
                // mismatch. For example, offline 0 and online 0 still set up the password prompt,
                // while offline 5 and online 5 do not.
                uint offlineSDB99CheckSum = offlineSdb99.Checksum;
                uint onlineSDB99CheckSum = onlineSdb99.CheckSum;

                // because we are not able to compare to sdb99 (offline sdb99 using hwcn lang objects)
                // the first if branch is used to handle this exception, so the sdb99 will be downloaded
                // every time if one is configured for loading
                if (offlineSDB99CheckSum == (uint) 0 || onlineSDB99CheckSum == (uint) 0 || offlineSDB99CheckSum != onlineSDB99CheckSum)
                {
                    // The message entry is created before the password is requested, so the prompt
                    // has a line in the display list.
                    this.LoadConditionSetter.CreateInactivePlcPasswordMessage();
                    this.LoadConditionSetter.SetPlcPassword();
                }
            }
        }

        private void CheckDeletinSdb99Online()
        {
            // When this check is switched off, a missing offline SDB 99 does not block loading.
            if (!IsDisableCheckFattributeSdb99Acive)
            {
                this.MainCategoryLine = this.LoadServiceData.LoadMessageHeadline["SubCategoryCannotDeleteSdb99"];
                // Reuse an existing category line so repeated calls do not add a duplicate. A new
                // line starts collapsed.
                if (this.MainCategoryLine == null)
                {
                    this.MainCategoryLine = this.LoadServiceData.LoadMessageHeadline.AddCategoryLine("SubCategoryCannotDeleteSdb99", "Siemens.Simatic.Safety.Tia.FailsafeLoadService", "SubCategoryCannotDeleteSdb99");
                    this.MainCategoryLine.Expanded = false;
                }

                // ERROR marks loading as blocked. UpdateParent passes the status up to the parent
                // lines.
                this.MainCategoryLine.ReadyForLoad = LoadMessageStatus.ERROR;
                this.MainCategoryLine.UpdateParent();
            }
        }
        #endregion

        #endregion
    }
}
