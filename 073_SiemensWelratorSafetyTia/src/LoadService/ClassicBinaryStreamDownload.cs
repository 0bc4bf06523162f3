/*
 * Builds a load-preview warning for classic binary-stream downloads when the device being loaded
 * is failsafe but the load data carries no failsafe program. BuildMessages checks the device
 * first, then inspects the load data according to its load type. On a mismatch it adds an error
 * category line to the load message headline, or reuses the existing one. Overwrite categories and
 * download-variant changes are left empty for this download kind.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.OnlineBackupProvider;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FOM;
using System;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
  internal class ClassicBinaryStreamDownload : FailsafeSoftwareDownloadBase
  {
    public const string UserProgramBinaryLoad = "S7USERPGR";
    public const string S7BackupBinaryLoad = "S7BACKUP";
    private IHwcnInfo m_HwcnInfo;
    private readonly IOnlineBackupProvider m_OnlineBackupProvider;

    public ClassicBinaryStreamDownload(
      ILoadServiceData loadServisData,
      DtoSwDownloadBase dtoSwDownloadBase,
      IDtoLoadServiceBase iDtoLoadServiceBase,
      IHwcnInfo hwcnInfo,
      IOnlineBackupProvider onlineBackupProvider)
      : base(loadServisData, dtoSwDownloadBase, iDtoLoadServiceBase)
    {
      this.m_HwcnInfo = hwcnInfo ?? throw new ArgumentNullException(nameof (hwcnInfo));
      this.m_OnlineBackupProvider = onlineBackupProvider ?? throw new ArgumentNullException(nameof (onlineBackupProvider));
    }

    /// <summary>
    /// With an online target, the device counts as failsafe when FailsafeOnlineService reports it
    /// as an active F-PLC; that getter throws InvalidOperationException if no failsafe load
    /// connection can be made. Without an online target, the card reader slot counts as failsafe
    /// only when the classifier returns Domain.
    /// </summary>
    private bool IsOnlineDeviceFailsafe => LoadServiceData.LoadConnection.OnlineTarget != null ? this.FailsafeOnlineService.IsActiveFPlc(this.LoadServiceData.LoadConnection.OnlineTarget) : this.m_Classifier.IsInDomain(this.LoadServiceData.LoadConnection.CardReaderSlot) == ClassifierResult.Domain;

    public override void BuildMessages()
    {
      // When the base flag IsDisableCheckFattributeSdb99Acive is set, no message is produced at
      // all.
      if (this.IsDisableCheckFattributeSdb99Acive)
        return;
      if (this.IsOnlineDeviceFailsafe && !this.LoadDataContainsFailsafeProgram())
        this.DisplayMessageForLoadingFromStdToF();
    }

    private bool LoadDataContainsFailsafeProgram()
    {
      // A backup is judged only by the first object to load, wrapped as IOnlineBackup, so
      // ObjectsToLoad must hold at least one item.
      if (this.LoadServiceData.FLoadData.LoadData.LoadType == "S7BACKUP")
      {
        Siemens.Automation.ObjectFrame.ICoreObject coreObject = this.LoadServiceData.FLoadData.ObjectsToLoad[0];
        return this.m_FObjectFactory.Create<IOnlineBackup>(coreObject).BackupContainsFailsafeProgram(this.m_OnlineBackupProvider);
      }
      // A user-program load counts as failsafe when the offline target CPU contains SDB99. Any
      // other load type returns false, so on a failsafe device it always leads to the message.
      return this.LoadServiceData.FLoadData.LoadData.LoadType == "S7USERPGR" && this.m_HwcnInfo.CpuContainsSdb99(this.LoadServiceData.LoadConnection.OfflineTarget);
    }

    private void DisplayMessageForLoadingFromStdToF()
    {
      // The line is looked up by key first, so repeated BuildMessages calls reuse one collapsed
      // line instead of adding another. The status is set before UpdateParent is called.
      this.MainCategoryLine = this.LoadServiceData.LoadMessageHeadline["SubCategoryCannotDeleteSdb99"];
      if (this.MainCategoryLine == null)
      {
        this.MainCategoryLine = this.LoadServiceData.LoadMessageHeadline.AddCategoryLine("SubCategoryCannotDeleteSdb99", "Siemens.Simatic.Safety.Tia.FailsafeLoadService", "SubCategoryCannotDeleteSdb99");
        this.MainCategoryLine.Expanded = false;
      }
      this.MainCategoryLine.ReadyForLoad = LoadMessageStatus.ErrorWithResults;
      this.MainCategoryLine.UpdateParent();
    }

    /// <summary>
    /// No overwrite category is created for this download kind.
    /// </summary>
    protected override void CreateOverwriteCategoryAndMessages()
    {
    }

    protected override void LoadMessageChecker_DownloadVariantChangedHandler(
      object sender,
      EventArgs e)
    {
    }
  }
}
