/*
 * Exposes the connections of a wire that point at references, so NetFixOCon can find reference
 * UIds that no element of the net carries. GetOCONs filters WireData.Connections by type, in their
 * stored order.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FixOCon
{
   /// <summary>
   /// See <c>WireBaseCurrent</c> for an generell description of a wire.
   /// </summary>
   internal class WireFixOCon : WireBaseCurrent
   {
      #region public

      /// <summary>
      /// Class <c>WireFixOCon</c> constructor.
      /// </summary>
      public WireFixOCon(NetBaseCurrent netBase, Func<IExchangeWireCurrent> createWireExchangeToDecorate)
         : base(netBase, createWireExchangeToDecorate)
      { }

      #endregion public

      /// <summary>
      /// Returns all OCONs.
      /// </summary>
      /// <returns>All OCONs.</returns>
      public IEnumerable<ConnectionToReferenceDataCurrent> GetOCONs()
      {
         // The method is an iterator, so this null check runs at first enumeration rather than at
         // the call, and a null WireData yields nothing.
         if (this.WireData != null)
         {
            foreach (var connection in this.WireData.Connections)
            {
               // Other connection kinds, such as connections to parts, are skipped.
               if (connection is ConnectionToReferenceDataCurrent)
               {
                  yield return (ConnectionToReferenceDataCurrent)connection;
               }
            }
         }
      }
   }
}
