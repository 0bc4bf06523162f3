/*
 * Supporting types for a mixed managed and native module. A scope object keeps a WriteByteDelegate
 * referenced until End or Dispose. Namespace b holds serializable exception types and
 * ModuleUninitializer, a singleton stack of handlers that runs when the application domain unloads
 * or the process exits. Many vc.cppcli namespaces each declare their own assembly-level
 * CppInlineNamespaceAttribute and char marker classes. A set of value types gives native layouts
 * nothing but a fixed byte size.
 */
using System;
using System.Runtime.CompilerServices;

using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Security;
using System.Collections;

#pragma warning disable 436

    /// <summary>
    /// The class only holds m_Obj: while the reference is set the delegate stays reachable, and End
    /// or Dispose(true) drops it so it can be collected.
    /// </summary>
    unsafe class WriteByteDelegateScope : IDisposable
    {
        public WriteByteDelegateScope(WriteByteDelegate obj) { m_Obj = obj; }
        /// <summary>
        /// End has the same effect as Dispose(true), so either one ends the scope, and calling both
        /// does no harm.
        /// </summary>
        public void End() { m_Obj = null; }

        void ReleaseDelegate() { m_Obj = null; }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0) {
                m_Obj = null;
            }
        }

        /// <summary>
        /// SuppressFinalize tells the runtime not to finalize this instance after explicit
        /// disposal; GC.KeepAlive keeps it reachable until both calls are done.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);

            GC.KeepAlive(this);
        }
        /// <summary>
        /// Null once the scope has ended.
        /// </summary>
        WriteByteDelegate m_Obj;
    }




    namespace b
    {
        /// <summary>
        /// Inside namespace b this type hides System.Exception, which is why the other classes here
        /// spell out System.Exception for base types and parameters.
        /// </summary>
        [Serializable]
        internal class Exception : System.Exception
        {
            /// <summary>
            /// Deserialization constructor required by the Serializable pattern; it only passes the
            /// stored state on to the base class.
            /// </summary>
            protected Exception(SerializationInfo info, StreamingContext context)
                : base(info, context) { }
            public Exception(string message, System.Exception innerException)
                : base(message, innerException) { }
            public Exception(string message)
                : base(message) { }
        }
        /// <summary>
        /// Derives from System.Exception directly, not from b.Exception;
        /// ModuleLoadExceptionHandlerException extends it with a second, nested exception.
        /// </summary>
        [Serializable]
        internal class ModuleLoadException : System.Exception
        {
            protected ModuleLoadException(SerializationInfo info, StreamingContext context)
                : base(info, context) { }
            public ModuleLoadException(string message, System.Exception innerException)
                : base(message, innerException) { }
            public ModuleLoadException(string message)
                : base(message) { }
            public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";
        }

        [Serializable]
        internal class ModuleLoadExceptionHandlerException : ModuleLoadException
        {
            /// <summary>
            /// Placeholder {0} receives the exception type, {1} the message, {2} the primary
            /// (inner) exception text and {3} the nested exception text, filled in by ToString.
            /// </summary>
            private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

            protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
                // Reads back the value GetObjectData stored under the same key; if the two key
                // strings differ, GetValue throws SerializationException during deserialization.
                NestedException = (System.Exception) info.GetValue("NestedException", typeof(System.Exception));
            }
            public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException)
                : base(message, innerException)
            {
                NestedException = nestedException;
            }

            public System.Exception NestedException
            {
                get { return m_NestedException; }
                set { m_NestedException = value; }
            }

            public override string ToString()
            {
                // A null inner or nested exception, and a null message below, become empty
                // strings, so the format always receives four non-null arguments.
                string inner = InnerException != null ? InnerException.ToString() : string.Empty;
                string nested = NestedException != null ? NestedException.ToString() : string.Empty;

                object[] args = new object[4];
                args[0] = GetType();
                args[1] = Message != null ? Message : string.Empty;
                args[2] = inner;
                args[3] = nested;

                return string.Format(formatString, args);
            }

            [SecurityCritical]
            public override void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                base.GetObjectData(info, context);
                // Stored with the declared type System.Exception so the deserialization
                // constructor can read it back as that type.
                info.AddValue("NestedException", NestedException, typeof(System.Exception));
            }

            private System.Exception m_NestedException;
        }

        /// <summary>
        /// Because it derives from Stack, handlers are kept last-in first-out, and the one added
        /// most recently runs first at unload.
        /// </summary>
        internal class ModuleUninitializer : Stack
        {
            [SecuritySafeCritical]
            private ModuleUninitializer()
            {
                // One handler is attached to both DomainUnload and ProcessExit, so whichever of
                // them is raised runs the registered handlers.
                EventHandler m_oDomainUnloadHandler = new EventHandler(this.SingletonDomainUnload);
                AppDomain.CurrentDomain.DomainUnload += m_oDomainUnloadHandler;
                AppDomain.CurrentDomain.ProcessExit += m_oDomainUnloadHandler;
            }
            [SecurityCritical]
            static ModuleUninitializer()
            {
                // The lock object is created before the singleton, so it already exists when any
                // code reaches AddHandler through _ModuleUninitializer.
                m_oLockObject = new object();
                _ModuleUninitializer = new ModuleUninitializer();
            }
            /// <summary>
            /// PrePrepareMethod asks for this handler to be prepared in advance so it can run as a
            /// constrained region during unload.
            /// </summary>
            [SecurityCritical]
            [System.Runtime.ConstrainedExecution.PrePrepareMethod]
            void SingletonDomainUnload(object source, EventArgs arguments)
            {
                bool lockTaken = false;
                // PrepareConstrainedRegions marks the following try block as a constrained
                // execution region, so its finally block is prepared before the body runs.
                RuntimeHelpers.PrepareConstrainedRegions();
                try
                {
                    RuntimeHelpers.PrepareConstrainedRegions();
                    // lockTaken becomes true only if the lock was really acquired, and the finally
                    // block exits the monitor only in that case.
                    Monitor.Enter(m_oLockObject, ref lockTaken);
                    // The stack is enumerated, not popped, so each raised event runs every handler
                    // registered so far, newest first; a handler that throws ends the loop for the
                    // rest.
                    foreach (EventHandler constructorPtr in this)
                        constructorPtr(source, arguments);
                } finally {
                    if (lockTaken)
                        Monitor.Exit(m_oLockObject);
                }
            }
            /// <summary>
            /// Pushes under the same lock the unload loop takes, so a registration from another
            /// thread cannot interleave with running the handlers.
            /// </summary>
            [SecuritySafeCritical]
            internal void AddHandler(EventHandler handler)
            {
                bool lockTaken = false;
                RuntimeHelpers.PrepareConstrainedRegions();
                try
                {
                    RuntimeHelpers.PrepareConstrainedRegions();
                    Monitor.Enter(m_oLockObject, ref lockTaken);
                    // PrepareDelegate readies the handler in advance so invoking it later inside
                    // the unload region needs no further preparation.
                    RuntimeHelpers.PrepareDelegate(handler);
                    Push(handler);
                } finally {
                    if (lockTaken)
                        Monitor.Exit(m_oLockObject);
                }
            }

            /// <summary>
            /// The only instance, since the constructor is private and the static constructor
            /// creates it; handlers are registered through AddHandler on it.
            /// </summary>
            internal static ModuleUninitializer _ModuleUninitializer;
            static object m_oLockObject;
        }


        /// <summary>
        /// Adds no message of its own, so the parameterless constructor leaves the default
        /// System.Exception message.
        /// </summary>
        [Serializable]
        class OpenMPWithMultipleAppdomainsException : System.Exception
        {
            protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context) {}
            public OpenMPWithMultipleAppdomainsException() {}
        }

    }

