/*
 * Groups readers and writers by operand, creating a Feedback on an operand's first use, and lists
 * the objects involved in every operand that forms a feedback. Clear empties the grouping, and
 * Count gives the number of operands seen.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL

{
   internal class FeedbackHash
   {
      #region FIELDS

      private Dictionary<IOperand, Feedback> m_Hash = new Dictionary<IOperand, Feedback>();

      #endregion

      #region LIFECYCLE

      public FeedbackHash()
      {
      }

      #endregion

      #region METHODS

      public void Add(IOperand op, object p, bool isWriter)
      {
         Feedback f;
         if (!m_Hash.TryGetValue(op, out f))
         {
            f = new Feedback(op);
            m_Hash[op] = f;
         }

         if (isWriter)
         {
            f.AddWriter(p);
         }
         else
         {
            f.AddReader(p);
         }
      }

      /// <summary>
      /// The list holds readers, then writers, for each feedback operand, in dictionary enumeration
      /// order. An object used by two such operands appears twice, since duplicates are not
      /// removed.
      /// </summary>
      public IFLDList<Object> GetParts()
      {
         IFLDList<Object> list = TypedVector<Object>.Create();

         foreach (KeyValuePair<IOperand, Feedback> keyVal in m_Hash)
         {
            Feedback f = keyVal.Value;
            if (f.IsFeedback())
            {
               list.AddRange(f.Reader);
               list.AddRange(f.Writer);
            }
         }

         return list;
      }

      public void Clear()
      {
         m_Hash.Clear();
      }

      #endregion

      #region PROPERTIES

      public int Count
      {
         get { return m_Hash.Count; }
      }

      #endregion
   }
}
