/*
 * Records one ident merge as a target ref id plus the list of merged idents, checked once in the
 * constructor and then exposed read-only.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker
{
  using System;
  using System.Collections.Generic;
  using DOLExternal.Ident;
  using DOLExternal.Notification;

  internal class IdentMergeInfo : IIdentMergeInfo
  {
    private IList<IIdent> m_MergedIdents;
    private uint m_MergeTarget;

    public IdentMergeInfo(uint mergeTargetRefId, IList<IIdent> mergedIdents)
    {
      // Rejects a target of 0, then a null list, then an empty list, so every instance has a
      // nonzero target and at least one ident.
      if (mergeTargetRefId == 0)
      {
        throw new ArgumentException("RefId of merge target must not be 0", nameof(mergeTargetRefId));
      }

      if (mergedIdents is null)
      {
        throw new ArgumentNullException(nameof(mergedIdents));
      }

      if (mergedIdents.Count == 0)
      {
        throw new ArgumentException("List of merged idents must not be empty", nameof(mergedIdents));
      }

      m_MergeTarget = mergeTargetRefId;
      // The list is stored by reference, so later changes by the caller show through MergedIdents.
      m_MergedIdents = mergedIdents;
    }

    public IList<IIdent> MergedIdents => m_MergedIdents;

    public uint MergeTarget => m_MergeTarget;
  }
}
