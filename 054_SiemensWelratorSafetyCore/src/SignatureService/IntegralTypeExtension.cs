/*
 * Bit rotation, scrambling, most-significant-byte-first byte conversion and generic addition for
 * the uint and ulong values used in signature calculation. Scramble only forwards to
 * Scramble.Calc.
 */
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
  /// <summary>Extensions for integral types.</summary>
  internal static class IntegralTypeExtension
  {
    public static ulong RotateRight(this ulong value, int count)
    {
      // C# masks a ulong shift count to 6 bits, so a count of 0 makes both shifts return value
      // unchanged; for example, rotating 0x1 by 1 gives 0x8000000000000000.
      return (value >> count) | (value << (64 - count));
    }

    public static uint RotateRight(this uint value, int count)
    {
      return (value >> count) | (value << (32 - count));
    }

    public static uint Scramble(this uint value)
    {
      return global::Siemens.Welrator.Safety.Core.SignatureService.Scramble.Calc(value);
    }

    public static byte[] GetBytes(this ulong val)
    {
      // Most significant byte comes first, so 0x0102030405060708 becomes bytes 01 through 08.
      return new byte[] { (byte)(val >> 56), (byte)(val >> 48), (byte)(val >> 40), (byte)(val >> 32),
                          (byte)(val >> 24), (byte)(val >> 16), (byte)(val >> 8), (byte)(val & 0xff) };
    }

    public static byte[] GetBytes(this uint val)
    {
      return new byte[] { (byte)(val >> 24), (byte)(val >> 16), (byte)(val >> 8), (byte)(val & 0xff) };
    }

    public static T Add<T>(this T operator1, T operator2) where T : struct, IConvertible
    {
      if (typeof(T) == typeof(uint))
      {
        var tmp1 = Convert.ToUInt32(operator1);
        var tmp2 = Convert.ToUInt32(operator2);
        // The sum is a uint, so ChangeType can convert it back to T, and the cast then unboxes it.
        return (T)Convert.ChangeType(tmp1 + tmp2, typeof(T));
      }
      else if (typeof(T) == typeof(ulong))
      {
        ulong tmp1 = Convert.ToUInt64(operator1);
        ulong tmp2 = Convert.ToUInt64(operator2);
        return (T)Convert.ChangeType(tmp1 + tmp2, typeof(T));

      }
      // Any T other than uint or ulong, such as int, ends here.
      throw new NotSupportedException(string.Format("Tried to use addtion with not supported types '{0}'", typeof(T)));
    }
  }
}
