using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    ///<summary>
    /// Utility class for type names of the block interface.
    ///</summary>
    [PublicUse]
    public static class OperandTypeUtilites
    {
        /// <summary>
        /// Indexed by the enum's integer value, one slot for each value up to the largest. Slots with
        /// no enum member stay null.
        /// </summary>
        private static readonly string[] s_Enum2String;
        private static readonly Dictionary<string, TypeClass> s_InverseMap;
        /// <summary>
        /// Types whose display name is the enum name in upper case. AsString(p, observeCase: true)
        /// returns the enum name unchanged for exactly these.
        /// </summary>
        private static readonly TypeClass[] s_FixLowerCase = new TypeClass[]
        {
            TypeClass.USInt, TypeClass.DInt, TypeClass.LInt, TypeClass.LWord, TypeClass.Char, TypeClass.SInt,
            TypeClass.WChar, TypeClass.UDInt, TypeClass.UInt, TypeClass.ULInt, TypeClass.Void, TypeClass.Variant,
            TypeClass.Db_Any, TypeClass.AnyPtr,
        };

        /// <summary>
        /// Order matters: the name table must be final (LTOD override, upper-casing) before the
        /// inverse map is built, or parsing would not accept the displayed names.
        /// </summary>
        static OperandTypeUtilites()
        {
            //we never modify the array, so we instantiate it only once
            var allTypes = Enum.GetValues(typeof(TypeClass));
            // One slot for each value from 0 through the largest.
            s_Enum2String = new string[(int)allTypes.Cast<TypeClass>().Max() + 1];
            foreach (TypeClass i in allTypes)
            {
                s_Enum2String[(int)i] = i.ToString();
            }
            // Lower case names are intricate
            s_Enum2String[(int)TypeClass.LTOD] = "LTime_Of_Day"; // lower case and underscore
            // For example, USInt is displayed as "USINT". Parsing still accepts "USInt" because
            // the inverse map ignores case.
            foreach (var n in s_FixLowerCase)
            {
                s_Enum2String[(int)n] = s_Enum2String[(int)n].ToUpperInvariant();
            }
            //build the dictionary
            s_InverseMap = new Dictionary<string, TypeClass>(s_Enum2String.Length, StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < s_Enum2String.Length; i++)
            {
                // Skips integer values with no enum member; a name that two members spell alike
                // (ignoring case) keeps the first value.
                if (s_Enum2String[i] != null && !s_InverseMap.ContainsKey(s_Enum2String[i]))
                {
                    s_InverseMap.Add(s_Enum2String[i], (TypeClass)i);
                }
            }
        }

        ///<summary>
        /// Provides operand's string representation.
        ///</summary>
        ///<returns>String representation.</returns>
        public static string AsString(this TypeClass p)
        {
            // Returns null for an integer value with no enum member, and throws if the value is
            // outside the enum's range.
            return s_Enum2String[(int)p];
        }

        ///<summary>
        /// Provides operand's string representation.
        ///</summary>
        ///<returns>String representation.</returns>
        public static string AsString(this TypeClass p, bool observeCase, bool exact = false)
        {
            // observeCase takes precedence over exact, but the two never overlap because LTOD is
            // not in s_FixLowerCase.
            if (observeCase && Array.Exists<TypeClass>(s_FixLowerCase, t => t == p))
            {
                return p.ToString();
            }
            else if (exact && p == TypeClass.LTOD)
            {
                // Gives the short form in place of the table's "LTime_Of_Day". Both forms parse
                // back to LTOD.
                return "LTOD";
            }
            else
            {
                return AsString(p);
            }
        }

        ///<summary>
        /// Tries to parse a string representation to an instance of <see cref="OperandType"/>.
        ///</summary>
        ///<param name="s">String representation of an operand type.</param>
        ///<param name="op">The resulting operand type.</param>
        ///<param name="supportShortcuts">Shall shortcuts be supported, e.g. DT instead of DATE_AND_TIME</param>
        ///<param name="throwIfNotSucceeded">Throw a <see cref="FormatException"/> where the parse fails, instead of returning false.</param>
        ///<returns><see langword="true"/> if success, otherwise <see langword="false" />.</returns>
        public static bool TryParse(string s, out TypeClass op, bool supportShortcuts = true, bool throwIfNotSucceeded = false)
        {
            // A null or empty string always fails, even when shortcuts are allowed.
            if (!string.IsNullOrEmpty(s))
            {
                // The full table name is matched first, ignoring case, so "time_of_day" resolves
                // here and only the abbreviations reach the shortcut checks.
                if (true == s_InverseMap.TryGetValue(s, out op))
                {
                    return true;
                }
                else if (supportShortcuts)
                {
                    if ("dt".Equals(s, StringComparison.OrdinalIgnoreCase))
                    {
                        op = TypeClass.DATE_AND_TIME;
                        return true;
                    }
                    else if ("tod".Equals(s, StringComparison.OrdinalIgnoreCase)) // TIME_OF_DAY in KOP operand dialog
                    {
                        op = TypeClass.TIME_OF_DAY;
                        return true;
                    }
                    else if ("ltod".Equals(s, StringComparison.OrdinalIgnoreCase))
                    {
                        op = TypeClass.LTOD;
                        return true;
                    }
                }
            }
            // On failure op is always TypeClass.Undef, the "unknown" marker callers test for (021's
            // ImTypeFactory resolves a name that gives Undef through the PLC).
            op = TypeClass.Undef;
            if (throwIfNotSucceeded)
            {
                throw new FormatException("Unknown operand type: " + s);
            }
            return false;
        }

        ///<summary>
        /// Tries to parse a string representation to an <see cref="OperandType"/>
        ///</summary>
        ///<param name="s">String representation of an operand type.</param>
        ///<returns>the operand type instance.</returns>
        public static TypeClass AsOperandType(this string s)
        {
            // The parse result is ignored: an unknown or empty name yields TypeClass.Undef instead
            // of an exception.
            TypeClass op;
            TryParse(s, out op);
            return op;
        }

        ///<summary>
        /// Returns the corresponding SplType.
        ///</summary>
        ///<param name="op">The OperandType.</param>
        ///<returns>The corresponding ISplType.</returns>
        public static ISplSwType AsOperandSoftwareType(this TypeClass op)
        {
            // TypeClass.Undef gets length 0 without the RId2 conversion. Every other value gets
            // its length from RId2.
            int len = (op == TypeClass.Undef) ? 0 : (int)new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2(op);
            return Siemens.Welrator.Lang.API.TypeSystem.SplTypes.GetCompatibilityWrapperFactory().CreateType(op, (uint)len, op.AsString());
        }

        public static bool IsSystemBlock(this TypeClass op)
        {
            TypeDataKind kind = TypeClassUtilities.GetTypeDataKind(op);
            // Any has the System data kind but is excluded explicitly.
            return kind == TypeDataKind.System && !(op == TypeClass.Any);
        }

        public static bool IsIECCounter(this TypeClass op)
        {
            return op.IsIecCounterDataType();
        }

        public static bool IsIECTimer(this TypeClass op)
        {
            return op.IsIecTimerDataType();
        }

        public static bool IsAlarm(this TypeClass op)
        {
            return op.IsAlarmDataType();
        }

        /// <summary>
        /// Array, Struct, String, WString, lpp and GenericUDT are counted as structured, as is
        /// every type for which IsSystemDataType holds.
        /// </summary>
        public static bool IsStructuredDataType(this TypeClass operandType)
        {
            switch (operandType)
            {
                case TypeClass.Array:
                case TypeClass.Struct:
                case TypeClass.String:
                case TypeClass.lpp:
                case TypeClass.GenericUDT:
                case TypeClass.WString:
                    return true;
                default:
                    return operandType.IsSystemDataType(); // this is most likely a historic issue we cannot change
            }
        }

        public static bool IsStringType(this TypeClass op)
        {
            return op == TypeClass.String || op == TypeClass.WString;
        }

        /// <summary>
        /// Array, String and WString are the only indexed types. String and WString are also in
        /// IsStructuredDataType.
        /// </summary>
        public static bool IsIndexed(this TypeClass op)
        {
            switch (op)
            {
                case TypeClass.Array:
                case TypeClass.String:
                case TypeClass.WString:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Several entries, such as BlkFB, UDT, lpp and Constant, also return true from IsScalar,
        /// so the two classifications are not exclusive.
        /// </summary>
        public static bool IsPointer(this TypeClass op)
        {
            switch (op)
            {
                case TypeClass.Pointer:
                case TypeClass.FaultResponse:
                case TypeClass.BlkFB:
                case TypeClass.BlkFC:
                case TypeClass.BlkDB:
                case TypeClass.BlkUDT:
                case TypeClass.OtherPtr:
                case TypeClass.FaultRequest:
                case TypeClass.UDT:
                case TypeClass.lpp:
                case TypeClass.InOutPtr:
                case TypeClass.lpp_block:
                case TypeClass.Constant:
                case TypeClass.Parameter:
                case TypeClass.Error:
                case TypeClass.Fault:
                case TypeClass.ArrayTemplate:
                case TypeClass.Void:
                case TypeClass.Variant:
                case TypeClass.AnyPtr:
                case TypeClass.Db_Any:
                case TypeClass.CoSysInfo:
                case TypeClass.CoRsInfo:
                case TypeClass.CoRpsInfo:
                case TypeClass.CoAutoInfo:
                case TypeClass.CoRcvUmidInfo:
                case TypeClass.CoDebugInfo:
                case TypeClass.CoDbsInfo:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// WString is listed as scalar here although it is also indexed and structured. String is
        /// not listed.
        /// </summary>
        public static bool IsScalar(this TypeClass op)
        {
            switch (op)
            {
                case TypeClass.Bool:
                case TypeClass.Byte:
                case TypeClass.Word:
                case TypeClass.Int:
                case TypeClass.DWord:
                case TypeClass.Real:
                case TypeClass.Date:
                case TypeClass.TIME_OF_DAY:
                case TypeClass.Time:
                case TypeClass.S5Time:
                case TypeClass.BCD16:
                case TypeClass.BCD32:
                case TypeClass.HWord:
                case TypeClass.BlkFB:
                case TypeClass.BlkFC:
                case TypeClass.BlkDB:
                case TypeClass.BlkUDT:
                case TypeClass.OtherPtr:
                case TypeClass.FaultRequest:
                case TypeClass.UDT:
                case TypeClass.lpp:
                case TypeClass.lpp_block:
                case TypeClass.BlkOB:
                case TypeClass.SFC_COUNTER16:
                case TypeClass.SFC_TIMER32:
                case TypeClass.IEC_TIMER32:
                case TypeClass.CounterHC20:
                case TypeClass.TimerHC20:
                case TypeClass.Lreal:
                case TypeClass.LTIME:
                case TypeClass.LDT:
                case TypeClass.Tof:
                case TypeClass.Timer:
                case TypeClass.Counter:
                case TypeClass.MC7WordCode:
                case TypeClass.Constant:
                case TypeClass.BlkMD:
                case TypeClass.WString:
                case TypeClass.Parameter:
                case TypeClass.BlkMDS:
                case TypeClass.LTOD:
                case TypeClass.LDATE:
                case TypeClass.ProgError:
                case TypeClass.ProgErrorX:
                case TypeClass.ModError:
                case TypeClass.ModErrorX:
                case TypeClass.IoAccessError:
                case TypeClass.IoError:
                case TypeClass.IoErrorX:
                case TypeClass.TimeError:
                case TypeClass.GenericError:
                case TypeClass.UserIdError:
                case TypeClass.HW_POINTER:
                case TypeClass.HW_ANY:
                case TypeClass.HW_DB_ANY:
                case TypeClass.HW_FOB_ANY:
                case TypeClass.HW_FOB:
                case TypeClass.HW_HSC:
                case TypeClass.HW_PWM:
                case TypeClass.HW_PTO:
                case TypeClass.HW_PORT:
                case TypeClass.HW_PORTCFG:
                case TypeClass.HW_AXIS:
                case TypeClass.HW_ENCODER:
                case TypeClass.HW_WLINK:
                case TypeClass.HW_IFM_NO:
                case TypeClass.HW_IFM_INC:
                case TypeClass.HW_IFM_PWM:
                case TypeClass.HW_IFM_U_F:
                case TypeClass.HW_IFM_PTO:
                case TypeClass.HW_IFM_SSI:
                case TypeClass.HW_IFM_ABS:
                case TypeClass.HW_IFM_MTP:
                case TypeClass.HW_IFM_IWC:
                case TypeClass.HW_IFM_PULSE:
                case TypeClass.HW_IFM_CM:
                case TypeClass.HW_IFM_DEVICE:
                case TypeClass.HW_CM_QUAD:
                case TypeClass.HW_CM_FREQ:
                case TypeClass.HW_CM_TIMEBASE:
                case TypeClass.HW_ARRAY_DWORD:
                case TypeClass.HW_MEASURING_INPUT:
                case TypeClass.HW_PT:
                case TypeClass.HW_PT_FEEDBACK:
                case TypeClass.HW_DQ:
                case TypeClass.HW_DI:
                case TypeClass.HW_DO:
                case TypeClass.HW_CC:
                case TypeClass.HW_CC_FEEDBACK:
                case TypeClass.HW_BLOCK:
                case TypeClass.HW_LICENSE_KEY:
                case TypeClass.PortAny:
                case TypeClass.PortByte:
                    return true;
                default:
                    return false;
            }
        }
    }
}
