/*
 * Builds string identifiers for failsafe connections from the connection type name, an underscore
 * and the controller target Id, plus a suffix for go-online connections. The connection type comes
 * from a connection factory obtained for each target. Down/upload connections skip that lookup and
 * are keyed on their offline target. For go-online ids, an online controller target is first
 * mapped back to its offline object through the failsafe object factory and the online service, so
 * the id is built from the offline object.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Online.Model;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;
using IDownUploadConnection = global::Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.IDownUploadConnection;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Connections
{
  internal class ConnectionIdGenerator : IConnectionIdGenerator
  {
    private readonly Func<ICoreObject, IConnectionFactory> m_ConnectionFactory;
    private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
    private readonly Func<ICoreObject, IHFCapableOnlineService> m_OnlineService;

    public ConnectionIdGenerator(
      Func<ICoreObject, IConnectionFactory> connectionFactory,
      IFailsafeObjectFactory failsafeObjectFactory,
      Func<ICoreObject, IHFCapableOnlineService> onlineService)
    {
      this.m_ConnectionFactory = connectionFactory;
      this.m_FailsafeObjectFactory = failsafeObjectFactory;
      this.m_OnlineService = onlineService;
    }

    /// <summary>
    /// Down/upload connections are identified by their offline target. Every other connection goes
    /// through the type lookup on the target chosen by ResolveControllerTarget.
    /// </summary>
    public string GetUniqueConnectionId(IFailsafeConnection fConnection)
    {
      if (fConnection is IDownUploadConnection)
        return this.GetUniqueDownUploadConnectionId(fConnection.OfflineControllerTarget);
      return this.GetUniqueConnectionId(this.ResolveControllerTarget(fConnection));
    }

    public string GetUniqueConnectionId(ICoreObject controllerTarget)
    {
      // Throws FOnlineConnectionException for DownUpload or any unlisted type, so callers that
      // want a DownUpload id must use GetUniqueDownUploadConnectionId instead.
      switch (this.m_ConnectionFactory(controllerTarget).GetFConnectionType(controllerTarget))
      {
        case FConnectionType.CardReader:
          return this.GetUniqueConnectionId(controllerTarget, FConnectionType.CardReader, "");
        case FConnectionType.GoOnline:
          return this.GetUniqueGoOnlineId(controllerTarget);
        case FConnectionType.LifeList:
          return this.GetUniqueConnectionId(controllerTarget, FConnectionType.LifeList, "");
        default:
          throw new FOnlineConnectionException("Either DownUpload connection, which is not allowed here, or unknown connection type.");
      }
    }

    public string GetUniqueDownUploadConnectionId(ICoreObject controllerTarget)
    {
      return this.GetUniqueConnectionId(controllerTarget, FConnectionType.DownUpload, "");
    }

    private string GetUniqueConnectionId(
      ICoreObject controllerTarget,
      FConnectionType fConnectionType,
      string additionalId = "")
    {
      // Example: type LifeList and target Id 42 with no suffix give "LifeList_42". A null target
      // leaves the Id part empty, giving "LifeList_".
      return string.Format("{0}_{1}{2}", (object) Enum.GetName(typeof (FConnectionType), (object) fConnectionType), (object) controllerTarget?.Id, (object) additionalId);
    }

    private string GetUniqueGoOnlineId(ICoreObject unspecificTarget)
    {
      // Only online S7 controller target data is translated to its offline object, and any other
      // target is used as given. If no offline object is found, the target becomes null and the Id
      // parts of the result come out empty.
      if (unspecificTarget.IsTypeOf(typeof (S7ControllerOnlineTargetData)))
      {
        IProgrammableDevice fobject = ((IAbstractFailsafeObjectFactory<ICoreObject>) this.m_FailsafeObjectFactory).Create<IProgrammableDevice>(unspecificTarget);
        unspecificTarget = this.m_OnlineService(unspecificTarget).FindOfflineObject((IFObject) fobject)?.ExtractEncapsulatedCoreObject();
      }
      FConnectionType fConnectionType = FConnectionType.GoOnline;
      // The suffix adds the target's Persistence Id, so a go-online id reads like
      // "GoOnline_<Id>_<Persistence.Id>".
      string additionalId = string.Format("_{0}", (object) unspecificTarget?.Persistence.Id);
      return this.GetUniqueConnectionId(unspecificTarget, fConnectionType, additionalId);
    }

    private ICoreObject ResolveControllerTarget(IFailsafeConnection fConnection)
    {
      // Go-online connections are keyed on their offline controller target, and all others on
      // their online one.
      if (!(fConnection is GoOnlineConnection))
        return fConnection.OnlineControllerTarget;
      return fConnection.OfflineControllerTarget;
    }
  }
}
