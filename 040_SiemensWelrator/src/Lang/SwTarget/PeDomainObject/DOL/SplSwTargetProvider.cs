using System;
using System.Collections.Generic;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.SwTarget.Core.DOL.Interfaces;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOL
{
  /// <summary>
  /// This class implements the IDomainObjectProvider interface for
  /// ISplSwTarget export types.
  /// </summary>
  internal class SplSwTargetProvider :
    IDomainObjectProvider
  {
    internal interface IServices
    {
      ISwTargetRepository SwTargetRepository { get; }
      ISplSwTarget Create_SplSwTarget(DomainEntityId id,
        ISwTargetPrivate swTarget);
      ISimulationChecker Create_SimulationChecker(DomainEntityId id, ISwTargetPrivate swTarget);
      ISplSwTargetFeatures Create_SwTargetFeatures(DomainEntityId id, ISwTargetPrivate swTarget);
    }

    #region /* Supported role types */

    private static readonly HashSet<Type> s_SupportedTypes = new HashSet<Type>
    {
      typeof(ISplSwTarget),
      typeof(ISimulationChecker),
      typeof(ISplSwTargetFeatures),
    };

    #endregion

    /// <summary>
    /// Common for all:
    /// CTOR to be called from DiContainer
    /// </summary>
    /// <param name="services"></param>
    public SplSwTargetProvider(IServices services)
    {
      if (services == null)
        throw new ArgumentNullException("services");
      m_Services = services;
    }

    public IDomainObject TryGet(Type role, DomainEntityId id)
    {
      if (role == null)
        throw new ArgumentNullException("role");
      if (!s_SupportedTypes.Contains(role))
        return null;  // invalid role type
      // An entity id without data cannot name a target, so the lookup stops here instead of
      // querying the repository.
      byte[] swTargetId = id.GetData();
      if (swTargetId == null)
        return null;  // not a valid entity id

      var swTarget = m_Services.SwTargetRepository.TryGet(swTargetId);
      if (swTarget == null)
        return null;  // a valid entity id for a not (any longer) existing swtarget
      // The simple type name decides which object is built, so the switch labels below must match
      // the names of the types in s_SupportedTypes.
      return TryGetRoleBaseDomainObject(id, role.Name, swTarget);
    }

    /// <param name="id">The id</param>
    /// <param name="roleName">The role name</param>
    /// <param name="swTargetPrivate">The swtarget</param>
    private IDomainObject TryGetRoleBaseDomainObject(
      DomainEntityId id,
      string roleName,
      ISwTargetPrivate swTargetPrivate)
    {
      // A role that is in s_SupportedTypes but has no case in the switch returns null.
      IDomainObject retObj = null;

      switch (roleName)
      {
        case "ISplSwTarget":
          retObj = m_Services.Create_SplSwTarget(id, swTargetPrivate);
          break;
        case "ISimulationChecker":
          retObj = m_Services.Create_SimulationChecker(id, swTargetPrivate);
          break;
        case "ISplSwTargetFeatures":
          retObj = m_Services.Create_SwTargetFeatures(id, swTargetPrivate);
          break;
      }

      return retObj;
    }

    private readonly IServices m_Services;
  }
}
