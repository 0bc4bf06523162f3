/*
 * Holds one operand reference used by the block-logic instruction compiler: a unique id, the
 * operand ident, debug request flags and the debug responses gathered for them, an optional
 * temporary cross-reference location, and nested index references for array access. Copies are
 * made by the copy constructor, which deep-copies the nested index references by recursion through
 * Clone, so a copy's index tree can be changed without touching the source.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
   using System.Collections.Generic;

   using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

   using ICallInfo = Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo;


   public class InstructionCompilerReference : IReference
   {

      /// <summary>
      /// Copies only UId, Operand and, if asked, DebugRequest; TempXRefLocation, KeepAlive and
      /// CompilerIdent stay at their defaults, and DebugResponse starts as a new empty list.
      /// </summary>
      public InstructionCompilerReference(IReference reference, bool copyDebugRequest = false)
      {
         // Without the flag the copy keeps DebugRequest at 0, so a copy does not repeat the
         // source's debug request.
         if (copyDebugRequest)
         {
            m_DebugRequestFlags = reference.DebugRequest;
         }
         m_Operand = reference.Operand;
         m_UId = reference.UId;

         // Any other IReference implementation yields no index data here, so the copy keeps the
         // empty default jagged array.
         var instructionCompilerReference = reference as InstructionCompilerReference;
         if (instructionCompilerReference != null)
         {
            m_ArrayIndexReferences = Clone(instructionCompilerReference.ArrayIndexReferences);
         }
      }

      /// <summary>
      /// Builds a new jagged array of the same shape, wrapping every element in a fresh
      /// InstructionCompilerReference. For example, a 2x1 index tree gives two new inner arrays of
      /// one new reference each.
      /// </summary>
      private static IReference[][] Clone(IReference[][] array)
      {
         IReference[][] newArray = new IReference[array.Length][];
         for (int index1 = 0; index1 < newArray.Length; index1++)
         {
            IReference[] innerArray = new IReference[array[index1].Length];
            for (int index2 = 0; index2 < innerArray.Length; index2++)
            {
               // Calling the copy constructor here recurses, so nested index trees of any depth
               // are copied too, each element without its debug request.
               innerArray[index2] = new InstructionCompilerReference(array[index1][index2], false);
            }
            newArray[index1] = innerArray;
         }
         
         return newArray;
      }

      public InstructionCompilerReference(int uid, IIdent operand)
         : this(uid, operand, 0)
      {
      }

      public InstructionCompilerReference(int uid, IIdent operand, PlcLanguages.Compiler.DebugRequestFlags debugRequestFlags)
         : this(uid, operand, debugRequestFlags, default(Lang.CrossReference.DOLExternal.CrossRefLocation?))
      {
      }

      public InstructionCompilerReference(int uid, IIdent operand, Lang.CrossReference.DOLExternal.CrossRefLocation? tempXRefLocation)
         : this(uid, operand, 0, tempXRefLocation)
      {
      }

      /// <summary>
      /// All three public uid/operand constructors end here, passing 0 flags or a null location
      /// where they give none; ArrayIndexReferences stays empty.
      /// </summary>
      private InstructionCompilerReference(int uid, IIdent operand, PlcLanguages.Compiler.DebugRequestFlags debugRequestFlags, Lang.CrossReference.DOLExternal.CrossRefLocation? tempXRefLocation)
      {

         m_UId = uid;
         m_Operand = operand;
         m_DebugRequestFlags = debugRequestFlags;
         m_TempXRefLocation = tempXRefLocation;
      }


      #region IReference Members

      public bool KeepAlive
      {
         get
         {
            return m_KeepAlive;
         }
         set
         {
            m_KeepAlive = value;
         }
      }

      public int UId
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

      public IIdent Operand
      {
         get
         {
            return m_Operand;
         }
         set
         {
            m_Operand = value;
         }
      }

      public Lang.CrossReference.DOLExternal.CrossRefLocation? TempXRefLocation
      {
         get
         {
            return m_TempXRefLocation;
         }
         set
         {
            m_TempXRefLocation = value;
         }
      }

      public IReference[][] ArrayIndexReferences
      {
         get { return m_ArrayIndexReferences; }
         set { m_ArrayIndexReferences = value; }
      }

      public ICompilerIdent CompilerIdent { get; set; }

      public PlcLanguages.Compiler.DebugRequestFlags DebugRequest
      {
         get { return m_DebugRequestFlags; }
         set { m_DebugRequestFlags = value; }
      }

      /// <summary>
      /// Has no setter: callers add responses to this one list, which is created with the object.
      /// </summary>
      public ICollection<PlcLanguages.Compiler.IDebugResponse> DebugResponse
      {
         get { return m_DebugResponse; }
      }

      #endregion

      #region fields ---------------------------------------------------------

      private PlcLanguages.Compiler.DebugRequestFlags m_DebugRequestFlags;
      private readonly List<PlcLanguages.Compiler.IDebugResponse> m_DebugResponse = new List<PlcLanguages.Compiler.IDebugResponse>();

      private int m_UId;
      private IIdent m_Operand;
      private Lang.CrossReference.DOLExternal.CrossRefLocation? m_TempXRefLocation;
      private bool m_KeepAlive;
      /// <summary>
      /// Starts as an empty jagged array rather than null, so readers can iterate without a check.
      /// </summary>
      private IReference[][] m_ArrayIndexReferences = new IReference[0][];

      #endregion fields
   }

}
