/*
 * Value-based identity made of an ordered list of hash strings: two instances are equal when their
 * lists hold the same strings in the same order, and the hash code is built from the same list, so
 * it agrees with Equals.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Immutable
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using PlcLanguages.Public.BlockInterface;
  using Siemens.Automation.CommonServices.Diagnostics;

  public class GroupHierarchyId
  {
    public GroupHierarchyId(IList<string> hashHierarchy)
    {
      if (hashHierarchy == null)
      {
        throw new ArgumentNullException(nameof(hashHierarchy));
      }

      // A null entry makes the Clone call throw NullReferenceException; ToList builds a new list,
      // so later changes to the caller's list do not affect this id.
      this.HashHierarchy = hashHierarchy.Select(h => (string)h.Clone()).ToList();
    }

    public IReadOnlyList<string> HashHierarchy { get; }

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

      if (obj.GetType() != typeof(GroupHierarchyId))
      {
        return false;
      }

      return HashHierarchy.SequenceEqual(((GroupHierarchyId)obj).HashHierarchy);
    }

    public override int GetHashCode()
    {
      int hash = 17;
      foreach (string hashPart in HashHierarchy)
      {
        hash = unchecked(hash * 31 + hashPart.GetHashCode());
      }
      // Each part multiplies the running value by 31 before adding its hash, so order matters; an
      // empty list gives 17 * 9221 = 156757.
      return unchecked(hash * 9221);
    }
  }
}
