/*
 * Normal download checker for the Plus case. Unlike the classic checker, it always reports the
 * same message id. It takes updaters per download variant from the inherited updater table, as the
 * classic checker does.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
  internal class NormalDownloadCheckerPlus : NormalDownloadChecker
  {
    #region Overrides of NormalDownloadChecker

    protected override string MessageId
    {
      // The id is fixed and does not depend on whether the download is selective.
      get { return "NormalDownloadPlus"; }
    }

    #endregion

    #region Overrides of NormalDownloadChecker

    protected override LoadMessageUpdater GetUpdaterCore(DownloadVariant downloadVariant)
    {
      return m_LoadMessageUpdaters[downloadVariant];
    }

    #endregion

    #region C'Tor

    internal NormalDownloadCheckerPlus(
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
