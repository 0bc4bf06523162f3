/*
 * Declares an assembly attribute, a 16-byte exception_ptr struct, and, in namespace b, several
 * exception types plus ModuleUninitializer. ModuleUninitializer is one process-wide stack of
 * EventHandler callbacks. AddHandler pushes onto it under a static lock, and when the current
 * AppDomain unloads or the process exits, the stored handlers run newest first under the same
 * lock. ModuleLoadExceptionHandlerException carries a nested exception beside InnerException and
 * keeps it through serialization and ToString.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace vc.cppcli.attributes.d
{
   [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=true)]
   internal class CppInlineNamespaceAttribute: System.Attribute
   {
      public CppInlineNamespaceAttribute(string A_0)
      {
      }
   }
}

namespace std
{
   /// <summary>
   /// StructLayout sets 16 bytes although m_Data is only 8. The struct is reached through pointers,
   /// as Destroy shows, and no member reads m_Data.
   /// </summary>
   [NativeCppClass]
   [StructLayout(LayoutKind.Sequential, Size=16)]
   internal struct exception_ptr
   {
      long m_Data;

      /// <summary>
      /// Forwards the pointer to Module1.__ExceptionPtrDestroy; nothing on the managed side is
      /// changed.
      /// </summary>
      public static unsafe void Destroy(exception_ptr* A_0)
      {
         Module1.__ExceptionPtrDestroy(A_0);
      }
   }
}

namespace b
{
   [System.Serializable]
   internal class Exception: System.Exception
   {
      /// <summary>
      /// Serialization constructor that restores state through the base class only, since this
      /// class adds no fields.
      /// </summary>
      protected Exception(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
      {
      }

      public Exception(string message, System.Exception innerException): base(message, innerException)
      {
      }

      public Exception(string message): base(message)
      {
      }
   }

   [System.Serializable]
   internal class ModuleLoadException: System.Exception
   {
      public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

      protected ModuleLoadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
      {
      }

      public ModuleLoadException(string message, System.Exception innerException): base(message, innerException)
      {
      }

      public ModuleLoadException(string message): base(message)
      {
      }
   }

   [System.Serializable]
   internal class ModuleLoadExceptionHandlerException: ModuleLoadException
   {
      /// <summary>
      /// Placeholders are filled by ToString: {0} the exception's type, {1} Message, {2} the inner
      /// exception text, {3} the nested exception text.
      /// </summary>
      const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
      System.Exception m_NestedException;

      protected ModuleLoadExceptionHandlerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
      {
         // Reads the entry that GetObjectData writes under the same key, so renaming either side
         // breaks deserialization.
         NestedException = (System.Exception)info.GetValue("NestedException", typeof(System.Exception));
         System.GC.KeepAlive(this);
      }

      /// <summary>
      /// Stores nestedException beside the base InnerException. Either may be null, and ToString
      /// prints an empty section for a null one.
      /// </summary>
      public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException): base(message, innerException)
      {
         NestedException = nestedException;
      }

      public System.Exception NestedException
      {
         get
         {
            return m_NestedException;
         }
         set
         {
            m_NestedException = value;
         }
      }

      /// <summary>
      /// Null inner or nested exceptions, and a null Message, become empty strings before
      /// formatting. Example: with no inner exception and a nested N, the primary section is blank
      /// and the nested section holds N.ToString().
      /// </summary>
      public override string ToString()
      {
         string t;
         if (null != base.InnerException)
            t = (base.InnerException).ToString();
         else
            t = string.Empty;
         string u;
         if (null != NestedException)
            u = (NestedException).ToString();
         else
            u = string.Empty;
         object[] v = new object[4] { GetType(), Message ?? string.Empty, t, u };
         string text = string.Format(formatString, v);
         System.GC.KeepAlive(this);
         return text;
      }

      /// <summary>
      /// Writes NestedException after the base data, under the key the serialization constructor
      /// reads; the value may be null.
      /// </summary>
      [System.Security.SecurityCritical]
      public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
      {
         base.GetObjectData(info, context);
         info.AddValue("NestedException", NestedException, typeof(System.Exception));
         System.GC.KeepAlive(this);
      }
   }

   /// <summary>
   /// As a Stack, it runs handlers in reverse order of registration.
   /// </summary>
   internal class ModuleUninitializer: System.Collections.Stack
   {
      /// <summary>
      /// Shared by AddHandler and SingletonDomainUnload, so pushing a handler and running the
      /// handlers never overlap across threads.
      /// </summary>
      static object @lock;
      internal static ModuleUninitializer _ModuleUninitializer;

      [System.Security.SecuritySafeCritical]
      internal void AddHandler(System.EventHandler handler)
      {
         bool lockTaken = false;
         // PrepareConstrainedRegions prepares the finally that releases the lock ahead of time.
         // Monitor.Enter with ref lockTaken lets finally exit only when the lock was actually
         // taken.
         System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
         try
         {
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            System.Threading.Monitor.Enter(@lock, ref lockTaken);
            // PrepareDelegate prepares the handler's code at registration, so it does not need
            // preparing when it runs during unload.
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
            Push(handler);
         }
         finally
         {
            if (lockTaken)
               System.Threading.Monitor.Exit(@lock);
         }
      }

      [System.Security.SecurityCritical]
      static ModuleUninitializer()
      {
         // The lock is created before the singleton, and both exist before any static member is
         // first used, so AddHandler on _ModuleUninitializer always finds @lock set.
         @lock = new object();
         ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
      }

      [System.Security.SecuritySafeCritical]
      private ModuleUninitializer()
      {
         // One delegate is subscribed to both DomainUnload and ProcessExit.
         System.EventHandler p = new System.EventHandler(SingletonDomainUnload);
         System.AppDomain.CurrentDomain.DomainUnload += p;
         System.AppDomain.CurrentDomain.ProcessExit += p;
      }

      [System.Security.SecurityCritical]
      [System.Runtime.ConstrainedExecution.PrePrepareMethod]
      void SingletonDomainUnload(object source, System.EventArgs arguments)
      {
         bool lockTaken = false;
         System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
         try
         {
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            System.Threading.Monitor.Enter(@lock, ref lockTaken);
            // Stack enumeration starts at the top: pushing A then B runs B first. Handlers are not
            // popped, so they stay on the stack after running. An exception from a handler ends
            // the loop, but the finally blocks still dispose the enumerator and release the lock.
            System.Collections.IEnumerator enumerator = GetEnumerator();
            try
            {
               while (enumerator.MoveNext())
               {
                  System.EventHandler p = (System.EventHandler)enumerator.Current;
                  p(source, arguments);
               }
            }
            finally
            {
               System.IDisposable disposable = enumerator as System.IDisposable;
               if (null != disposable)
                  disposable.Dispose();
            }
         }
         finally
         {
            if (lockTaken)
               System.Threading.Monitor.Exit(@lock);
         }
      }
   }

   /// <summary>
   /// Has only a parameterless and a serialization constructor, so its Message is the default from
   /// System.Exception.
   /// </summary>
   [System.Serializable]
   internal class OpenMPWithMultipleAppdomainsException: System.Exception
   {
      protected OpenMPWithMultipleAppdomainsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context): base(info, context)
      {
      }

      public OpenMPWithMultipleAppdomainsException()
      {
      }
   }
}
