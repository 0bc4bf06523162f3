/*
 * Collects the instruction ident ref id, the EN and ENO display flags, a name and an instance
 * reference for a V11 instruction part, and writes them to an IExchangeInstructionPartV11. Values
 * are filled through unchecked setters and validated by CheckConsistency. CopyTo then forwards
 * them, sending only the values that are set.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11
{
   class InstructionPartDataV11
   {
      #region Member

      private IExchangeReferenceV11 m_InstanceReference;

      private Int32? m_InstructionIdentRefId;

      /// <summary>
      /// Nullable so that an unread flag can be told apart from false. CheckConsistency rejects
      /// null, while false is a valid value that CopyTo passes to AddEn.
      /// </summary>
      private Boolean? m_IsEnPinDisplayed;

      private Boolean? m_IsEnoPinDisplayed;

      private String m_Name;

      #endregion Member

      #region Properties

      public IExchangeReferenceV11 InstanceReference
      {
         get
         {
            return m_InstanceReference;
         }
         set
         {
            m_InstanceReference = value;
         }
      }

      public int? InstructionIdentRefId
      {
         get
         {
            return m_InstructionIdentRefId;
         }
         set
         {
            m_InstructionIdentRefId = value;
         }
      }

      public Boolean? IsEnPinDisplayed
      {
         get
         {
            return m_IsEnPinDisplayed;
         }
         set
         {
            m_IsEnPinDisplayed = value;
         }
      }

      public Boolean? IsEnoPinDisplayed
      {
         get
         {
            return m_IsEnoPinDisplayed;
         }
         set
         {
            m_IsEnoPinDisplayed = value;
         }
      }

      public String Name
      {
         get
         {
            return m_Name;
         }
         set
         {
            m_Name = value;
         }
      }

      #endregion Properties

      #region Methodes

      /// <summary>
      /// Requires the ref id, EN and ENO in that order and throws NetException for the first one
      /// missing. Name and InstanceReference may be null.
      /// </summary>
      public void CheckConsistency()
      {
         if (!m_InstructionIdentRefId.HasValue)
            throw new NetException("missing InstructionIdentRefId");

         if (!m_IsEnPinDisplayed.HasValue)
            throw new NetException("missing EN");

         if (!m_IsEnoPinDisplayed.HasValue)
            throw new NetException("missing ENO");
      }

      /// <summary>
      /// Sends ref id, EN, ENO and name in that order, skipping values that are null. For example,
      /// with only EN set to false, just AddEn(false) is called. No Add result is read, so the
      /// method returns true whenever it completes.
      /// </summary>
      public bool CopyTo(IExchangeInstructionPartV11 partSerializer)
      {
         bool success = true;

         if (m_InstructionIdentRefId.HasValue)
            partSerializer.AddInstructionIdentRefId(m_InstructionIdentRefId.Value);

         if (m_IsEnPinDisplayed.HasValue)
            partSerializer.AddEn(m_IsEnPinDisplayed.Value);

         if (m_IsEnoPinDisplayed.HasValue)
            partSerializer.AddEno(m_IsEnoPinDisplayed.Value);

         if (m_Name != null)
            partSerializer.AddName(m_Name);

         return success;
      }

      #endregion Methodes
   }
}