namespace vc
{
    namespace cppcli
    {
        namespace attributes
        {
            namespace x {
                /// <summary>
                /// Assembly-level and allowed many times; the constructor stores nothing, so an
                /// instance exposes no property holding the string.
                /// </summary>
                [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
                internal class CppInlineNamespaceAttribute : Attribute
                {
                    public CppInlineNamespaceAttribute(string A_0) {}
                }
            };
        }
    }
}

namespace vc
{
    namespace cppcli
    {
        namespace attributes
        {
            namespace p {
                /// <summary>
                /// Same shape as the attribute in namespace x; its own namespace keeps the shared
                /// class name from clashing.
                /// </summary>
                [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
                internal class CppInlineNamespaceAttribute : Attribute
                {
                    public CppInlineNamespaceAttribute(string A_0) {}
                }
            };
        }
    }
}

namespace vc
{
    namespace cppcli
    {
        namespace attributes
        {
            namespace e {
                /// <summary>
                /// Another copy of the same attribute, distinguished only by its namespace.
                /// </summary>
                [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
                internal class CppInlineNamespaceAttribute : Attribute
                {
                    public CppInlineNamespaceAttribute(string A_0) {}
                }
            };
        }
    }
}

namespace vc
{
    namespace cppcli
    {
        namespace attributes
        {
            namespace ac {
                /// <summary>
                /// Same attribute again; AllowMultiple lets it be applied repeatedly to one
                /// assembly.
                /// </summary>
                [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
                internal class CppInlineNamespaceAttribute : Attribute
                {
                    public CppInlineNamespaceAttribute(string A_0) {}
                }
            };
        }
    }
}

namespace vc
{
    namespace cppcli
    {
        namespace modopts
        {
            namespace ac {
                // C++ char8_t type
                internal class IsChar8_t {}

