using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Calc;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
  /// <summary>
  /// Extension helpers over IDebugInfoCreator that build constant debug values and AND combinations
  /// of BOOL debug values.
  /// </summary>
  internal static class DebugInfoCreatorExtensions
  {
    /// <summary>
    /// Creates a constant debug value with a specific constant type.
    /// </summary>
    /// <typeparam name="T">CLR constant type.</typeparam>
    /// <param name="debugInfoCreator">Debug info creator with specific plus version</param>
    /// <param name="constantType">Operand type of the constant.</param>
    /// <param name="ageValue">The age value of the constant.</param>
    /// <param name="value">The constant itself.</param>
    /// <returns>A new instance of an IDebugValue interface.</returns>
    public static IDebugValue GetConstant<T>(this IDebugInfoCreator debugInfoCreator, TypeClass constantType, IAgeProvider ageValue, T value)
    {
      IDebugValue result;
      // GetConstant is the throwing form of TryGetConstant; only an unsupported constantType makes
      // it throw.
      if (TryGetConstant(debugInfoCreator, constantType, ageValue, value, out result))
      {
        return result;
      }

      throw new ArgumentException($"The operandType '{constantType}' is not supported for Constants!", nameof(constantType));
    }

    /// <summary>
    /// Creates a constant debug value with a specific constant type.
    /// </summary>
    /// <typeparam name="T">CLR constant type.</typeparam>
    /// <param name="debugInfoCreator">The debug info creator.</param>
    /// <param name="constantType">Operand type of the constant.</param>
    /// <param name="ageValue">The age value.</param>
    /// <param name="value">The constant.</param>
    /// <param name="constantDebugValue">The output of the created IDebugValue.</param>
    /// <returns>True if success, false if failed.</returns>
    public static bool TryGetConstant<T>(this IDebugInfoCreator debugInfoCreator, TypeClass constantType, IAgeProvider ageValue, T value, out IDebugValue constantDebugValue)
    {
      var createIsSuccessful = true;
      switch (constantType)
      {
        case TypeClass.BOOL:
          // System.Convert.ChangeType throws if the value cannot be converted or, for the integer types,
          // is out of range for the target, so a failed conversion throws rather than returning
          // false.
          var tBool = (bool)System.Convert.ChangeType(value, TypeCode.Boolean);
          constantDebugValue = debugInfoCreator.Get<IConstant>().GetBit(tBool, ageValue);
          break;
        case TypeClass.BYTE:
        case TypeClass.USINT:
          var tByte = (byte)System.Convert.ChangeType(value, TypeCode.Byte);
          constantDebugValue = debugInfoCreator.Get<IConstant>().GetByte(tByte, ageValue);
          break;
        case TypeClass.SINT:
          var tSInt = (sbyte)System.Convert.ChangeType(value, TypeCode.SByte);
          // The signed byte is widened to short and the low byte of its two's complement form is
          // kept, so -1 becomes 0xFF and 5 stays 0x05.
          constantDebugValue = debugInfoCreator.Get<IConstant>().GetByte(BitConverter.GetBytes((short)tSInt)[0], ageValue);
          break;
        case TypeClass.WORD:
        case TypeClass.UINT:
          var tWord = (ushort)System.Convert.ChangeType(value, TypeCode.UInt16);
          constantDebugValue = debugInfoCreator.Get<IConstant>().GetWord(tWord, ageValue);
          break;
        case TypeClass.INT:
          var t = (short)System.Convert.ChangeType(value, TypeCode.Int16);
          // The signed bits are reinterpreted as unsigned without a range check, so -2 becomes
          // 0xFFFE (65534) for GetWord.
          var constant = BitConverter.GetBytes(t);
          var tInt = BitConverter.ToUInt16(constant, 0);
          constantDebugValue = debugInfoCreator.Get<IConstant>().GetWord(tInt, ageValue);
          break;
        case TypeClass.DWORD:
        case TypeClass.UDINT:
          var tDWord = (uint)System.Convert.ChangeType(value, TypeCode.UInt32);
          constantDebugValue = debugInfoCreator.Get<IConstant>().GetDWord(tDWord, ageValue);
          break;
        case TypeClass.DINT:
        case TypeClass.TIME:
          var dIntVal = (int)System.Convert.ChangeType(value, TypeCode.Int32);
          // The same bit reinterpretation at 32 bits, so a DINT or TIME of -1 becomes 0xFFFFFFFF;
          // TIME is treated as a 32-bit signed value here.
          constant = BitConverter.GetBytes(dIntVal);
          tDWord = BitConverter.ToUInt32(constant, 0);
          constantDebugValue = debugInfoCreator.Get<IConstant>().GetDWord(tDWord, ageValue);
          break;
        case TypeClass.ULINT:
        case TypeClass.LWORD:
        case TypeClass.LTIME:
        case TypeClass.LDT:
          var tLWord = (ulong)System.Convert.ChangeType(value, TypeCode.UInt64);
          constantDebugValue = debugInfoCreator.Get<IConstant>().GetLWord(tLWord, ageValue);
          break;
        case TypeClass.LINT:
          var lIntVal = (long)System.Convert.ChangeType(value, TypeCode.Int64);
          constant = BitConverter.GetBytes(lIntVal);
          // 64-bit two's complement reinterpretation, so LINT -1 becomes 0xFFFFFFFFFFFFFFFF.
          ulong l = BitConverter.ToUInt64(constant, 0);
          constantDebugValue = debugInfoCreator.Get<IConstant>().GetLWord(l, ageValue);
          break;
        case TypeClass.LREAL:
          var doubleValue = (double)System.Convert.ChangeType(value, TypeCode.Double);
          // The IEEE 754 bit pattern of the double is passed as an LWORD, so 1.0 becomes
          // 0x3FF0000000000000.
          constant = BitConverter.GetBytes(doubleValue);
          l = BitConverter.ToUInt64(constant, 0);
          constantDebugValue = debugInfoCreator.Get<IConstant>().GetLWord(l, ageValue);
          break;
        case TypeClass.DTL:
          // DTL is the only case with no conversion; a value that is not a byte[] reaches GetDTL
          // as null.
          var dtlValue = value as byte[];
          constantDebugValue = debugInfoCreator.Get<IConstant>().GetDTL(dtlValue, ageValue);
          break;
        default:
          // Unsupported types give false with a null output instead of throwing.
          createIsSuccessful = false;
          constantDebugValue = null;
          break;
      }

      return createIsSuccessful;
    }

    /// <summary>
    /// Creates an AND operation.
    /// </summary>
    /// <param name="debugInfoCreator">The debug info creator having the appropriate plus version.</param>
    /// <param name="booleanValues">BOOL values only.</param>
    /// <returns>A new instance of an IDebugValue interface.</returns>
    /// <exception cref="ArgumentException">Thown if input parameters did not seem to be valid.</exception>
    public static IDebugValue And(this IDebugInfoCreator debugInfoCreator, params IDebugValue[] booleanValues)
    {
      // Null operands are dropped and repeats removed first, so AND(a, a, null) reduces to the
      // single operand a.
      var debugOperands = booleanValues.GetDistinctBoolValues().ToArray();
      if (debugOperands.Length == 0)
      {
        // Throws when every operand is null or the array is empty.
        throw new ArgumentException("Can't recalculate AND with only 'null' values", nameof(booleanValues));
      }

      if (debugOperands.Length == 1)
      {
        // A single distinct operand is returned as it is, without creating an AND.
        return debugOperands[0];
      }

      IDebugValue left;
      IDebugValue right;
      // Only the left output is returned; right is discarded.
      debugInfoCreator.Get<IAnd>().CalculateDestAndRlo(TypeClass.BOOL, out left, out right, debugOperands);

      return left;
    }

    /// <summary>
    /// Creates an AND operation.
    /// </summary>
    /// <param name="debugInfoCreator">The debug info creator having the appropriate plus version.</param>
    /// <param name="valueToFilter">The left value of the operation.</param>
    /// <param name="booleanValues">BOOL values only. The right values.</param>
    /// <returns>A new instance of an IDebugValue interface.</returns>
    public static IDebugValue OptimizingAnd(this IDebugInfoCreator debugInfoCreator, IDebugOperand valueToFilter, params IDebugValue[] booleanValues)
    {
      // The filter operand's debug value is compared by reference equality against the distinct
      // values below.
      var loopbackValue = valueToFilter.DebugValue;

      // Ignore TRUE or FALSE constants, used for initialization of the result additional to the filter value!
      var filteredBooleanValues = booleanValues.GetDistinctBoolValues().ToArray();

      // Counts operands other than the filter value; the comparison uses != on the interface,
      // which is reference equality.
      var initializingTrueOrFalseValues = filteredBooleanValues.Count(dv => dv != loopbackValue);

      // only a filter value was fed to the extension method, we just return the filter itself.
      if (initializingTrueOrFalseValues == 0)
      {
        // Only the filter value, or nothing, remains, so And returns it alone or throws if the
        // array is empty.
        return debugInfoCreator.And(filteredBooleanValues);
      }

      // Filter TRUE or FALSE constants, only relevant if there is more than the filter value.
      var foundBooleanValues = filteredBooleanValues.Where(dv => dv != loopbackValue).ToArray();
      // The filter value is excluded, and the AND covers only the remaining values.
      return debugInfoCreator.And(foundBooleanValues);
    }

    /// <summary>
    /// Keeps the first occurrence of each non-null value in input order; Distinct uses the default
    /// equality of the value type.
    /// </summary>
    private static IEnumerable<IDebugValue> GetDistinctBoolValues(this IDebugValue[] booleanValues)
    {
      return booleanValues.Where(src => src != null).Distinct();
    }
  }
}
