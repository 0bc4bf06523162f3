/*
 * Adds a type prefix to constant strings using one of two fixed tables: ConvertToTypedConstant
 * uses the user table and leaves already typed values alone, while TryGetTypePrefix reads the
 * macro table. Types missing from the chosen table get no prefix.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Common.Conventions
{
  /// <summary>
  /// Implements mapping between STEP 5 and STEP 7 format for typed constants, e.g. W#16#1234, TIME#T100ms.  
  /// </summary>
  internal class TypedConstantConverter : ITypedConstantConverter
  {
    private const string PrefixBool = "BOOL#";
    private const string PrefixInt = "INT#";
    private const string PrefixDInt = "DINT#";
    /// <summary>
    /// F48Int and LInt share the same "LINT#" prefix text.
    /// </summary>
    private const string PrefixF48INT = "LINT#";
    private const string PrefixLInt = "LINT#";
    private const string PrefixWord = "WORD#";
    private const string PrefixDWord = "DWORD#";
    private const string PrefixDWordDecimal = "DW#10#";
    private const string PrefixLWordDecimal = "LW#10#";

    /// <summary>
    /// Used only by ConvertToTypedConstant; LWord is absent, so LWord values stay unprefixed.
    /// </summary>
    private static readonly Dictionary<TypeClass, string> s_UserConstantTypePrefix
      = new Dictionary<TypeClass, string>()
    {
      { TypeClass.Bool, PrefixBool },
      { TypeClass.Int, PrefixInt }, 
      { TypeClass.DInt, PrefixDInt },
      { TypeClass.F48Int, PrefixF48INT },
      { TypeClass.LInt, PrefixLInt }, 
      { TypeClass.Word, PrefixWord },
      { TypeClass.DWord, PrefixDWord },
    };

    /// <summary>
    /// Used only by TryGetTypePrefix; DWord and LWord get decimal-radix prefixes here, and Bool and
    /// F48Int have no entry.
    /// </summary>
    private static readonly Dictionary<TypeClass, string> s_MacroConstantTypePrefix
      = new Dictionary<TypeClass, string>()
    {
      { TypeClass.Int, PrefixInt },
      { TypeClass.DInt, PrefixDInt },
      { TypeClass.LInt, PrefixLInt },
      { TypeClass.Word, PrefixWord },
      { TypeClass.DWord, PrefixDWordDecimal },
      { TypeClass.LWord, PrefixLWordDecimal }
    };

    #region ITypedConstantConverter Members

    ///////////////////////////////////////////////////////////////////
    // ConvertToTypedConstant()
    ///////////////////////////////////////////////////////////////////
    public string ConvertToTypedConstant(string value, TypeClass operandType)
    {
      string valueTypeString;
      // Don't overwrite value if it already has a type
      if (false == IsTypedValue(value) && TryGetTypeString(operandType, out valueTypeString))
      {
        // Example: value "100" with TypeClass.Int gives "INT#100", while "W#16#1234" counts as
        // typed and comes back unchanged.
        return valueTypeString + value;
      }
      return value;
    }


    public bool TryGetTypePrefix(DataType dataType, out string typePrefix)
    {
      return s_MacroConstantTypePrefix.TryGetValue(dataType.OperandType, out typePrefix);
    }

    #endregion ITypedConstantConverter Members

    #region Auxiliary functions

    // Check if the value is already typed. 
    private bool IsTypedValue(string value)
    {
      // A '#' counts only if the first character is not a digit, so "16#FF" is seen as untyped and
      // becomes "WORD#16#FF" for Word. An empty string has no '#', so value[0] is never read.
      return value.Contains("#") && false == Char.IsDigit(value[0]);
    }

    private bool TryGetTypeString(TypeClass type, out string typeString)
    {
      // Left empty on failure; the caller then returns the value unchanged.
      typeString = String.Empty;
      if (s_UserConstantTypePrefix.ContainsKey(type))
      {
        typeString = s_UserConstantTypePrefix[type];
        return true;
      }
      return false;
    }


    #endregion Auxiliary functions
  }
}
