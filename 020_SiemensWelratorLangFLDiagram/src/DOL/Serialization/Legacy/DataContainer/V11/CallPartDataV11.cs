/*
 * Holds the fields of a call part read from a V11 legacy source and writes them onto an
 * IExchangeCallPartV11 serializer. The property setters do no checks, so values may stay null
 * while the object is being filled. CheckConsistency then demands a call type and a BII-RefId.
 * CopyTo forwards whichever nullable values are set and skips the rest.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11
{
   class CallPartDataV11
   {
      #region Member

      /// <summary>
      /// Null until a caller sets it. CheckConsistency treats null as an error, while CopyTo simply
      /// leaves it out.
      /// </summary>
      private RepairCallBoxUsage.CallBoxUsage? m_CallBoxUsage = null;

      private int? m_BlockInterfaceInfoIdentRefId;

      private IExchangeReferenceV11 m_CodeBlockReference;

      private IExchangeReferenceV11 m_DataBlockReference;

      private string m_DisplayName;

      #endregion Member

      #region Properties

      public RepairCallBoxUsage.CallBoxUsage? CallBoxUsage
      {
         get
         {
            return m_CallBoxUsage;
         }
         set
         {
            m_CallBoxUsage = value;
         }
      }

      public int? BlockInterfaceInfoIdentRefId
      {
         get
         {
            return m_BlockInterfaceInfoIdentRefId;
         }
         set
         {
            m_BlockInterfaceInfoIdentRefId = value;
         }
      }

      public IExchangeReferenceV11 CodeBlockReference
      {
         get
         {
            return m_CodeBlockReference;
         }
         set
         {
            m_CodeBlockReference = value;
         }
      }

      public IExchangeReferenceV11 DataBlockReference
      {
         get
         {
            return m_DataBlockReference;
         }
         set
         {
            m_DataBlockReference = value;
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

      #endregion Properties

      #region Methodes

      /// <summary>
      /// Throws NetException for the first missing required value, checking the call type before
      /// the ref id, so a part missing both reports only "missing CallType". DisplayName is not
      /// required.
      /// </summary>
      public void CheckConsistency()
      {
         if (!m_CallBoxUsage.HasValue)
            throw new NetException("missing CallType");

         if (!m_BlockInterfaceInfoIdentRefId.HasValue)
            throw new NetException("missing BII-RefId");
      }

      /// <summary>
      /// Adds the call type, then the ref id, then the display name, each only when present. The
      /// Add calls' results are not read, so the method returns true whenever it completes.
      /// </summary>
      public bool CopyTo(IExchangeCallPartV11 partSerializer)
      {
         bool success = true;

         if (m_CallBoxUsage.HasValue)
            partSerializer.AddCallType(m_CallBoxUsage.Value);

         if (m_BlockInterfaceInfoIdentRefId.HasValue)
            partSerializer.AddBlockInterfaceInfoIdentRefId(m_BlockInterfaceInfoIdentRefId.Value);

         // egal optional
         if (m_DisplayName != null)
            partSerializer.AddDisplayName(m_DisplayName);

         return success;
      }

      #endregion Methodes
   }
}
