/*
 * Holds the message check shared by the normal download checkers. Each subclass supplies a message
 * id and an updater per download variant. The check passes only when an updater exists for the
 * variant and that updater reports success for the load message.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories
{
  // A normal download checker is a load message checker: its implementer below derives LoadMessageChecker, and callers
  // hear its DownloadVariantChangedHandler.
  internal partial interface INormalDownloadChecker : ILoadMessageChecker
  {
  }
}

namespace Siemens.Welrator.Safety.Tia.LoadService
{
  internal abstract class NormalDownloadChecker : 
    LoadMessageChecker,
    INormalDownloadChecker,
    ILoadMessageChecker
  {
    protected override bool CheckMessagesCore(
      ILoadMessage loadMessage,
      DownloadVariant downloadVariant)
    {
      var updater = CreateUpdater(downloadVariant);
      // A null updater means the check fails, and && keeps Update from being called on null.
      return updater != null && updater.Update(loadMessage);
    }

    protected NormalDownloadChecker(
      ILoadServiceData loadServiceData,
      ILoadServiceBLFactory downloadFactory,
      IPasswordManager pwdManager,
      IFailsafeObjectFactory fObjectFactory,
      IFOnlineDlc fOnlineDlc)
      : base(loadServiceData, downloadFactory, pwdManager, fObjectFactory, fOnlineDlc)
    {
    }

    /// <summary>
    /// Re-declared abstract so that each concrete checker must name its own message.
    /// </summary>
    protected abstract override string MessageId { get; }

    /// <summary>
    /// Subclasses choose the updater that handles each download variant.
    /// </summary>
    protected abstract override LoadMessageUpdater GetUpdaterCore(
      DownloadVariant downloadVariant);
  }
}
