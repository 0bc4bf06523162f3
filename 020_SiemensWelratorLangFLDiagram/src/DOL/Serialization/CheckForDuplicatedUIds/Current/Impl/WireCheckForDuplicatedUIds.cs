/*
 * Wire decorator that reports the UId it uses through IUIdProvider. UsedUIds yields nothing when
 * the wire has no UId and exactly one value otherwise, reading WireData anew on each enumeration.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckForDuplicatedUIds.Current.Impl
{
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
  using System;
  using System.Collections.Generic;

  internal class WireCheckForDuplicatedUIds : WireBaseCurrent, IUIdProvider
  {
    public WireCheckForDuplicatedUIds(NetBaseCurrent netBase, Func<IExchangeWireCurrent> createWireExchangeToDecorate)
      : base(netBase, createWireExchangeToDecorate)
    {
    }

    public IEnumerable<int> UsedUIds
    {
      get
      {
        if (WireData.UId != null)
        {
          // The cast unwraps the nullable UId, which the check above ensures is set.
          yield return (int)WireData.UId;
        }
      }
    }
  }
}
