/*
 * Carries a net's name, programming language, routed flag, ref id and UId and writes them to an
 * IExchangeNetV11. CheckConsistency requires only the language and the routed flag. CopyTo folds
 * each Add call's bool result into its return value, so one failing call makes the whole copy
 * report false.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11
{
   class NetDataV11
   {
      #region Member

      private String m_Name;

      private ProgrammingLanguage? m_Language;

      private Boolean? m_Routed;

      private Int32? m_RefId;

      private Int32? m_UId;

      #endregion Member

      #region Properties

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

      public ProgrammingLanguage? Language
      {
         get
         {
            return m_Language;
         }
         set
         {
            m_Language = value;
         }
      }

      public Boolean? Routed
      {
         get
         {
            return m_Routed;
         }
         set
         {
            m_Routed = value;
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

      #endregion Properties

      #region Methodes

      /// <summary>
      /// Name, RefId and UId may be missing without an error. The checks read the properties, which
      /// return the same fields.
      /// </summary>
      public void CheckConsistency()
      {
         if (!Language.HasValue)
            throw new NetException("missing language");

         if (!Routed.HasValue)
            throw new NetException("missing routed flag");
      }

      /// <summary>
      /// The &amp;= keeps false once any call fails, yet later calls still run. For example,
      /// AddName true, AddLang false and AddRouted true yields false.
      /// </summary>
      public bool CopyTo(IExchangeNetV11 netSerializer)
      {
         bool success = true;

         // Called even when Name is null, so the serializer receives null instead of the name
         // being skipped.
         success &= netSerializer.AddName(Name);

         if (Language.HasValue)
            success &= netSerializer.AddLang(Language.Value);

         if (Routed.HasValue)
            success &= netSerializer.AddRouted(Routed.Value);

         if (RefId.HasValue)
            success &= netSerializer.AddRefId(RefId.Value);

         if (UId.HasValue)
            success &= netSerializer.AddUId(UId.Value);

         return success;
      }

      #endregion Methodes
   }
}
