/*
 * Wraps a non-null string id as a key whose equality and hash code depend only on that string,
 * compared with string.Equals, which is ordinal and case-sensitive.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Immutable
{
  using System;

  public class OnlineGroupSignatureRepositoryId
  {
    private readonly string m_Id;

    public OnlineGroupSignatureRepositoryId(string id)
    {
      m_Id = id ?? throw new ArgumentNullException("id");
    }

    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        return false;
      }

      if (ReferenceEquals(this, obj))
      {
        return true;
      }

      // Only the exact type is accepted, so derived instances never compare equal.
      if (obj.GetType() != typeof(OnlineGroupSignatureRepositoryId))
      {
        return false;
      }

      return m_Id.Equals(((OnlineGroupSignatureRepositoryId)obj).m_Id);
    }

    public override int GetHashCode()
    {
      return m_Id.GetHashCode() * 9973;
    }
  }
}
