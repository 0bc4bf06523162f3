// The native side of the code generator's mixed assembly, written from its managed callers: the
// structs the managed classes point at, in the layouts their callers read (a first int, a leading
// pointer, sizes passed to delete). Objects that keep managed state hold a GC handle in their first field
// (see Module1.NewNative).
using System;
using System.Runtime.InteropServices;

/// <summary>The native operator codes (0 to 456); numbered as PlusOperator but for 68, which folds onto 67.</summary>
internal enum UmPlusOperator
{
}

/// <summary>The highest language level seen, as the detector's first int.</summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct UmLanguageLevelDetector
{
    internal int m_Level;
}

/// <summary>The 16-byte MAC tag of a CSI stream.</summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal unsafe struct TagUm
{
    internal fixed byte m_Mac[16];
}

/// <summary>Where an encoder hands its output bytes.</summary>
internal unsafe delegate void WriteByteDelegate(byte* ptr, uint count);

/// <summary>The CSI encoder of a stream.</summary>
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct CsiEncoderUm
{
    internal IntPtr m_State;
}

/// <summary>The optimisation information: its records and its four exchangers.</summary>
[StructLayout(LayoutKind.Sequential, Size = 168)]
internal struct UmOptimizationInfo
{
    internal IntPtr m_State;
    internal UmLifeTimesExchanger m_LifeTimes;
    internal UmIndependentFragmentsExchanger m_IndependentFragments;
    internal UmSingleAttributesExchanger m_SingleAttributes;
    internal UmArrayLengthExchanger m_ArrayLength;
}

internal struct UmLifeTimesExchanger
{
    internal IntPtr m_State;
}

internal struct UmIndependentFragmentsExchanger
{
    internal IntPtr m_State;
}

internal struct UmSingleAttributesExchanger
{
    internal IntPtr m_State;
}

internal struct UmArrayLengthExchanger
{
    internal IntPtr m_State;
}

/// <summary>The native life-time kinds and locations; numbered as their managed counterparts.</summary>
internal static class UmLifeTimes
{
    internal enum Kind
    {
        Global,
        InterNet,
        Input,
        Final
    }

    internal enum Location
    {
        None,
        ByteWord,
        Bit,
        Byte,
        Word,
        DoubleWord,
        QuadrupleWord,
        Real,
        Counter,
        Timer,
        Pointer,
        // Members the callers name that this copy lacked.
        FlagRelative = 11,
        Literal = 12,
        RealFlagRelative = 13,
        Slot16 = 14,
        Slot32 = 15,
        Slot64 = 16,
        Slot8 = 17,
    }
}

/// <summary>The optimizer's input exchanger: the instructions given to it.</summary>
[StructLayout(LayoutKind.Sequential, Size = 0x30)]
internal struct MC7PlusExchangerINUm
{
    internal NativeInstructionList m_Instructions;
}

/// <summary>A list of instructions, each kept as the calls that hand it to an exchanger.</summary>
public struct NativeInstructionList
{
    internal IntPtr m_State;
}

/// <summary>The native optimizer: its settings and the life times of its last run.</summary>
internal struct MC7PlusOptimizerUm
{
    internal IntPtr m_State;
    internal LifeTimes m_LifeTimes;
}

/// <summary>The life times an optimizer run found, one list per kind.</summary>
internal struct LifeTimes
{
    internal IntPtr m_State;
}

/// <summary>The operand locations whose slot counts the optimizer takes.</summary>
internal enum M_OperandLocation
{
    slotbit,
    slot8,
    slot16,
    slot32,
    slot64,
    slotreal,
    pointer
}

/// <summary>The native locations of a life time (0 to 10, as LifeTimes.Location).</summary>
internal enum M_LifeTimesLocation : uint
{
}

/// <summary>A byte vector: first, last and end of its storage.</summary>
internal unsafe struct MemoryView
{
    internal byte* m_First;
    internal byte* m_Last;
    internal byte* m_End;
}

/// <summary>An iterator into a byte vector: its leading pointer.</summary>
internal unsafe struct PointerHolder
{
    internal byte* m_Ptr;
}

/// <summary>A const iterator passed by value.</summary>
internal unsafe struct OffsetValue
{
    internal byte* m_Ptr;
}

/// <summary>A byte vector's allocator; it has no state.</summary>
internal struct Allocator
{
}

internal struct AllocatorAdapter
{
}

internal struct Deallocator
{
}

internal struct PointerAlias
{
}

internal struct ValueHolder
{
}

internal struct FdHandle
{
}

internal struct FeHandle
{
}

/// <summary>A running CRC-32.</summary>
internal struct CRC32
{
    internal uint m_Value;
}

/// <summary>The data address encoder's native half; it begins with a byte vector.</summary>
internal struct DataAddressEncoderUm
{
    internal MemoryView m_Bytes;
}

namespace std
{
    internal struct _Container_base0
    {
    }

    internal struct _Fake_allocator
    {
    }
}

namespace z
{
    internal struct __clr_placement_new_t
    {
    }
}

namespace ad
{
    internal struct __clr_placement_new_t
    {
    }
}

namespace c
{
    internal struct __clr_placement_new_t
    {
    }
}

namespace h
{
    internal struct __clr_placement_new_t
    {
    }
}
