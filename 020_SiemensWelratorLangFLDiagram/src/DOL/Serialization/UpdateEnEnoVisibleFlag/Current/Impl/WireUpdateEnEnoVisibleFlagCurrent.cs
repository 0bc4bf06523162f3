/*
 * Lets a wire report which parameters of a given part it connects to, serving the net's
 * INetworkInfo lookup. Only connections to part data count, and only those whose part UId matches.
 * Each one yields its connection name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateEnEnoVisibleFlag.Current.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateEnEnoVisibleFlag.Current.Impl
{
  internal class WireUpdateEnEnoVisibleFlagCurrent : WireBaseCurrent, IWireInfo
  {
    public WireUpdateEnEnoVisibleFlagCurrent(NetBaseCurrent netBase, Func<IExchangeWireCurrent> createWireExchangeToDecorate)
      : base(netBase, createWireExchangeToDecorate)
    {

    }

    /// <summary>
    /// Lazy: nothing is read until enumerated. A null Connections yields nothing.
    /// </summary>
    public IEnumerable<string> GetConnectedParametersOfPart(int uId)
    {
      if (Connections != null)
      {
        // Connections that are not ConnectionToPartDataCurrent are filtered out before the cast,
        // so the as never yields null. Example: connections to part 5 "en" and part 7 "in" give
        // only "en" for uId 5.
        foreach (var bcl in Connections.Where(a => a is ConnectionToPartDataCurrent).Select(a => a as ConnectionToPartDataCurrent).Where(a => a.PartUId == uId))
        {
          yield return bcl.ConnectionName;
        }
      }
    }
  }
}
