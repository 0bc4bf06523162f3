/*
 * Describes one instruction for the block-logic compiler: an MC7plus operator fixed at
 * construction, an optional call info, a condition, several boolean flags, operand type classes
 * and an ordered list of operand references. Callers build it with the operator and then set
 * properties and append references. References can be added through AddReference or through the
 * References list itself, since both reach the same list.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
   using System.Collections.Generic;

   using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
   using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

   using ICallInfo = Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo;


   public class InstructionCompilerStatement : IInstructionCompilerStatement
   {

      #region IInstructionCompilerStatement Members

      public PlusOperator Operation
      {
         get
         {
            return m_Operation;
         }
      }

      public PLInterface.ICallInfo CallInfo
      {
         get
         {
            return m_CallInfo;
         }
         set
         {
            m_CallInfo = value;
         }
      }

      public PLInterface.Condition Condition
      {
         get
         {
            return m_Condition;
         }
         set
         {
            m_Condition = value;
         }
      }

      public bool Negated
      {
         get
         {
            return m_Negated;
         }
         set
         {
            m_Negated = value;
         }
      }

      public bool Cond
      {
         get
         {
            return m_Cond;
         }
         set
         {
            m_Cond = value;
         }
      }

      public bool Eno
      {
         get
         {
            return m_Eno;
         }
         set
         {
            m_Eno = value;
         }
      }

      public bool Write
      {
         get
         {
            return m_Write;
         }
         set
         {
            m_Write = value;
         }
      }

      public bool NoInterrupt
      {
         get
         {
            return m_NoInterrupt;
         }
         set
         {
            m_NoInterrupt = value;
         }
      }

      public Lang.Types.DOLExternal.TypeSystem.TypeClass[] Types
      {
         get
         {
            return m_Types;
         }
         set
         {
            m_Types = value;
         }
      }

      public IList<IReference> References
      {
         get
         {
            return m_References;
         }
      }

      #endregion

      /// <summary>
      /// Only the operator is required; every other setting gets a default here and can be changed
      /// later through its property.
      /// </summary>
      public InstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator operation)
      {
         m_Operation = operation;
         m_CallInfo = null;
         // NEITHER is the starting condition until a caller sets another one.
         m_Condition = PLInterface.Condition.NEITHER;
         m_Negated = false;
         m_Cond = false;
         m_Eno = false;
         m_Write = false;
         m_NoInterrupt = false;
         // Types stays null, not empty, until a caller assigns it, so readers must handle null.
         m_Types = null;
         m_References = new List<IReference>();
      }

      /// <summary>
      /// Appends in call order without checking for duplicates, so a reference added twice appears
      /// twice.
      /// </summary>
      public void AddReference(IReference reference)
      {
         m_References.Add(reference);
      }

      #region fields ---------------------------------------------------------

      private readonly PlusOperator m_Operation;

      private ICallInfo m_CallInfo;
      private PLInterface.Condition m_Condition;
      private bool m_Negated;
      private bool m_Cond;
      private bool m_Eno;
      private bool m_Write;
      private bool m_NoInterrupt;
      private TypeClass[] m_Types;
      /// <summary>
      /// Readonly only fixes the list instance; its contents stay changeable through References and
      /// AddReference.
      /// </summary>
      private readonly List<IReference> m_References;

      #endregion fields
   }
}
