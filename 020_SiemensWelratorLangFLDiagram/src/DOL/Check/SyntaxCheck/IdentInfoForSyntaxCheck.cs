using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using PinDirection = Siemens.Welrator.Lang.FLDiagram.PinDirection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    /// <summary>
    /// Type compatibility rules of the syntax check, read from the tables of SyntaxCheckConstants:
    /// implicit (lossless) and lossy implicit conversions, the weak (same width) type check, moves
    /// and the types a gate allows. Classic and plus targets have tables of their own; the "hard"
    /// tables hold when the IEC type check is on, the "soft" ones when it is off.
    /// Data flows from the operand into an input pin and from an output pin into the operand; an
    /// in/out pin passes the operand itself, so it takes no conversion.
    /// </summary>
    internal static class IdentInfoForSyntaxCheck
    {
        #region implicit conversion

        /// <summary>
        /// True when the operand type converts implicitly and without loss to one of the pin types.
        /// </summary>
        public static bool IsTypesPossibleToImplicitConversion(TypeClass identType, ISplSwType[] pinTypes, bool isClassicTarget, bool iecTypeCheck, PinDirection pinDirection, IIECPLObject parent)
        {
            var table = GetImplicitTable(isClassicTarget, iecTypeCheck);
            return pinTypes != null && pinTypes.Any(pinType => pinType != null && IsConvertible(table, identType, pinType.TypeClass, pinDirection));
        }

        /// <summary>
        /// Single pin type; a BOOL operand also converts to the bit strings when
        /// isBoolConvertedImplicit is set. Only the lossless conversions that hold with the IEC
        /// check are taken.
        /// </summary>
        public static bool IsTypesPossibleToImplicitConversion(TypeClass identType, TypeClass expectedType, bool isClassicTarget, bool isBoolConvertedImplicit, PinDirection pinDirection, IIECPLObject parent)
        {
            if (isBoolConvertedImplicit && identType == TypeClass.Bool
                && (expectedType == TypeClass.Byte || expectedType == TypeClass.Word || expectedType == TypeClass.DWord || expectedType == TypeClass.LWord))
            {
                return true;
            }

            return IsConvertible(GetImplicitTable(isClassicTarget, true), identType, expectedType, pinDirection);
        }

        /// <summary>
        /// True when the operand type converts implicitly to one of the pin types, with a possible
        /// loss of range or precision.
        /// </summary>
        public static bool IsTypesPossibleToLossyImplicitConversion(TypeClass identType, ISplSwType[] pinTypes, bool isClassicTarget, bool iecTypeCheck, PinDirection pinDirection, IIECPLObject parent)
        {
            var table = GetLossyTable(isClassicTarget, iecTypeCheck);
            return pinTypes != null && pinTypes.Any(pinType => pinType != null && IsConvertible(table, identType, pinType.TypeClass, pinDirection));
        }

        /// <summary>
        /// The operand types the pin types take by implicit conversion, without the pin types
        /// themselves.
        /// </summary>
        public static ISplSwType[] GetTypesPossibleToImplicitConversion(ISplSwType[] pinTypes, bool isPlusTarget, bool iecTypeCheck, CrossRefAccessKind accessKind, IList<string> typesOnTarget, IIECPLObject parent)
        {
            return GetConvertibleTypes(GetImplicitTable(!isPlusTarget, iecTypeCheck), pinTypes, accessKind, typesOnTarget);
        }

        public static ISplSwType[] GetTypesPossibleToLossyImplicitConversion(ISplSwType[] pinTypes, bool isPlusTarget, bool iecTypeCheck, CrossRefAccessKind accessKind, IList<string> typesOnTarget, IIECPLObject parent)
        {
            return GetConvertibleTypes(GetLossyTable(!isPlusTarget, iecTypeCheck), pinTypes, accessKind, typesOnTarget);
        }

        /// <summary>
        /// Implicit conversion happens at the pins of boxes. On classic targets a call box passes
        /// its parameters unconverted.
        /// </summary>
        public static bool IsImplicitConversionOnGateAllowed(IFLDGate gate, bool isPlusTarget)
        {
            return gate != null && gate.IsBoxType() && (isPlusTarget || gate.Type != GateTypeInternal.CallBox);
        }

        #endregion

        #region weak type check

        /// <summary>
        /// True when the operand type may stand in for one of the pin types without conversion.
        /// An ALARM_8P pin also takes every type the value may be moved to.
        /// </summary>
        public static bool IsTypesToWeakCheckPossible(TypeClass identType, TypeClass[] pinTypes, bool isClassicTarget, PinDirection pinDirection, GateCheckExceptionRule gateException, IIECPLObject parent)
        {
            if (pinTypes == null)
            {
                return false;
            }

            bool includeMoveTypes = gateException == GateCheckExceptionRule.ALARM_8_P;
            return pinTypes.Any(pinType => GetWeakTypes(pinType, isClassicTarget, includeMoveTypes, pinDirection).Contains(identType));
        }

        public static bool IsTypesToWeakCheckPossible(TypeClass sourceType, TypeClass destinationType, bool isClassicTarget, PinDirection pinDirection, IIECPLObject parent)
        {
            return GetWeakTypes(destinationType, isClassicTarget, false, pinDirection).Contains(sourceType);
        }

        /// <summary>
        /// The pin type itself first, then the operand types that may stand in for it; with
        /// includeMoveTypes (ALARM_8P pins, timers and counters on a MOVE) also the types the value
        /// may be moved to or from.
        /// </summary>
        public static ISplSwType[] GetTypesPossibleToWeakTypeCheck(ISplSwType pinType, bool isPlusTarget, bool includeMoveTypes, PinDirection pinDirection, IList<string> typesOnTarget, IIECPLObject parent)
        {
            if (pinType == null)
            {
                return new ISplSwType[0];
            }

            var result = new List<ISplSwType> { pinType };
            result.AddRange(GetWeakTypes(pinType.TypeClass, !isPlusTarget, includeMoveTypes, pinDirection)
                .Where(type => type != pinType.TypeClass)
                .Select(type => type.AsOperandSoftwareType())
                .Where(type => IsOnTarget(type, typesOnTarget)));
            return result.ToArray();
        }

        /// <summary>
        /// The operand types a pin type takes: itself, and every type whose table row (an operand
        /// type and the types it may be connected to) lists the pin type.
        /// </summary>
        private static List<TypeClass> GetWeakTypes(TypeClass pinType, bool isClassicTarget, bool includeMoveTypes, PinDirection pinDirection)
        {
            var table = isClassicTarget ? SyntaxCheckConstants.WeakDataTypeCheckClassicV12 : SyntaxCheckConstants.WeakDataTypeCheckPlusV12;
            var result = new List<TypeClass> { pinType };
            if (table != null)
            {
                result.AddRange(table.Where(entry => entry.Value.Contains(pinType) && !result.Contains(entry.Key)).Select(entry => entry.Key));
            }

            if (includeMoveTypes)
            {
                var moveTable = GetMoveTable(isClassicTarget, false);
                result.AddRange(GetConvertibleTypes(moveTable, pinType, pinDirection).Where(type => !result.Contains(type)));
            }

            return result;
        }

        #endregion

        #region move

        /// <summary>
        /// True when a MOVE takes the source type to the destination type.
        /// </summary>
        public static bool IsTypesPossibleToMove(TypeClass sourceType, TypeClass destinationType, bool isClassicTarget, bool iecTypeCheck)
        {
            if (sourceType == destinationType)
            {
                return true;
            }

            var table = GetMoveTable(isClassicTarget, iecTypeCheck);
            return table != null && table.TryGetValue(sourceType, out TypeClass[] targets) && targets.Contains(destinationType);
        }

        /// <summary>
        /// True when one of the source types moves to the destination type.
        /// </summary>
        public static bool IsTypesPossibleToMove(TypeClass[] sourceTypes, TypeClass destinationType, bool isClassicTarget, bool iecTypeCheck)
        {
            return sourceTypes != null && sourceTypes.Any(sourceType => IsTypesPossibleToMove(sourceType, destinationType, isClassicTarget, iecTypeCheck));
        }

        /// <summary>
        /// The type itself first, then every type it moves to under the IEC type check (the callers
        /// ask only with the check on).
        /// </summary>
        public static ISplSwType[] GetTypesPossibleToMove(ISplSwType sourceType, bool isPlusTarget, IList<string> typesOnTarget = null)
        {
            if (sourceType == null)
            {
                return new ISplSwType[0];
            }

            var result = new List<ISplSwType> { sourceType };
            var table = GetMoveTable(!isPlusTarget, true);
            if (table != null && table.TryGetValue(sourceType.TypeClass, out TypeClass[] targets))
            {
                result.AddRange(targets.Select(type => type.AsOperandSoftwareType()).Where(type => IsOnTarget(type, typesOnTarget)));
            }

            return result.ToArray();
        }

        #endregion

        #region merge

        /// <summary>
        /// The pin's own types come first and are always kept; weak types follow without a
        /// conversion, then the implicit and (plus targets only) the lossy conversions. A type
        /// already listed keeps its first entry; added types must be known to the target.
        /// </summary>
        public static DataTypeConversionTypeTuple[] MergeWeakTypeImplicitConversionTypes(ISplSwType[] originalTypes, ISplSwType[] implicitConversionTypes, ISplSwType[] lossyConversionTypes,
            ISplSwType[] weakTypes, IList<string> typesOnTarget, bool isPlusTarget)
        {
            var result = new List<DataTypeConversionTypeTuple>();

            void Add(IEnumerable<ISplSwType> types, ConversionType conversion, bool checkTarget)
            {
                foreach (ISplSwType type in types ?? Enumerable.Empty<ISplSwType>())
                {
                    if (type == null || (checkTarget && !IsOnTarget(type, typesOnTarget)))
                    {
                        continue;
                    }

                    if (!result.Any(entry => entry.DataType.TypeClass == type.TypeClass && string.Equals(entry.DataType.Name, type.Name, StringComparison.OrdinalIgnoreCase)))
                    {
                        result.Add(new DataTypeConversionTypeTuple(type, conversion));
                    }
                }
            }

            Add(originalTypes, ConversionType.None, false);
            Add(weakTypes, ConversionType.None, true);
            Add(implicitConversionTypes, ConversionType.Implicit, true);
            if (isPlusTarget)
            {
                Add(lossyConversionTypes, ConversionType.LossyImplicit, true);
            }

            return result.ToArray();
        }

        #endregion

        #region gates

        /// <summary>
        /// The types the gate's table allows for operand typeOpdNumber; a gate without an entry
        /// gives an empty list.
        /// </summary>
        public static List<TypeClass> GetAllowedTypesForGate(GateTypeInternal gate, int typeOpdNumber, bool isPlusTarget)
        {
            var types = new List<TypeClass>();
            var gateAllowedTypes = isPlusTarget ? SyntaxCheckConstants.GateAllowedTypesPlus : SyntaxCheckConstants.GateAllowedTypesClassic;
            if (gateAllowedTypes != null && gateAllowedTypes.TryGetValue(gate, out TypeClass[][] allowedOperandTypes))
            {
                types.AddRange(allowedOperandTypes[typeOpdNumber]);
            }

            return types;
        }

        /// <summary>
        /// Without full LReal support a target handles an LReal only where it is passed on or
        /// converted, not where it is computed or compared.
        /// </summary>
        public static bool IsLRealOnGateAllowed(GateTypeInternal gateType)
        {
            switch (gateType)
            {
                case GateTypeInternal.Move:
                case GateTypeInternal.Convert:
                case GateTypeInternal.Round:
                case GateTypeInternal.Trunc:
                case GateTypeInternal.Ceil:
                case GateTypeInternal.Floor:
                case GateTypeInternal.CallBox:
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #region direction

        /// <summary>
        /// A read operand sits at an input pin, a written one at an output pin, one read and
        /// written at an in/out pin. The access kind is first reduced to its basic kind (without
        /// the symbol path request).
        /// </summary>
        public static PinDirection ConvertXRefAccessKindToPinDirection(CrossRefAccessKind accessKind, GateCheckExceptionRule gateException,
            Func<CrossRefAccessKind, bool, CrossRefAccessKind> getBasicOrAndSymbolAccessKind)
        {
            CrossRefAccessKind basicKind = getBasicOrAndSymbolAccessKind != null ? getBasicOrAndSymbolAccessKind(accessKind, false) : accessKind;
            if (basicKind == CrossRefAccessKind.None)
            {
                basicKind = accessKind;
            }

            switch (basicKind)
            {
                case CrossRefAccessKind.Read:
                case CrossRefAccessKind.InstanceReadAttribute:
                    return PinDirection.Input;
                case CrossRefAccessKind.Write:
                case CrossRefAccessKind.WriteAceBool:
                case CrossRefAccessKind.InstanceWriteAttribute:
                    return PinDirection.Output;
                case CrossRefAccessKind.ReadWrite:
                    return PinDirection.InOut;
                default:
                    return PinDirection.Unknown;
            }
        }

        #endregion

        #region helpers

        private static IReadOnlyDictionary<TypeClass, TypeClass[]> GetImplicitTable(bool isClassicTarget, bool iecTypeCheck)
        {
            if (isClassicTarget)
            {
                return iecTypeCheck ? SyntaxCheckConstants.ImplicitDataTypeConversionsClassicHardV12 : SyntaxCheckConstants.ImplicitDataTypeConversionsClassicSoftV12;
            }

            return iecTypeCheck ? SyntaxCheckConstants.ImplicitDataTypeConversionsPlusHardV12 : SyntaxCheckConstants.ImplicitDataTypeConversionsPlusSoftV12;
        }

        /// <summary>
        /// Classic targets know lossy conversions only without the IEC check.
        /// </summary>
        private static IReadOnlyDictionary<TypeClass, TypeClass[]> GetLossyTable(bool isClassicTarget, bool iecTypeCheck)
        {
            if (isClassicTarget)
            {
                return iecTypeCheck ? null : SyntaxCheckConstants.LossyImplicitDataTypeConversionsClassicSoft;
            }

            return iecTypeCheck ? SyntaxCheckConstants.LossyImplicitDataTypeConversionsPlusHard : SyntaxCheckConstants.LossyImplicitDataTypeConversionsPlusSoft;
        }

        private static IReadOnlyDictionary<TypeClass, TypeClass[]> GetMoveTable(bool isClassicTarget, bool iecTypeCheck)
        {
            if (isClassicTarget)
            {
                return iecTypeCheck ? SyntaxCheckConstants.MoveDataTypeCheckClassicHard : SyntaxCheckConstants.MoveDataTypeCheckClassicSoft;
            }

            return iecTypeCheck ? SyntaxCheckConstants.MoveDataTypeCheckPlusHard : SyntaxCheckConstants.MoveDataTypeCheckPlusSoft;
        }

        /// <summary>
        /// The tables map a source type to its targets. At an input pin the operand is the source,
        /// at an output pin the pin is; an in/out pin converts nothing.
        /// </summary>
        private static bool IsConvertible(IReadOnlyDictionary<TypeClass, TypeClass[]> table, TypeClass identType, TypeClass pinType, PinDirection pinDirection)
        {
            if (table == null || pinDirection == PinDirection.InOut)
            {
                return false;
            }

            TypeClass source = pinDirection == PinDirection.Output ? pinType : identType;
            TypeClass destination = pinDirection == PinDirection.Output ? identType : pinType;
            return table.TryGetValue(source, out TypeClass[] targets) && targets.Contains(destination);
        }

        /// <summary>
        /// The operand types a pin type is connected to through the table: the targets of the pin
        /// type at an output pin, the sources that reach it at an input pin.
        /// </summary>
        private static IEnumerable<TypeClass> GetConvertibleTypes(IReadOnlyDictionary<TypeClass, TypeClass[]> table, TypeClass pinType, PinDirection pinDirection)
        {
            if (table == null || pinDirection == PinDirection.InOut)
            {
                return Enumerable.Empty<TypeClass>();
            }

            if (pinDirection == PinDirection.Output)
            {
                return table.TryGetValue(pinType, out TypeClass[] targets) ? targets : Enumerable.Empty<TypeClass>();
            }

            return table.Where(entry => entry.Value.Contains(pinType)).Select(entry => entry.Key);
        }

        private static ISplSwType[] GetConvertibleTypes(IReadOnlyDictionary<TypeClass, TypeClass[]> table, ISplSwType[] pinTypes, CrossRefAccessKind accessKind, IList<string> typesOnTarget)
        {
            if (pinTypes == null)
            {
                return new ISplSwType[0];
            }

            PinDirection pinDirection = ConvertXRefAccessKindToPinDirection(accessKind, GateCheckExceptionRule.None, IdentXRefLocationUpdateForSymbolPathRequested.GetBasicOrAndSymbolCrossRefAccessKindAccessKind);
            var pinTypeClasses = pinTypes.Where(type => type != null).Select(type => type.TypeClass).ToList();
            return pinTypeClasses
                .SelectMany(pinType => GetConvertibleTypes(table, pinType, pinDirection))
                .Where(type => !pinTypeClasses.Contains(type))
                .Distinct()
                .Select(type => type.AsOperandSoftwareType())
                .Where(type => IsOnTarget(type, typesOnTarget))
                .ToArray();
        }

        /// <summary>
        /// Without a list of the target's types every type counts as known.
        /// </summary>
        private static bool IsOnTarget(ISplSwType type, IList<string> typesOnTarget)
        {
            if (typesOnTarget == null || typesOnTarget.Count == 0)
            {
                return true;
            }

            return typesOnTarget.Any(name => string.Equals(name, type.Name, StringComparison.OrdinalIgnoreCase)
                                             || string.Equals(name, type.TypeClass.ToString(), StringComparison.OrdinalIgnoreCase));
        }

        #endregion
    }
}
