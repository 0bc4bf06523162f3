/*
 * Forwards every call and, for local native operands, records per location kind the largest slot
 * number plus one seen so far, which CreateBinarySignature writes out. Operands of other scopes
 * only pass through. Counts only grow, so the signature reflects every local slot used before the
 * call.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
  class SignatureCreator : Forwarder
  {
    private byte m_LocalBitCount;
    private byte m_LocalSlot8Count;
    private byte m_LocalSlot16Count;
    private byte m_LocalSlot32Count;
    private byte m_LocalSlot64Count;
    private byte m_LocalSlotRealCount;
    private byte m_LocalNativePointerCount;

    public SignatureCreator(IMC7plusExchange2 output) : base(output)
    {
      if (output == null)
      {
        throw new ArgumentNullException("output");
      }
    }

    public override void AddDirectNative(int uid, Scope scope, Location location, uint nr)
    {
      base.AddDirectNative(uid, scope, location, nr);

      if (scope != Scope.Local )
        {
          return;
        }

      // This turns a slot number into a count, so nr 3 gives 4. The byte cast keeps only the low 8
      // bits, so the count is exact only for nr up to 254.
      var currentValue = (byte)(nr+1);

      switch (location)
      {          
        case Location.LocBit:
          // Math.Max keeps the highest slot, so nr 5 followed by nr 2 leaves 6.
          m_LocalBitCount = Math.Max(m_LocalBitCount, currentValue);
          break;
        case Location.LocBit8:
          m_LocalSlot8Count = Math.Max(m_LocalSlot8Count, currentValue);
          break;
        case Location.LocBit16:
          m_LocalSlot16Count = Math.Max(m_LocalSlot16Count, currentValue);
          break;
        case Location.LocBit32:
          m_LocalSlot32Count = Math.Max(m_LocalSlot32Count, currentValue);
          break;
        case Location.LocBit64:
          m_LocalSlot64Count = Math.Max(m_LocalSlot64Count, currentValue);
          break;
        case Location.LocBitReal64:
          m_LocalSlotRealCount = Math.Max(m_LocalSlotRealCount, currentValue);
          break;
        case Location.LocPointer:
          // Pointer slots above 31 are left out of the count without an error.
          if( currentValue <= 32 )
          {
            m_LocalNativePointerCount = Math.Max(m_LocalNativePointerCount, currentValue);
          }
          break;
        default:
          // The exception is raised after the base call, so the output has already received this
          // operand.
          throw new ArgumentException("Range not handled: " + location);
      }
    }

    public byte[] CreateBinarySignature()
    {
      // Builds 14 bytes in which each of the seven counts is preceded by a 0x00 byte, in the order
      // shown. A new array is built on each call.
      var binarySignautre = new byte[]
                              {
                                0x00, m_LocalBitCount,
                                0x00, m_LocalSlot8Count,
                                0x00, m_LocalSlot16Count,
                                0x00, m_LocalSlot32Count,
                                0x00, m_LocalSlot64Count,
                                0x00, m_LocalSlotRealCount,
                                0x00, m_LocalNativePointerCount,
                              };
      return binarySignautre;
    }
  }
}
