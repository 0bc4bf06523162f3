using System;
using System.Collections.Generic;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SwTarget.Core.LegacyInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.Legacy
{
  /// <description>
  /// This class provides services to retrieve all core objects that are
  /// "belonging" to a given domain object.
  /// A domain object always has one (and never more) id that describes
  /// the object like the object frame name or the EntityId of an instance.
  /// The same is true for a core object. Each core object is uniquely identified by a
  /// ObjectFrameName or an EntityId. The IDomainToCoreObjectSupport service version enables
  /// you to retrieve this id from one of both entity types.
  /// </description>
  internal class SplDomainToCoreObjectSupport :
    IDomainToCoreObjectSupport
  {
    internal interface IServices
    {
      ISwTargetCoreObjectSupport SwTargetCoreObjectSupport { get; }
    }

    #region /* Supported role types */
    /// <summary>
    /// Only these roles map back to a core target; ISimulationChecker is not listed, so lookups for
    /// it return null.
    /// </summary>
    private static readonly HashSet<Type> s_SupportedTypes = new HashSet<Type>
    {
      typeof(ISplSwTarget),
      typeof(ISplSwTargetFeatures),
    };

    #endregion

    /// <summary>
    /// Common for all:
    /// CTOR to be called from DiContainer
    /// </summary>
    /// <param name="services"></param>
    public SplDomainToCoreObjectSupport(IServices services)
    {
      if (services == null)
        throw new ArgumentNullException("services");
      m_Services = services;
    }

    public ICoreObject TryGetCoreObject(Type role, DomainEntityId id)
    {
      if (role == null)
        throw new ArgumentNullException("role");

      // An unsupported role gives null rather than an exception, so callers can probe several
      // providers in turn.
      if (!s_SupportedTypes.Contains(role))
        return null;
      {
        // The raw id bytes are the key for the core target; an id without data yields null instead
        // of a lookup.
        var baWuMessId = id.GetData();
        return baWuMessId != null
          ? m_Services.SwTargetCoreObjectSupport.TryGetCoreTarget(baWuMessId)
          : null;
      }
    }

    public ICoreObject TryGetCoreObject(Type role, IDomainObject domainObject)
    {
      if (domainObject == null)
        throw new ArgumentNullException("domainObject");
      // Only the entity id of the domain object is used; the object's own type plays no part in
      // the lookup.
      return TryGetCoreObject(role, domainObject.EntityId);
    }

    private readonly IServices m_Services;
  }
}