                // C++ char16_t type
                internal class IsChar16_t {}

                // C++ char32_t type
                internal class IsChar32_t {}
            };
            

        }
    }
}

namespace vc
{
    namespace cppcli
    {
        namespace modopts
        {
            namespace q {
                // C++ char8_t type
                internal class IsChar8_t {}

                // C++ char16_t type
                internal class IsChar16_t {}

                // C++ char32_t type
                internal class IsChar32_t {}
            };
            

        }
    }
}

namespace vc
{
    namespace cppcli
    {
        namespace attributes
        {
            namespace q {
                /// <summary>
                /// Identical declaration under namespace q, next to the char marker classes of the
                /// same namespace name.
                /// </summary>
                [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
                internal class CppInlineNamespaceAttribute : Attribute
                {
                    public CppInlineNamespaceAttribute(string A_0) {}
                }
            };
        }
    }
}

namespace vc
{
    namespace cppcli
    {
        namespace modopts
        {
            namespace u {
                // C++ char8_t type
                internal class IsChar8_t {}

                // C++ char16_t type
                internal class IsChar16_t {}

                // C++ char32_t type
                internal class IsChar32_t {}
            };
            

        }
    }
}

namespace vc
{
    namespace cppcli
    {
        namespace attributes
        {
            namespace u {
                /// <summary>
                /// Identical declaration under namespace u; its string argument is likewise
                /// discarded.
                /// </summary>
                [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
                internal class CppInlineNamespaceAttribute : Attribute
                {
                    public CppInlineNamespaceAttribute(string A_0) {}
                }
            };
        }
    }
}

namespace vc
{
    namespace cppcli
    {
        namespace modopts
        {
            namespace aa {
                // C++ char8_t type
                internal class IsChar8_t {}

                // C++ char16_t type
                internal class IsChar16_t {}

                // C++ char32_t type
                internal class IsChar32_t {}
            };
            

        }
    }
}

namespace vc
{
    namespace cppcli
    {
        namespace attributes
        {
            namespace aa {
                /// <summary>
                /// Identical declaration under namespace aa.
                /// </summary>
                [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
                internal class CppInlineNamespaceAttribute : Attribute
                {
                    public CppInlineNamespaceAttribute(string A_0) {}
                }
            };
        }
    }
}

namespace vc
{
    namespace cppcli
    {
        namespace modopts
        {
            namespace s {
                // C++ char8_t type
                internal class IsChar8_t {}

                // C++ char16_t type
                internal class IsChar16_t {}

