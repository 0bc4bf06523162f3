/*
 * Declares empty assembly-level attribute classes, and the managed side of MC7PlusExchangerIN,
 * which holds an unmanaged MC7PlusExchangerINUm pointer. GetInstructions forwards that pointer to
 * Module1.bjg. Disposing passes it to Module1.bjf and then Module1.delete, and clears it.
 */
namespace vc.cppcli.attributes.c
{
   /// <summary>
   /// The constructor discards A_0 and the class has no members, so applying the attribute records
   /// only its presence; AllowMultiple lets one assembly carry it several times.
   /// </summary>
   [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=true)]
   internal class CppInlineNamespaceAttribute: System.Attribute
   {
      public CppInlineNamespaceAttribute(string A_0)
      {
      }
   }
}

namespace vc.cppcli.attributes.g
{
   [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=true)]
   internal class CppInlineNamespaceAttribute: System.Attribute
   {
      public CppInlineNamespaceAttribute(string A_0)
      {
      }
   }
}

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.PlusOptimizer
{
   using std;
   using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
   using System;
   using System.Reflection;
   using System.Runtime.InteropServices;

   public partial class MC7PlusExchangerIN: IMC7plusExchange2, IDisposable
   {
      /// <summary>
      /// Set to null by ReleaseImpl, which makes a second Dispose a no-op.
      /// </summary>
      private unsafe MC7PlusExchangerINUm* m_Impl;

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
         GC.KeepAlive(this);
      }

      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
      {
         if (A_0)
            ReleaseImpl();
      }

      private unsafe void ReleaseImpl()
      {
         MC7PlusExchangerINUm* t = m_Impl;
         if (null != t)
         {
            // Module1.bjf runs on the object before it is handed to Module1.delete.
            Module1.bjf(t);
            Module1.delete(t, 0x30ul);
         }
         m_Impl = null;
      }

      /// <summary>
      /// Passes m_Impl to Module1.bjg without checking it, so it is meant to be called before
      /// Dispose.
      /// </summary>
      public unsafe NativeInstructionList* GetInstructions()
      {
         NativeInstructionList* t = Module1.bjg(m_Impl);
         GC.KeepAlive(this);
         return t;
      }
   };
}
