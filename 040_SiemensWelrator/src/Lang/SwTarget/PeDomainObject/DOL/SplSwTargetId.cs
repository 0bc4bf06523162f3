/*
 * Identifies a software target by its DomainEntityId and exposes that id and its raw bytes.
 * Equality and hashing both go to the id, so two instances built from equal ids can stand in for
 * each other as keys.
 */
using System;

using Siemens.Automation.DomainObject;

using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOL
{
  using ISwTargetId = DOLExternal.SwTarget.ISwTargetId;
#pragma warning disable CS0809
  internal class SplSwTargetId
    : ISwTargetId, IEquatable<ISwTargetId>
  {
    #region ISwTargetId

    public DomainEntityId DomainId => m_Id;

    /// <summary>
    /// Returns the wrapped id's bytes, which are the key SplSwTargetProvider passes to the
    /// repository.
    /// </summary>
    public byte[] GetData() { return m_Id.GetData(); }

    public bool Equals(SplSwTargetId other)
    {
      if (other == null)
        return false;
      return m_Id.Equals(other.m_Id);
    }

    public bool Equals(ISwTargetId other)
    {
      // Any other ISwTargetId implementation compares unequal here, even when its GetData returns
      // the same bytes.
      return (other is SplSwTargetId) && Equals((SplSwTargetId)other);
    }
#pragma warning restore CS0809

    public override bool Equals(object other) {
      return (other is SplSwTargetId) && Equals((SplSwTargetId)other);
    }

    public override int GetHashCode() {
      // Hashes the wrapped id, which matches Equals comparing that same id.
      return m_Id.GetHashCode();
    }

    #endregion // of ISwTargetId

    public SplSwTargetId(DomainEntityId id)
    {
      m_Id = id;
    }

    private DomainEntityId m_Id;
  }
}
