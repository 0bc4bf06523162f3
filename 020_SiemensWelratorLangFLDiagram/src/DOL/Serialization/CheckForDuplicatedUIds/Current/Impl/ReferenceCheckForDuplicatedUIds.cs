/*
 * Reference decorator that reports the UId it uses through IUIdProvider. UsedUIds yields nothing
 * when the reference has no UId and exactly one value otherwise; as an iterator it reads
 * ReferenceData each time it is enumerated.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckForDuplicatedUIds.Current.Impl
{
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
  using System;
  using System.Collections.Generic;

  internal class ReferenceCheckForDuplicatedUIds : ReferenceBaseCurrent, IUIdProvider
  {
    public ReferenceCheckForDuplicatedUIds(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
      : base(netBase, createReferenceExchangeToDecorate)
    {
    }
    public IEnumerable<int> UsedUIds
    {
      get
      {
        if (ReferenceData.UId != null)
        {
          // The cast unwraps the nullable UId, which the check above ensures is set.
          yield return (int)ReferenceData.UId;
        }
      }
    }
  }
}
