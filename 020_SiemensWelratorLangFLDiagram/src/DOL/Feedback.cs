/*
 * Collects, for one operand, the distinct objects that read it and those that write it, and
 * decides from their counts whether the operand forms a feedback.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL

{
   public class Feedback
   {
      #region LIFECYCLE

      public Feedback(IOperand op)
      {
         m_Operand = op;
      }

      #endregion

      #region METHODS

      public void AddReader(object p)
      {
         if (!m_Reader.Contains(p))
         {
            m_Reader.Add(p);
         }
      }

      public void AddWriter(object p)
      {
         if (!m_Writer.Contains(p))
         {
            m_Writer.Add(p);
         }
      }

      public bool IsFeedback()
      {
         // Readers count once however many there are. The result is true for two or more writers,
         // or for one writer plus any reader; one writer and three readers, for example, gives 1 +
         // 1 > 1.
         return (m_Reader.Count > 0 ? 1 : 0) + m_Writer.Count > 1;
      }

      #endregion

      #region FIELDS

      private IOperand m_Operand;

      private IFLDList<Object> m_Reader = TypedVector<object>.Create();
      private IFLDList<Object> m_Writer = TypedVector<object>.Create();

      #endregion

      #region PROPERTIES

      internal IFLDList<Object> Reader
      {
         get { return m_Reader; }
      }

      internal IFLDList<Object> Writer
      {
         get { return m_Writer; }
      }

      #endregion
   }
}
