/*
 * Gathers the scalar fields, template lists, equation, view info and connection lists of a V12
 * part and writes them to an IExchangePartV12. The object is filled through setters, and
 * CheckConsistency verifies the required scalar fields. CopyTo emits the scalars first and then
 * each list in order, folding every Add result into one success flag. Connections of the subtype
 * ConnectionToCallPartParameterDataV12 go through the call-part serializer interface, so a part
 * holding them needs a serializer that also implements IExchangeCallPartV12.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using FLGraphicEditor = Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12
{
   class PartDataV12
   {
      #region Member

      private string m_DisplayName = null;

      private Int32? m_UId = null;

      private String m_Gate = null;

      /// <summary>
      /// Nullable so that an absent value differs from false. CheckConsistency rejects null.
      /// </summary>
      private Boolean? m_DisableENO = null;

      private Int32? m_CommentId;

      private String m_CommentString;

      /// <summary>
      /// The three template lists and the two connection lists start empty, so CopyTo loops over
      /// nothing rather than meeting null. The setters can still assign null, which CopyTo checks
      /// for.
      /// </summary>
      private IList<TemplateTypeV12> m_TemplateTypes = new List<TemplateTypeV12>();

      private IList<TemplateCardinalityV12> m_TemplateCardinalities = new List<TemplateCardinalityV12>();

      private IList<TemplateOperationV12> m_TemplateOperations = new List<TemplateOperationV12>();

      /// <summary>
      /// Null unless set, in which case CopyTo omits the equation entirely.
      /// </summary>
      private EquationContainerV12 m_Equation;

      private ViewInfoDataV12 m_ViewInfo;

      private IList<ConnectionToPartDataV12> m_NegatedConnections = new List<ConnectionToPartDataV12>();

      private IList<ConnectionToPartDataV12> m_InvisibleConnections = new List<ConnectionToPartDataV12>();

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

      public String Gate
      {
         get
         {
            return m_Gate;
         }
         set
         {
            m_Gate = value;
         }
      }

      public Boolean? DisableENO
      {
         get
         {
            return m_DisableENO;
         }
         set
         {
            m_DisableENO = value;
         }
      }

      public int? CommentId
      {
         get
         {
            return m_CommentId;
         }
         set
         {
            m_CommentId = value;
         }
      }

      public String CommentString
      {
         get
         {
            return m_CommentString;
         }
         set
         {
            m_CommentString = value;
         }
      }

      public IList<TemplateTypeV12> TemplateTypes
      {
         get
         {
            return m_TemplateTypes;
         }
         set
         {
            m_TemplateTypes = value;
         }
      }

      public IList<TemplateCardinalityV12> TemplateCardinalities
      {
         get
         {
            return m_TemplateCardinalities;
         }
         set
         {
            m_TemplateCardinalities = value;
         }
      }

      public IList<TemplateOperationV12> TemplateOperations
      {
         get
         {
            return m_TemplateOperations;
         }
         set
         {
            m_TemplateOperations = value;
         }
      }

      public EquationContainerV12 Equation
      {
         get
         {
            return m_Equation;
         }
         set
         {
            m_Equation = value;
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

      public IList<ConnectionToPartDataV12> NegatedConnections
      {
         get
         {
            return m_NegatedConnections;
         }
         set
         {
            m_NegatedConnections = value;
         }
      }

      public IList<ConnectionToPartDataV12> InvisibleConnections
      {
         get
         {
            return m_InvisibleConnections;
         }
         set
         {
            m_InvisibleConnections = value;
         }
      }

      public String DisplayName
      {
         get
         {
            return m_DisplayName;
         }
         set
         {
            m_DisplayName = value;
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
      /// Throws NetException for the first missing required field, in the order DisableENO,
      /// CommentId, gate, UId, Layer. Passing checkGate false lets a null, empty or whitespace-only
      /// gate such as "  " pass. CommentString, equation, view info and the lists are never
      /// checked.
      /// </summary>
      public void CheckConsistency(bool checkGate = true)
      {
         if (!m_DisableENO.HasValue)
            throw new NetException("missing disableENO");

         if (!m_CommentId.HasValue)
            throw new NetException("missing CommentId");

         if (checkGate && String.IsNullOrWhiteSpace(m_Gate))
            throw new NetException("missing gate");

         if (!m_UId.HasValue)
            throw new NetException("missing UId");

         if (!m_Layer.HasValue)
            throw new NetException("missing Layer");
      }

      /// <summary>
      /// Emits UId, gate, DisableENO, comment id, comment text and layer, then every template type,
      /// cardinality and operation, then the equation and view info, and finally the negated and
      /// invisible connections. Each call's bool result is ANDed into success, so one false makes
      /// the result false while the remaining calls still run.
      /// </summary>
      public bool CopyTo(IExchangePartV12 partSerializer)
      {
         bool success = true;

         if (m_UId.HasValue)
            success &= partSerializer.AddUId(m_UId.Value);

         // Sent without a null check, so a gate that CheckConsistency allowed to be blank is still
         // passed on as it is.
         success &= partSerializer.AddGate(m_Gate);

         if (m_DisableENO.HasValue)
            success &= partSerializer.AddDisableENO(m_DisableENO.Value);

         if (m_CommentId.HasValue)
            success &= partSerializer.AddCommentId(m_CommentId.Value);

         if (m_CommentString != null)
            success &= partSerializer.AddCommentString(m_CommentString);

         if (m_Layer.HasValue)
            success &= partSerializer.AddLayer(m_Layer.Value);

         if (m_TemplateTypes != null)
         {
            foreach (TemplateTypeV12 templateType in m_TemplateTypes)
            {
               // One call per list entry in list order. Two templates with the same name produce
               // two calls, since nothing here removes duplicates.
               success &= partSerializer.AddTemplateType(templateType.Name, templateType.Type, templateType.Auto);
            }
         }

         if (m_TemplateCardinalities != null)
         {
            foreach (TemplateCardinalityV12 templateCardinality in m_TemplateCardinalities)
            {
               success &= partSerializer.AddTemplateCardinality(templateCardinality.Name, templateCardinality.Cardinality);
            }
         }

         if (m_TemplateOperations != null)
         {
            foreach (TemplateOperationV12 templateOperation in m_TemplateOperations)
            {
               success &= partSerializer.AddTemplateOperation(templateOperation.Name, templateOperation.Operation);
            }
         }

         // Both equation properties are passed in a single call, with no check on the text.
         if (m_Equation != null)
            success &= partSerializer.AddEquation(m_Equation.Valid, m_Equation.Equation);

         // The five view-info values go in one call in the order Start, Heigth, Width, XPos, YPos,
         // which the serializer's parameters must match.
         if (m_ViewInfo != null)
            success &= partSerializer.AddViewInfo(m_ViewInfo.Start, m_ViewInfo.Heigth, m_ViewInfo.Width, m_ViewInfo.XPos, m_ViewInfo.YPos);

         if (m_NegatedConnections != null)
         {
            foreach (ConnectionToPartDataV12 conn in m_NegatedConnections)
            {
               // Parameter connections need the call-part serializer, so when such a connection is
               // present partSerializer must also implement IExchangeCallPartV12, otherwise the
               // cast throws InvalidCastException. Only ConnectionName is passed, and the part UId
               // and comment are not used here.
               if (conn is ConnectionToCallPartParameterDataV12)
                  success &= ((IExchangeCallPartV12)partSerializer).AddNegationForParameterConnection(conn.ConnectionName);
               else
                  success &= partSerializer.AddNegationForConnection(conn.ConnectionName);
            }
         }

         if (m_InvisibleConnections != null)
         {
            foreach (ConnectionToPartDataV12 conn in m_InvisibleConnections)
            {
               // Same split as for negated connections. A ConnectionToCallPartParameterDataV12
               // entry goes through the IExchangeCallPartV12 cast, and any other entry goes
               // through the plain part call.
               if (conn is ConnectionToCallPartParameterDataV12)
                  success &= ((IExchangeCallPartV12)partSerializer).AddInvisibleForParameterConnection(conn.ConnectionName);
               else
                  success &= partSerializer.AddInvisibleForConnection(conn.ConnectionName);
            }
         }

         return success;
      }
      #endregion Methodes
   }
}
