/*
 * Translates between three enum families, OperandRange, Area and ParameterArea, and between an
 * Area and its integer code. ToArea(OperandRange) and TryToOperandRange cover the same fifteen
 * pairs in opposite directions, so converting a listed value there and back returns it unchanged.
 * ToOperandRange is the throwing wrapper around TryToOperandRange. The ParameterArea conversions
 * form a second pair covering five values, and EncodeRegular with AsRegularArea are plain casts in
 * each direction.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.MC7plus
{
   public static class AreaExtensions
   {
      /// <summary>
      ///   Converts a OperandRange value to an Area value
      /// </summary>
      public static Area ToArea( this OperandRange range )
      {
         // Each named OperandRange maps to exactly one Area. Any other value, including an unnamed
         // numeric one, reaches the default branch and throws, and its ToString then shows the
         // number.
         switch( range )
         {
            // None maps to Root, and TryToOperandRange maps Root back to None, which keeps the
            // round trip intact.
            case OperandRange.None: return Area.Root;
            case OperandRange.E: return Area.InputField;
            case OperandRange.A: return Area.OutputField;
            case OperandRange.M: return Area.MemoryBitField;
            case OperandRange.T: return Area.Timer;
            case OperandRange.Z: return Area.Counter;
            case OperandRange.I: return Area.Input;
            case OperandRange.Q: return Area.Output;
            case OperandRange.DB: return Area.DataBlock;
            case OperandRange.DI: return Area.InstanceDataBlock;
            case OperandRange.E_Direct: return Area.PeripheralInput;
            case OperandRange.A_Direct: return Area.PeripheralOutput;
            case OperandRange.P: return Area.Periphery;
            case OperandRange.EC: return Area.InputPeripheryByte;
            case OperandRange.AC: return Area.OutputPeripheryByte;
            default:
               throw new ArgumentException( "Can't convert OperandRange." + range.ToString() + " to a value of Area" );
         }
      }

      /// <summary>
      ///   Converts an Area value to an OperandRange value
      /// </summary>
      public static OperandRange ToOperandRange( this Area area )
      {
         // Delegating keeps a single mapping table, so this method and the Try variant cannot
         // disagree. The only added behaviour is the exception on failure.
         if( !TryToOperandRange( area, out OperandRange operandRange ) )
         {
            throw new ArgumentException( "Can't convert Area." + area.ToString() + " to a value of OperandRange" );
         }
         return operandRange;
      }

      /// <summary>
      ///   Tries to convert an Area value to an OperandRange value
      /// </summary>
      public static bool TryToOperandRange( this Area area, out OperandRange operandRange )
      {
         // The flag stays true for every matched case and is cleared only in the default branch.
         bool b = true;
         switch( area )
         {
            case Area.Input:
               operandRange = OperandRange.I;
               break;
            case Area.Output:
               operandRange = OperandRange.Q;
               break;
            case Area.Root:
               operandRange = OperandRange.None;
               break;
            case Area.InputField:
               operandRange = OperandRange.E;
               break;
            case Area.OutputField:
               operandRange = OperandRange.A;
               break;
            case Area.MemoryBitField:
               operandRange = OperandRange.M;
               break;
            case Area.Timer:
               operandRange = OperandRange.T;
               break;
            case Area.Counter:
               operandRange = OperandRange.Z;
               break;
            case Area.DataBlock:
               operandRange = OperandRange.DB;
               break;
            case Area.InstanceDataBlock:
               operandRange = OperandRange.DI;
               break;
            case Area.PeripheralInput:
               operandRange = OperandRange.E_Direct;
               break;
            case Area.PeripheralOutput:
               operandRange = OperandRange.A_Direct;
               break;
            case Area.Periphery:
               operandRange = OperandRange.P;
               break;
            case Area.InputPeripheryByte:
               operandRange = OperandRange.EC;
               break;
            case Area.OutputPeripheryByte:
               operandRange = OperandRange.AC;
               break;
            default:
               // An out parameter must be assigned on every path, so failure also yields None.
               // None is also the result for Area.Root, so callers must check the returned bool
               // rather than the out value.
               operandRange = OperandRange.None;
               b = false;
               break;
         }
         return b;
      }

      /// <summary>
      ///   Converts a ParameterArea value to an Area value
      /// </summary>
      public static Area ToArea( this ParameterArea area )
      {
         switch( area )
         {
            // The mapping is Input to Root, Temp to InputOutputFields, Static to DataBlock, InOut
            // to InstanceDataBlock and Return to ReturnValue. ToParameterArea reverses exactly
            // these five.
            case ParameterArea.Input: return Area.Root;
            case ParameterArea.Temp: return Area.InputOutputFields;
            case ParameterArea.Static: return Area.DataBlock;
            case ParameterArea.InOut: return Area.InstanceDataBlock;
            case ParameterArea.Return: return Area.ReturnValue;
            // Constant has no Area counterpart and falls through to the default branch, so it
            // always throws.
            case ParameterArea.Constant:
            default:
               throw new ArgumentException( "Can't convert ParameterArea." + area.ToString() + " to a value of Area" );
         }
      }

      /// <summary>
      ///   Converts an Area value to a ParameterArea value
      /// </summary>
      public static ParameterArea ToParameterArea( this Area dbArea )
      {
         // There is no default case, so every unmatched Area leaves the switch and reaches the
         // throw below. Only the five areas produced by ToArea(ParameterArea) convert.
         switch( dbArea )
         {
            case Area.InputOutputFields: return ParameterArea.Temp;
            case Area.DataBlock: return ParameterArea.Static;
            case Area.InstanceDataBlock: return ParameterArea.InOut;
            case Area.Root: return ParameterArea.Input;
            case Area.ReturnValue: return ParameterArea.Return;
         }
         throw new ArgumentException( "Can't convert Area." + dbArea.ToString() + " to a value of ParameterArea" );
      }

      /// <summary>
      ///   The code of an area in an encoded pointer or area operand (the regular encoding): the area's number
      /// </summary>
      public static int EncodeRegular( this Area area )
      {
         // The code is the enum's underlying integer value. AsRegularArea casts such a value back
         // to an Area.
         return (int)area;
      }

      /// <summary>
      ///   The area a regular area code (see EncodeRegular) stands for
      /// </summary>
      public static Area AsRegularArea( this byte code )
      {
         // An enum cast does not validate its input. A byte that matches no named Area still
         // produces an Area value, and converting it further with ToOperandRange or
         // ToParameterArea throws.
         return (Area)code;
      }
   }
}
