using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using Siemens.Welrator.PlcLanguages.Utilities;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
   /// <summary>
   /// Provides factory properties for the create-process.
   /// </summary>
   public class CreateParameters
   {
      #region creating options
      // Determines the width of the operand.
      private WidthOpns m_Width;
      /// <summary>
      /// Each set* flag records whether the option was assigned, so a default value can be told
      /// apart from an explicit one. The flags are never reset.
      /// </summary>
      internal WidthOpns Width
      {
         get
         {
            return m_Width;
         }
         set
         {
            m_Width = value;
            // Assigning the default value still sets the flag.
            m_IsSetWidth = true;
         }
      }

      private bool m_IsSetWidth;
      public bool IsSetWidth
      {
         get
         {
            return m_IsSetWidth;
         }
      }

      // Determines the range of the operand.
      private OperandRange m_Range;
      public OperandRange Range
      {
         get
         {
            return m_Range;
         }
         set
         {
            m_Range = value;
            m_IsSetRange = true;
         }
      }

      private bool m_IsSetRange;
      public bool IsSetRange
      {
         get
         {
            return m_IsSetRange;
         }
      }

      // Determines the access option (indirect, used for SimAccess)
      private STLAccessEOM m_AwlAccess;
      internal STLAccessEOM AwlAccess
      {
         get
         {
            return m_AwlAccess;
         }
         set
         {
            m_AwlAccess = value;
            m_IsSetAwlAccess = true;
         }
      }

      private bool m_IsSetAwlAccess;
      public bool IsSetAwlAccess
      {
         get
         {
            return m_IsSetAwlAccess;
         }
      }

      /// <summary>
      ///  instruction type used to call an other block (root use only!)
      /// </summary>
      public IIdent Callee { get; set; }

      /// <summary>
      /// Not exposed publicly; filled only by code inside this assembly.
      /// </summary>
      internal IIdentDataEOM CalleeData { get; set; }

      internal IIdentDataEOM InstanceDB { get; set; }

      /// <summary>
      /// instruction type used as generic interface
      /// instance of unknown type (root use only!)
      /// </summary>
      public IInstruction GenericInterface { get; set; }

      /// <summary>
      /// for some operation types little additional information is needed
      /// </summary>
      internal IIdentDataEOM IdentData { get; set; }

      // Comments of the operation
      private List<ICommentItemEOM> m_CommentList;
      public List<ICommentItemEOM> CommentList
      {
         get
         {
            return m_CommentList;
         }
         set
         {
            m_CommentList = value;
            // Assigning null still marks the list as set.
            m_IsSetCommentList = true;
         }
      }

      private bool m_IsSetCommentList;
      public bool IsSetCommentList
      {
         get
         {
            return m_IsSetCommentList;
         }
      }


      // Determines the condition code of the result (for all operand types except constants)
      private ConditionOpns m_Condition;
      internal ConditionOpns Condition
      {
         get
         {
            return m_Condition;
         }
         set
         {
            m_Condition = value;
            m_IsSetCondition = true;
         }
      }

      private bool m_IsSetCondition;
      public bool IsSetCondition
      {
         get
         {
            return m_IsSetCondition;
         }
      }

      // Determines the scope of the operand
      private OpnsOperandScope m_Scope;
      internal OpnsOperandScope Scope
      {
         get
         {
            return m_Scope;
         }
         set
         {
            m_Scope = value;
            m_IsSetScope = true;
         }
      }

      private bool m_IsSetScope;
      public bool IsSetScope
      {
         get
         {
            return m_IsSetScope;
         }
      }

      // Determines the operation identification number for constants, as
      // declared in the declarations table of the block.
      private int m_OperationID;
      /// <summary>
      /// Zero is a valid value; use IsSetOperationID to know whether it was given.
      /// </summary>
      public int OperationID
      {
         get
         {
            return m_OperationID;
         }
         set
         {
            m_OperationID = value;
            m_IsSetOperationID = true;
         }
      }

      private bool m_IsSetOperationID;
      public bool IsSetOperationID
      {
         get
         {
            return m_IsSetOperationID;
         }
      }

      // Determines UID of the operand
      private int m_Uid;
      public int Uid
      {
         get
         {
            return m_Uid;
         }
         set
         {
            m_Uid = value;
            m_IsSetUid = true;
         }
      }

      private bool m_IsSetUid;
      public bool IsSetUid
      {
         get
         {
            return m_IsSetUid;
         }
      }

      // Determines the parent of the eom (UId of ProgramUnit)
      private string m_ParentUid;
      /// <summary>
      /// No set flag here; null means not given.
      /// </summary>
      public string ParentUid
      {
         get
         {
            return m_ParentUid;
         }
         set
         {
            m_ParentUid = value;
         }
      }

      /// <summary>
      /// Position in act 
      /// </summary>
      private int m_ActPosition;
      public int ActPosition
      {
         get
         {
            return m_ActPosition;
         }
         set
         {
            m_ActPosition = value;
            m_IsSetActPosition = true;
         }
      }

      private bool m_IsSetActPosition;
      public bool IsSetActPosition
      {
         get
         {
            return m_IsSetActPosition;
         }
      }

      /// <summary>
      /// Token of the Operand
      /// </summary>
      private TokenBase m_OperationToken = null;
      public TokenBase OperationToken
      {
         get
         {
            return m_OperationToken;
         }
         set
         {
            m_OperationToken = value;
            // Unlike the other options, setting null clears the flag, so IsSetOperationToken means
            // a token is present.
            if (value == null)
            {
               m_IsSetOperationToken = false;
            }
            else
            {
               m_IsSetOperationToken = true;
            }
         }
      }

      private bool m_IsSetOperationToken = false;
      public bool IsSetOperationToken
      {
         get
         {
            return m_IsSetOperationToken;
         }
      }


      ///<summary>
      /// The second Uid of an block instruction (call), 
      ///  it is the lookup uid for BlockInterfaceInfo.
      /// </summary>     
      private int m_SecondUid;
      public int SecondUid
      {
         get
         {
            return m_SecondUid;
         }
         set
         {
            m_SecondUid = value;
            IsSetSecondUid = true;
         }
      }

      /// <summary>
      /// The setter is internal, so code in this assembly can clear the flag without changing the
      /// value.
      /// </summary>
      public bool IsSetSecondUid { get; internal set; }

      /// <summary>
      /// Uid of the block interface (BlockInterfaceInfo).
      /// </summary>
      private int m_BlockInterfaceInfoUid;
      public int BlockInterfaceInfoUid
      {
         get
         {
            return m_BlockInterfaceInfoUid;
         }
         set
         {
            m_BlockInterfaceInfoUid = value;
            IsSetBlockInterfaceInfoUid = true;
         }
      }

      public bool IsSetBlockInterfaceInfoUid { get; internal set; }

      /// <summary>
      /// Api name of the Operand
      /// </summary>
      private string m_OperandType;
      public string OperandType
      {
         get
         {
            return m_OperandType;
         }
         set
         {
            m_OperandType = value;
            IsSetOperandType = true;
         }
      }

      /// <summary>
      /// value determins if the IsSetOperandType is set
      /// </summary>
      public bool IsSetOperandType { get; set; }

      /// <summary>
      /// the operand is created by the compiler as part of an indexing operation.
      /// </summary>
      public bool IsIndexCreating { get; set; }
      #endregion

      #region private fields
      /// <summary>
      /// Filled inside this assembly with the context used when creating the operand or
      /// instruction.
      /// </summary>
      internal CreateDependency Dependency { get; set; }
      #endregion
   }
}
