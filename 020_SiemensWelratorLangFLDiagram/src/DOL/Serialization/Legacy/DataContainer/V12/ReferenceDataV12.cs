/*
 * Holds a V12 reference element's UId, ident ref id, display string, conversion type and layer,
 * and writes them to an IExchangeReferenceV12. CheckConsistency requires UId, RefId and Layer.
 * CopyTo forwards the values that are set and leaves out unset nullable ones.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using FLGraphicEditor = Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12
{
   class ReferenceDataV12
   {
      #region Member

      private Int32? m_UId = null;

      private Int32? m_RefId = null;

      private String m_DisplayString = null;

      /// <summary>
      /// Optional: CheckConsistency does not check it, and CopyTo sends it only when set.
      /// </summary>
      private FLGraphicEditor.ConversionType? m_ConversionType;

      private FLGraphicEditor.ElementLayer? m_Layer;

      #endregion Member

      #region Properties

      public Int32? UId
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

      public Int32? RefId
      {
         get
         {
            return m_RefId;
         }
         set
         {
            m_RefId = value;
         }
      }

      public String DisplayString
      {
         get
         {
            return m_DisplayString;
         }
         set
         {
            m_DisplayString = value;
         }
      }

      public FLGraphicEditor.ConversionType? ConversionType
      {
         get
         {
            return m_ConversionType;
         }
         set
         {
            m_ConversionType = value;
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
      /// The order of the checks decides which message is thrown when several values are missing,
      /// with UId reported first.
      /// </summary>
      public void CheckConsistency()
      {
         if (!m_UId.HasValue)
            throw new NetException("missing UId");
         if (!m_RefId.HasValue)
            throw new NetException("missing RefId");
         if (!m_Layer.HasValue)
            throw new NetException("missing layer");
      }

      /// <summary>
      /// RefId is sent through AddIdentRefId, and the display string is passed even when null. For
      /// example, with only UId and Layer set, AddUId, AddDisplayName(null) and AddLayer are
      /// called. No Add result is read, so the method returns true whenever it completes.
      /// </summary>
      public bool CopyTo(IExchangeReferenceV12 referenceSerializer)
      {
         bool success = true;

         if (m_UId.HasValue)
            referenceSerializer.AddUId(m_UId.Value);

         if (m_RefId.HasValue)
            referenceSerializer.AddIdentRefId(m_RefId.Value);

         referenceSerializer.AddDisplayName(m_DisplayString);

         if (m_ConversionType.HasValue)
            referenceSerializer.AddConversionType(m_ConversionType.Value);

         if (m_Layer.HasValue)
            referenceSerializer.AddLayer(m_Layer.Value);

         return success;
      }

      #endregion Methodes
   }
}
