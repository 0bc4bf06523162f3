/*
 * Represents a V12 wire, with its UId, powerline flag, layer, view info and the list of
 * connections it joins, and writes it to an IExchangeWireV12. CheckConsistency checks only the
 * wire's own scalar values. CopyTo emits UId and powerline, then one call per connection chosen by
 * its runtime type, then view info and layer. No Add result is read, so CopyTo returns true
 * whenever it completes.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using FLGraphicEditor = Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12
{
   class WireData
   {
      #region Member

      private Int32? m_UId = null;

      private Boolean? m_IsPowerline = null;

      /// <summary>
      /// Accepts any IBaseConnectionV12, but CopyTo handles only the three concrete connection
      /// classes. Starts empty, while the setter may assign null.
      /// </summary>
      private IList<IBaseConnectionV12> m_Connections = new List<IBaseConnectionV12>();

      private ViewInfoDataV12 m_ViewInfo;

      private FLGraphicEditor.ElementLayer? m_Layer;

      #endregion Member

      #region Properties

      public int? UId
      {
         get
         {
            return m_UId;
         }
         set
         {
            m_UId = value;
         }
      }

      public Boolean? IsPowerline
      {
         get
         {
            return m_IsPowerline;
         }
         set
         {
            m_IsPowerline = value;
         }
      }

      public IList<IBaseConnectionV12> Connections
      {
         get
         {
            return m_Connections;
         }
         set
         {
            m_Connections = value;
         }
      }

      public ViewInfoDataV12 ViewInfo
      {
         get
         {
            return m_ViewInfo;
         }
         set
         {
            m_ViewInfo = value;
         }
      }

      public FLGraphicEditor.ElementLayer? Layer
      {
         get
         {
            return m_Layer;
         }
         set
         {
            m_Layer = value;
         }
      }

      #endregion Properties

      #region Methodes

      /// <summary>
      /// Requires UId, layer and powerline flag, in that order. The connections list and its
      /// entries are not validated here.
      /// </summary>
      public void CheckConsistency()
      {
         if (!m_UId.HasValue)
            throw new NetException("missing UId");

         if (!m_Layer.HasValue)
            throw new NetException("missing layer");

         if (!m_IsPowerline.HasValue)
            throw new NetException("missing is powerline");
      }

      public bool CopyTo(IExchangeWireV12 wireSerializer)
      {
         bool success = true;

         if (m_UId.HasValue)
            wireSerializer.AddUId(m_UId.Value);

         if (m_IsPowerline.HasValue)
            wireSerializer.AddIsPowerline(m_IsPowerline.Value);

         if (m_Connections != null)
         {
            foreach (IBaseConnectionV12 connection in m_Connections)
            {
               // The parameter subtype must be tested before ConnectionToPartDataV12, because it
               // derives from it and would otherwise be sent through AddConnectionToPart.
               if (connection is ConnectionToCallPartParameterDataV12)
               {
                  ConnectionToCallPartParameterDataV12 connectionToCallPartParameterData = (ConnectionToCallPartParameterDataV12)connection;

                  // PartUId must be set, since .Value on an empty nullable throws
                  // InvalidOperationException. A missing CommentId is sent as 0, so CommentId null
                  // gives comment id 0, with CommentString passed as it is.
                  wireSerializer.AddConnectionToCallPartParameter(connectionToCallPartParameterData.ConnectionName, connectionToCallPartParameterData.PartUId.Value,
                       connectionToCallPartParameterData.CommentId.HasValue ? connectionToCallPartParameterData.CommentId.Value : 0, connectionToCallPartParameterData.CommentString);
               }
               else
               {
                  if (connection is ConnectionToPartDataV12)
                  {
                     ConnectionToPartDataV12 connectionToPartDataV12 = (ConnectionToPartDataV12)connection;

                     // Same rules as the parameter case: PartUId is required and a null CommentId
                     // becomes 0.
                     wireSerializer.AddConnectionToPart(connectionToPartDataV12.ConnectionName, connectionToPartDataV12.PartUId.Value,
                        connectionToPartDataV12.CommentId.HasValue ? connectionToPartDataV12.CommentId.Value : 0, connectionToPartDataV12.CommentString);
                  }
                  else
                  {
                     // Any connection that is neither part type is cast to
                     // ConnectionToReferenceDataV12, so another IBaseConnectionV12 implementation
                     // throws InvalidCastException here.
                     ConnectionToReferenceDataV12 connectionToReferenceDataV12 = (ConnectionToReferenceDataV12)connection;

                     // Only the reference UId is sent, and it is 0 if ReferenceUId was never
                     // assigned.
                     wireSerializer.AddConnectionToReference(connectionToReferenceDataV12.ReferenceUId);
                  }
               }
            }
         }

         if (m_ViewInfo != null)
            wireSerializer.AddViewInfo(m_ViewInfo.Start, m_ViewInfo.Heigth, m_ViewInfo.Width, m_ViewInfo.XPos, m_ViewInfo.YPos);

         if (m_Layer.HasValue)
            wireSerializer.AddLayer(m_Layer.Value);

         return success;
      }

      #endregion Methodes
   }
}
