/*
 * Normal download checker for the classic case. It picks its message id from whether the download
 * type is selective. It looks up updaters by download variant in the inherited updater table.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
  internal class NormalDownloadCheckerClassic : NormalDownloadChecker
  {
    #region Overrides of NormalDownloadChecker

    protected override string MessageId
    {
      get
      {
        // A selective download reports under "SelectiveDownload", and any other download under
        // "NormalDownload".
        return LoadServiceData.DownloadType.IsSelective
                 ? "SelectiveDownload"
                 : "NormalDownload";
      }
    }

    #endregion

    #region Overrides of NormalDownloadChecker

    protected override LoadMessageUpdater GetUpdaterCore(DownloadVariant downloadVariant)
    {
      // Takes the updater stored for this variant in the base class's table.
      return m_LoadMessageUpdaters[downloadVariant];
    }

    #endregion

    #region C'Tor

    internal NormalDownloadCheckerClassic(
      ILoadServiceData loadServiceData,
      ILoadServiceBLFactory downloadFactory,
      IPasswordManager pwdManager,
      IFailsafeObjectFactory fObjectFactory,
      IFOnlineDlc fOnlineDlc)
      : base(loadServiceData, downloadFactory, pwdManager, fObjectFactory, fOnlineDlc)
    {
    }

    #endregion
  }
}
