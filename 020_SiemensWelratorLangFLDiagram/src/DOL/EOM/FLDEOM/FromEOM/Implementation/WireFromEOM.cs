using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentDataToIdent.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Exception;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.Algo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation
{
   /// <summary>
   /// See <c>IWireEOM</c> for an generell description of a wire in EOM.
   /// </summary>
   internal class WireFromEOM : WireBaseCurrent, IExchangeWireEOM, IUpdateUIdAlgo, IIntegerUIdElementAlgo
   {
      #region public

      #region Construction

      /// <summary>
      /// Class <c>WireFromEOM</c> constructor.
      /// </summary>
      public WireFromEOM(NetBaseCurrent netBase, Func<IExchangeWireCurrent> createWireExchangeToDecorate)
         : base(netBase, createWireExchangeToDecorate)
      {
         this.WireData.Layer = ElementLayer.NEUTRAL;
      }

      #endregion Construction

      #endregion public

      #region protected

      #region Implementation

      /// <summary>
      /// Repairs wrong data which has been read in the writing process before the data will be exported.
      /// </summary>
      /// <returns>True if all data have been set succesfully.</returns>
      protected override bool UpdateData()
      {
         // Every wire must come in with a powerline state. A missing state aborts the export with
         // an exception instead of being defaulted.
         if (!this.WireData.IsPowerline.HasValue)
         {
            throw new FLDNetSerializationException("The 'IsPowerline' state has to be set for very wire by OPNS." +
               string.Format(" But the state is undefined for the wire with UId '{0}'.", this.WireData.UId.GetValueOrDefault()));
         }

         // Do not serialize the WireData.IsPowerline property, because for the new
         // graphic representation this complete wire has to be redrawn.

         return base.UpdateData();
      }

      #endregion Implementation

      #region Interface

      /// <summary>
      /// Interface <c>IExchangeWireEOM</c> implementation: parent -> net reference.
      /// </summary>
      IExchangeNetEOM IExchangeWireEOM.Parent
      {
         get
         {
            return (IExchangeNetEOM)this.NetBase;
         }
      }

      /// <summary>
      /// Interface <c>IExchangeWireEOM</c> implementations: Calls the base call, but ignores and does not export the flipflop info.
      /// </summary>
      bool IExchangeWireEOM.AddConnectionToCallPartParameter(string pinName, int partUId, int commentId)
      {
         // Passes null for the flipflop info, so any flipflop data is dropped for connections
         // added through this interface.
         return base.AddConnectionToCallPartParameter(pinName, partUId, commentId, null);
      }

      /// <summary>
      /// Interface <c>IExchangeWireEOM</c> implementations: Calls the base call, but ignores and does not export the flipflop info.
      /// </summary>
      bool IExchangeWireEOM.AddConnectionToPart(string pinName, int partUId, int commentId)
      {
         return base.AddConnectionToPart(pinName, partUId, commentId, null);
      }

      /// <summary>
      /// Interface <c>IUpdateUIdAlgo</c> implementation: 
      /// Update internal UIds by a new one.
      /// </summary>
      /// <param name="oldUId">The old UId.</param>
      /// <param name="newUId">The new UId.</param>
      /// <returns>Always true.</returns>
      bool IUpdateUIdAlgo.UpdateUId(int oldUId, int newUId)
      {
         // An old UId of 0 also matches a wire whose UId is null, which lets a wire without a UId
         // be assigned one.
         if ((oldUId == 0 && this.WireData.UId == null) || (this.WireData.UId != null && oldUId == this.WireData.UId.Value))
         {
            this.WireData.UId = newUId;
         }

         // Connections are renamed even when the wire's own UId did not match, because a wire can
         // point at a renamed part or reference while keeping its own UId.
         foreach (var connection in this.WireData.Connections)
         {
            if (connection is ConnectionToPartDataCurrent)
            {
               ConnectionToPartDataCurrent connectionToPart = (ConnectionToPartDataCurrent)connection;
               // A connection to a part with a null UId is left alone; it never matches oldUId,
               // not even when oldUId is 0.
               if (connectionToPart.PartUId != null)
               {
                  if (connectionToPart.PartUId.Value == oldUId)
                  {
                     connectionToPart.PartUId = newUId;
                  }
               }
            }
            else if (connection is ConnectionToReferenceDataCurrent)
            {
               ConnectionToReferenceDataCurrent connectionToReference = (ConnectionToReferenceDataCurrent)connection;
               if (connectionToReference.ReferenceUId == oldUId)
               {
                  connectionToReference.ReferenceUId = newUId;
               }
            }
         }

         return true;
      }

      /// <summary>
      /// Interface <c>IUpdateUIdAlgo</c> implementation: 
      /// Update internal UIds.
      /// </summary>
      /// <param name="oldToNewUId">Dictionary holding old UIds and there relevant new ones.</param>
      /// <returns>Always true.</returns>
      bool IUpdateUIdAlgo.UpdateUId(IDictionary<int, int> oldToNewUId)
      {
         // A null UId is looked up as 0, so a mapping from key 0 gives an unset wire a UId. This
         // differs from the single-UId overload only in that the lookup goes through the
         // dictionary.
         var oldUId = (this.WireData.UId).GetValueOrDefault();
         if (oldToNewUId.ContainsKey(oldUId))
         {
            this.WireData.UId = oldToNewUId[oldUId];
         }

         foreach (var connection in this.WireData.Connections)
         {
            if (connection is ConnectionToPartDataCurrent)
            {
               ConnectionToPartDataCurrent connectionToPart = (ConnectionToPartDataCurrent)connection;
               // Unlike the single-UId overload, a null part UId is treated as 0 here and can be
               // renamed through a mapping from 0.
               var partUId = (connectionToPart.PartUId).GetValueOrDefault();
               if (oldToNewUId.ContainsKey(partUId))
               {
                  connectionToPart.PartUId = oldToNewUId[partUId];
               }
            }
            else if (connection is ConnectionToReferenceDataCurrent)
            {
               ConnectionToReferenceDataCurrent connectionToReference = (ConnectionToReferenceDataCurrent)connection;
               var referenceUId = (connectionToReference.ReferenceUId);
               if (oldToNewUId.ContainsKey(referenceUId))
               {
                  connectionToReference.ReferenceUId = oldToNewUId[referenceUId];
               }
            }
         }
         return true;
      }

      #endregion Interface

      #endregion protected
   }
}
