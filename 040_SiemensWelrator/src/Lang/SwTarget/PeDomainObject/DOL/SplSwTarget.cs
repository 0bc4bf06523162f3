/*
 * Gives the domain-object view of a software target. It keeps the entity id and reads Name,
 * IsClassic and IsVPlc from the wrapped target on every access. Equality is defined by entity id
 * alone.
 */
using System;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.SwTarget.Core.DOL.Interfaces;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOL
{
  internal class SplSwTarget : ISplSwTarget, IDomainObject, ISwTarget, IEquatable<SplSwTarget>
  {
    public SplSwTarget(DomainEntityId entityId, ISwTargetPrivate swTarget)
    {
      EntityId = entityId;
      m_SwTarget = swTarget ?? throw new ArgumentNullException("swTarget");
      // Id wraps the same entity id, so passing it to ISwTargetFactory.Create on the Dlc yields an
      // equal SplSwTarget for as long as the target exists.
      Id = new SplSwTargetId(entityId);
    }

    public DomainEntityId EntityId { get; }

    public string Name => m_SwTarget.Name;

    public bool IsClassic => m_SwTarget.IsClassicPlc;

    public bool IsVPlc => m_SwTarget.IsVPlc;

    public ISwTargetId Id { get; }

    public bool Equals(SplSwTarget other)
    {
      if (other == null)
        return false;
      // Wrappers around different target instances are equal when their entity ids match;
      // GetHashCode hashes the same id, so equal objects get equal hash codes.
      return other.EntityId.Equals(EntityId);
    }

    public override bool Equals(object other)
    {
      // Any argument that is not a SplSwTarget becomes null through as and so compares unequal.
      return Equals(other as SplSwTarget);
    }

    public override int GetHashCode()
    {
      return EntityId.GetHashCode();
    }

    private readonly ISwTargetPrivate m_SwTarget;
  }
}