                // C++ char32_t type
                internal class IsChar32_t {}
            };
            

        }
    }
}

namespace vc
{
    namespace cppcli
    {
        namespace attributes
        {
            namespace s {
                /// <summary>
                /// Identical declaration under namespace s, the last copy in this file.
                /// </summary>
                [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
                internal class CppInlineNamespaceAttribute : Attribute
                {
                    public CppInlineNamespaceAttribute(string A_0) {}
                }
            };
        }
    }
}

#pragma warning restore 436

/// <summary>
/// Size sets the total to 29 bytes while only an 8-byte long field is named, so the remaining bytes
/// have no managed name; UnsafeValueType marks the type as holding a buffer that may be overrun,
/// and NativeCppClass marks it as a native type.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 29)][NativeCppClass][UnsafeValueType] struct NativeBufferHandle { long placeholder; };
/// <summary>
/// The declarations in this group differ only in name and Size, which runs from 35 to 52 bytes,
/// each time around a single long.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 35)][NativeCppClass][UnsafeValueType] struct NativeCursor { long placeholder; };
[StructLayout(LayoutKind.Sequential, Size = 36)][NativeCppClass][UnsafeValueType] struct NativeSessionState { long placeholder; };
[StructLayout(LayoutKind.Sequential, Size = 37)][NativeCppClass][UnsafeValueType] struct NativeTokenBlock { long placeholder; };
[StructLayout(LayoutKind.Sequential, Size = 39)][NativeCppClass][UnsafeValueType] struct NativeRegisterFile { long placeholder; };
[StructLayout(LayoutKind.Sequential, Size = 40)][NativeCppClass][UnsafeValueType] struct NativeStackFrame { long placeholder; };
[StructLayout(LayoutKind.Sequential, Size = 41)][NativeCppClass][UnsafeValueType] struct NativeSymbolTable { long placeholder; };
[StructLayout(LayoutKind.Sequential, Size = 42)][NativeCppClass][UnsafeValueType] struct NativeLabelSet { long placeholder; };
[StructLayout(LayoutKind.Sequential, Size = 43)][NativeCppClass][UnsafeValueType] struct NativeFixupList { long placeholder; };
[StructLayout(LayoutKind.Sequential, Size = 44)][NativeCppClass][UnsafeValueType] struct NativeSegmentMap { long placeholder; };
[StructLayout(LayoutKind.Sequential, Size = 45)][NativeCppClass][UnsafeValueType] struct NativeTypeRecord { long placeholder; };
[StructLayout(LayoutKind.Sequential, Size = 46)][NativeCppClass][UnsafeValueType] struct NativeScopeData { long placeholder; };
[StructLayout(LayoutKind.Sequential, Size = 47)][NativeCppClass][UnsafeValueType] struct NativeChannelState { long placeholder; };
[StructLayout(LayoutKind.Sequential, Size = 50)][NativeCppClass][UnsafeValueType] struct NativeRelocationTable { long placeholder; };
[StructLayout(LayoutKind.Sequential, Size = 51)][NativeCppClass][UnsafeValueType] struct NativeDebugInfo { long placeholder; };
[StructLayout(LayoutKind.Sequential, Size = 52)][NativeCppClass][UnsafeValueType] struct NativeCodeBuffer { long placeholder; };
/// <summary>
/// At 22 bytes this is the last type here that carries UnsafeValueType.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 22)][NativeCppClass][UnsafeValueType] struct NativeFlagSet { long placeholder; };
/// <summary>
/// From here on the types name a 4-byte int rather than a long and carry no UnsafeValueType, while
/// Size still sets the total, here 20 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)][NativeCppClass] struct NativeCounterPair { int placeholder; };
[StructLayout(LayoutKind.Sequential, Size = 28)][NativeCppClass] struct NativeIndexBlock { int placeholder; };
[StructLayout(LayoutKind.Sequential, Size = 20)][NativeCppClass] struct NativeOffsetTable { int placeholder; };
/// <summary>
/// Same layout as the one-line declarations, written over several lines: 28 bytes in total with one
/// named int.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 28)][NativeCppClass] struct NativeLinkRecord {
	int placeholder;
};

[StructLayout(LayoutKind.Sequential, Size = 12)][NativeCppClass] struct NativeCallSite { int placeholder; };
/// <summary>
/// Back to a named long, with 32 bytes in total and no UnsafeValueType.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32)][NativeCppClass] struct ArgumentExceptionUm { long placeholder; };
