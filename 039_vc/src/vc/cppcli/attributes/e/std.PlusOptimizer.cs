/*
 * Declares assembly-level attribute classes whose constructors discard their argument, and empty
 * marker classes named IsChar8_t, IsChar16_t and IsChar32_t in several namespaces. It also
 * declares global value types marked NativeCppClass, each holding one small field under a larger
 * StructLayout Size. That Size, not the field, sets how much storage each struct takes, so managed
 * code can allocate these structs and pass them by pointer without naming their contents.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace vc.cppcli.attributes.e
{
   /// <summary>
   /// Like the other CppInlineNamespaceAttribute classes, the constructor ignores A_0 and nothing
   /// is stored.
   /// </summary>
   [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=true)]
   internal class CppInlineNamespaceAttribute: System.Attribute
   {
      public CppInlineNamespaceAttribute(string A_0)
      {
      }
   }
}

namespace vc.cppcli.modopts.f
{
   /// <summary>
   /// Has no members, so only the type itself can be referenced; the IsChar8_t here is a different
   /// type from the one in modopts.h, modopts.i, modopts.j, modopts.m or modopts.n.
   /// </summary>
   internal class IsChar8_t
   {
   }

   internal class IsChar16_t
   {
   }

   internal class IsChar32_t
   {
   }
}

namespace vc.cppcli.modopts.h
{
   internal class IsChar8_t
   {
   }

   internal class IsChar16_t
   {
   }

   internal class IsChar32_t
   {
   }
}

namespace vc.cppcli.attributes.h
{
   [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=true)]
   internal class CppInlineNamespaceAttribute: System.Attribute
   {
      public CppInlineNamespaceAttribute(string A_0)
      {
      }
   }
}

namespace vc.cppcli.attributes.i
{
   [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=true)]
   internal class CppInlineNamespaceAttribute: System.Attribute
   {
      public CppInlineNamespaceAttribute(string A_0)
      {
      }
   }
}

namespace vc.cppcli.attributes.f
{
   [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=true)]
   internal class CppInlineNamespaceAttribute: System.Attribute
   {
      public CppInlineNamespaceAttribute(string A_0)
      {
      }
   }
}

namespace vc.cppcli.attributes.j
{
   [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=true)]
   internal class CppInlineNamespaceAttribute: System.Attribute
   {
      public CppInlineNamespaceAttribute(string A_0)
      {
      }
   }
}

namespace vc.cppcli.modopts.i
{
   /// <summary>
   /// Markers of the same name in different namespaces are different types and cannot stand for one
   /// another.
   /// </summary>
   internal class IsChar8_t
   {
   }

   internal class IsChar16_t
   {
   }

   internal class IsChar32_t
   {
   }
}

namespace vc.cppcli.modopts.j
{
   internal class IsChar8_t
   {
   }

   internal class IsChar16_t
   {
   }

   internal class IsChar32_t
   {
   }
}

namespace vc.cppcli.attributes.k
{
   [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=true)]
   internal class CppInlineNamespaceAttribute: System.Attribute
   {
      public CppInlineNamespaceAttribute(string A_0)
      {
      }
   }
}

namespace vc.cppcli.attributes.l
{
   [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=true)]
   internal class CppInlineNamespaceAttribute: System.Attribute
   {
      public CppInlineNamespaceAttribute(string A_0)
      {
      }
   }
}

namespace vc.cppcli.attributes.m
{
   [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=true)]
   internal class CppInlineNamespaceAttribute: System.Attribute
   {
      public CppInlineNamespaceAttribute(string A_0)
      {
      }
   }
}

namespace vc.cppcli.modopts.m
{
   internal class IsChar8_t
   {
   }

   internal class IsChar16_t
   {
   }

   internal class IsChar32_t
   {
   }
}

namespace vc.cppcli.attributes.n
{
   [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=true)]
   internal class CppInlineNamespaceAttribute: System.Attribute
   {
      public CppInlineNamespaceAttribute(string A_0)
      {
      }
   }
}

namespace vc.cppcli.attributes.o
{
   [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=true)]
   internal class CppInlineNamespaceAttribute: System.Attribute
   {
      public CppInlineNamespaceAttribute(string A_0)
      {
      }
   }
}

namespace vc.cppcli.modopts.n
{
   internal class IsChar8_t
   {
   }

   internal class IsChar16_t
   {
   }

   internal class IsChar32_t
   {
   }
}

namespace vc.cppcli.attributes.p
{
   [System.AttributeUsage(System.AttributeTargets.Assembly, AllowMultiple=true)]
   internal class CppInlineNamespaceAttribute: System.Attribute
   {
      public CppInlineNamespaceAttribute(string A_0)
      {
      }
   }
}

namespace vc.cppcli.modopts
{
   internal class IsChar16_t
   {
   }

   internal class IsChar32_t
   {
   }
}

/// <summary>
/// NativeCppClass with an explicit Size marks a value type whose layout is fixed by size alone.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=35)]
unsafe struct NativeBlock35
{
   /// <summary>
   /// The struct takes at least 35 bytes because of Size; m_Data fills only its first 8, and no
   /// member reads it.
   /// </summary>
   long m_Data;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=36)]
unsafe struct NativeBlock36
{
   long m_Data;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=37)]
unsafe struct NativeBlock37
{
   long m_Data;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=38)]
unsafe struct NativeBlock38
{
   long m_Data;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=39)]
unsafe struct NativeBlock39
{
   long m_Data;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=40)]
unsafe struct NativeBlock40
{
   long m_Data;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=41)]
unsafe struct NativeBlock41
{
   long m_Data;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=42)]
unsafe struct NativeBlock42
{
   long m_Data;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=43)]
unsafe struct NativeBlock43
{
   long m_Data;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=44)]
unsafe struct NativeBlock44
{
   long m_Data;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=45)]
unsafe struct NativeBlock45
{
   long m_Data;
}

/// <summary>
/// Same pattern with Size=47: the declared size, not the 8-byte field, determines storage.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=47)]
unsafe struct NativeBlock47
{
   long m_Data;
}

/// <summary>
/// Size=54, again holding a single 8-byte field.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=54)]
unsafe struct NativeBlock54
{
   long m_Data;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=60)]
unsafe struct NativeBlock60
{
   long m_Data;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=22)]
unsafe struct NativeBlock22
{
   long m_Data;
}

/// <summary>
/// Declares an int field, so m_Data covers 4 of the 20 bytes.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=20)]
unsafe struct NativeBlock20A
{
   int m_Data;
}

[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=28)]
unsafe struct NativeBlock28A
{
   int m_Data;
}

/// <summary>
/// Same size and field as NativeBlock20A but a distinct type, so one cannot be passed where the
/// other is expected.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=20)]
unsafe struct NativeBlock20B
{
   int m_Data;
}

/// <summary>
/// Layout matches NativeBlock28A, but as a separate type it is not interchangeable with it.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=28)]
unsafe struct NativeBlock28B
{
   int m_Data;
}

/// <summary>
/// Size=12 with a 4-byte field, which leaves 8 further bytes not covered by any declared member.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=12)]
unsafe struct NativeBlock12
{
   int m_Data;
}

/// <summary>
/// Same 16-byte size as std.exception_ptr, yet an unrelated type.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=16)]
unsafe struct AccessContainer
{
   long m_Data;
}

/// <summary>
/// Size=40, with only the first 8 bytes named.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=40)]
unsafe struct AccessList
{
   long m_Data;
}

/// <summary>
/// Size=56 sets the storage; m_Data is the only declared member.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=56)]
unsafe struct AccessLists
{
   long m_Data;
}

/// <summary>
/// Size=32 applies as for the other structs here; the layout carries no other information.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size=32)]
unsafe struct BasicBlock
{
   /// <summary>
   /// Only 8 of the 32 bytes are named, and no member reads m_Data.
   /// </summary>
   long m_Data;
}
