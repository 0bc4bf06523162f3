/*
 * Converts operand type codes from the type system into the operand type values of the debug
 * information, and back again. The static constructor fills one lookup table pair by pair. It then
 * builds the opposite table by walking the first, so both tables hold the same pairs with key and
 * value swapped. The two public methods are plain indexer lookups on these shared static tables,
 * and the class keeps no per-instance state. A value that was never paired is not mapped to a
 * default; the lookup fails instead.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation
{
    /// <summary>
    /// The class has no instance fields, so every instance reads the same two static tables and
    /// instances are interchangeable. The first use of the class runs the static constructor, which
    /// fills the tables before either conversion method can execute.
    /// </summary>
    internal class DebugInformationOperandTypeConverterV12_0
    {
        /// <summary>
        /// The runtime runs this once, before the first instance is created or a static field is
        /// touched, so both methods only ever see fully built tables. If an exception is thrown
        /// here, for example from adding a key twice, it surfaces as a TypeInitializationException,
        /// and every later use of the class in the process fails the same way.
        /// </summary>
        static DebugInformationOperandTypeConverterV12_0()
        {
            // The forward table must exist and be completely filled before the reverse loop at the
            // end runs, because the reverse table is copied from it only once. A pair added after
            // that loop would convert in the forward direction only, and converting its value back
            // would fail.
            m_ConvertOperandTypeToDebugInformationOperandType = new PEDictionary<TypeClass, DebugInformationOperandTypeV12_0>();
            // Each Add pairs one type-system code with one debug value. Under the IDictionary
            // contract a key that is already present is rejected, so each TypeClass value may
            // appear on the left only once in this whole list. For example, this entry makes
            // ConvertOperandTypeToDebugInformationOperandType(TY_VOID) return Void, and the
            // reverse table turns Void back into TY_VOID.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_VOID, DebugInformationOperandTypeV12_0.Void);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BOOL, DebugInformationOperandTypeV12_0.Bool);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BYTE, DebugInformationOperandTypeV12_0.Byte);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_CHAR, DebugInformationOperandTypeV12_0.Char);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_WORD, DebugInformationOperandTypeV12_0.Word);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_INT, DebugInformationOperandTypeV12_0.Int);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_DWORD, DebugInformationOperandTypeV12_0.DWord);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_DINT, DebugInformationOperandTypeV12_0.DInt);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_REAL, DebugInformationOperandTypeV12_0.Real);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_DATE, DebugInformationOperandTypeV12_0.Date);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_TIME_OF_DAY, DebugInformationOperandTypeV12_0.Time_Of_Day);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_TIME, DebugInformationOperandTypeV12_0.Time);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_S5TIME, DebugInformationOperandTypeV12_0.S5Time);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_S5COUNT, DebugInformationOperandTypeV12_0.S5Count);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_DATE_AND_TIME, DebugInformationOperandTypeV12_0.Date_And_Time);
            // TY_ARRAY, TY_STRUCT and TY_ENDSTRUCT are separate keys with separate values, so each
            // one converts on its own. The table records no link between STRUCT and ENDSTRUCT, and
            // any pairing of them is left to callers.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_ARRAY, DebugInformationOperandTypeV12_0.Array);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_STRUCT, DebugInformationOperandTypeV12_0.Struct);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_ENDSTRUCT, DebugInformationOperandTypeV12_0.Endstruct);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_STRING, DebugInformationOperandTypeV12_0.String);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_POINTER, DebugInformationOperandTypeV12_0.Pointer);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_MULTI_FB, DebugInformationOperandTypeV12_0.Multi_FB);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_ANY, DebugInformationOperandTypeV12_0.Any);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BLOCK_FB, DebugInformationOperandTypeV12_0.Block_FB);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BLOCK_FC, DebugInformationOperandTypeV12_0.Block_FC);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BLOCK_DB, DebugInformationOperandTypeV12_0.Block_DB);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BLOCK_SDB, DebugInformationOperandTypeV12_0.Block_SDB);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_MULTI_SFB, DebugInformationOperandTypeV12_0.Multi_SFB);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_COUNTER, DebugInformationOperandTypeV12_0.Counter);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_TIMER, DebugInformationOperandTypeV12_0.Timer);
            // Every counter and timer kind, including the wider IEC variants further down, has its
            // own debug value. This keeps the reverse table able to tell them apart when a debug
            // value is converted back.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_IEC_COUNTER, DebugInformationOperandTypeV12_0.IEC_Counter);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_IEC_TIMER, DebugInformationOperandTypeV12_0.IEC_Timer);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BLOCK_SFB, DebugInformationOperandTypeV12_0.Block_SFB);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BLOCK_SFC, DebugInformationOperandTypeV12_0.Block_SFC);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BLOCK_CB, DebugInformationOperandTypeV12_0.Block_CB);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BLOCK_OB, DebugInformationOperandTypeV12_0.Block_OB);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BLOCK_UDT, DebugInformationOperandTypeV12_0.Block_UDT);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BLOCK_MTH, DebugInformationOperandTypeV12_0.Block_MTH);
            // The key and value names differ here: TY_BLOCK_BLOCK stores Offset. Converting Offset
            // back therefore yields TY_BLOCK_BLOCK, and no other key may map to Offset, or the
            // reverse build would reject the second pair.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BLOCK_BLOCK, DebugInformationOperandTypeV12_0.Offset);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BLOCK_SDT, DebugInformationOperandTypeV12_0.Block_SDT);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BBOOL, DebugInformationOperandTypeV12_0.BBool);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_MULTI_FBT, DebugInformationOperandTypeV12_0.Multi_FBT);
            // TY_PARAMETER maps to Parameter, while TY_PARA further down maps to Para. The two
            // keys are distinct and so are the two values, so both directions keep them apart.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_PARAMETER, DebugInformationOperandTypeV12_0.Parameter);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_LREAL, DebugInformationOperandTypeV12_0.LReal);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_ULINT, DebugInformationOperandTypeV12_0.ULInt);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_LINT, DebugInformationOperandTypeV12_0.LInt);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_LWORD, DebugInformationOperandTypeV12_0.LWord);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_USINT, DebugInformationOperandTypeV12_0.USInt);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_UINT, DebugInformationOperandTypeV12_0.UInt);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_UDINT, DebugInformationOperandTypeV12_0.UDInt);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_SINT, DebugInformationOperandTypeV12_0.SInt);
            // The BCD widths each get their own value, so a caller converting TY_BCD16 receives
            // Bcd16 and not a shared BCD value.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BCD8, DebugInformationOperandTypeV12_0.Bcd8);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BCD16, DebugInformationOperandTypeV12_0.Bcd16);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BCD32, DebugInformationOperandTypeV12_0.Bcd32);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BCD64, DebugInformationOperandTypeV12_0.Bcd64);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_AREF, DebugInformationOperandTypeV12_0.ARef);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_WCHAR, DebugInformationOperandTypeV12_0.WChar);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_WSTRING, DebugInformationOperandTypeV12_0.WString);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_VARIANT, DebugInformationOperandTypeV12_0.Variant);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_LTIME, DebugInformationOperandTypeV12_0.LTime);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_LTOD, DebugInformationOperandTypeV12_0.LTOD);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_LDT, DebugInformationOperandTypeV12_0.LDT);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_DTL, DebugInformationOperandTypeV12_0.DTL);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_IEC_LTIMER, DebugInformationOperandTypeV12_0.IEC_LTimer);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_IEC_SCOUNTER, DebugInformationOperandTypeV12_0.IEC_SCounter);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_IEC_DCOUNTER, DebugInformationOperandTypeV12_0.IEC_DCounter);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_IEC_LCOUNTER, DebugInformationOperandTypeV12_0.IEC_LCounter);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_IEC_UCOUNTER, DebugInformationOperandTypeV12_0.IEC_UCounter);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_IEC_USCOUNTER, DebugInformationOperandTypeV12_0.IEC_USCounter);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_IEC_UDCOUNTER, DebugInformationOperandTypeV12_0.IEC_UDCounter);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_IEC_ULCOUNTER, DebugInformationOperandTypeV12_0.IEC_ULCounter);
            // TY_TYPEINSTANCE stores INSTANCE, whose name does not follow the key's pattern.
            // Searching the value list by the key's name will not find it, but both lookups still
            // work through this pair.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_TYPEINSTANCE, DebugInformationOperandTypeV12_0.INSTANCE);

            // Control Module Specific Types
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_REMOTE, DebugInformationOperandTypeV12_0.Remote);

            // Error Struct Type
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_ERROR_STRUCT, DebugInformationOperandTypeV12_0.ErrorStruct);

            // New Reference Types (not internal)
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_NREF, DebugInformationOperandTypeV12_0.NRef);
            // Each reference kind below gets a distinct debug value. Because the reverse table is
            // built by swapping pairs, two reference codes sharing one value would make the
            // reverse Add fail during type initialization.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_VREF, DebugInformationOperandTypeV12_0.VRef);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_FBTREF, DebugInformationOperandTypeV12_0.FBTRef);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_CREF, DebugInformationOperandTypeV12_0.CRef);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_VAREF, DebugInformationOperandTypeV12_0.VAREF);

            // Technology Types
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_AOM_IDENT, DebugInformationOperandTypeV12_0.AOM_IDENT);
            // The group headings in this constructor only guide readers. All entries land in the
            // same table, so their position in the list does not change what either method
            // returns.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_EVENT_ANY, DebugInformationOperandTypeV12_0.EVENT_ANY);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_EVENT_ATT, DebugInformationOperandTypeV12_0.EVENT_ATT);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_FOLDER, DebugInformationOperandTypeV12_0.FOLDER);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_AOM_AID, DebugInformationOperandTypeV12_0.AOM_AID);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_AOM_LINK, DebugInformationOperandTypeV12_0.AOM_LINK);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_EVENT_HWINT, DebugInformationOperandTypeV12_0.EVENT_HWINT);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_EVENT_SWINT, DebugInformationOperandTypeV12_0.EVENT_SWINT);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_TYPE_ID, DebugInformationOperandTypeV12_0.TYPE_ID);

            // Enums of IOSystem special types
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_HW_ANY, DebugInformationOperandTypeV12_0.HW_ANY);
            // Each hardware kind maps to a value of the same name. Adding a new hardware code
            // needs only a line here, because the reverse entry is produced automatically by the
            // loop at the end.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_HW_IOSYSTEM, DebugInformationOperandTypeV12_0.HW_IOSYSTEM);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_HW_DPMASTER, DebugInformationOperandTypeV12_0.HW_DPMASTER);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_HW_DEVICE, DebugInformationOperandTypeV12_0.HW_DEVICE);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_HW_DPSLAVE, DebugInformationOperandTypeV12_0.HW_DPSLAVE);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_HW_IO, DebugInformationOperandTypeV12_0.HW_IO);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_HW_MODULE, DebugInformationOperandTypeV12_0.HW_MODULE);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_HW_SUBMODULE, DebugInformationOperandTypeV12_0.HW_SUBMODULE);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_HW_HSC, DebugInformationOperandTypeV12_0.HW_HSC);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_HW_PWM, DebugInformationOperandTypeV12_0.HW_PWM);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_HW_PTO, DebugInformationOperandTypeV12_0.HW_PTO);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_HW_INTERFACE, DebugInformationOperandTypeV12_0.HW_INTERFACE);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_HW_IEPORT, DebugInformationOperandTypeV12_0.HW_IEPORT);

            // Enums of OrgBlock special types
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OB_ANY, DebugInformationOperandTypeV12_0.OB_ANY);
            // These codes share the OB_ prefix with the entries under the later synchronous-error
            // heading. They are still independent keys, so splitting them across headings has no
            // effect on lookups.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OB_DELAY, DebugInformationOperandTypeV12_0.OB_DELAY);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OB_TOD, DebugInformationOperandTypeV12_0.OB_TOD);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OB_CYCLIC, DebugInformationOperandTypeV12_0.OB_CYCLIC);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OB_ATT, DebugInformationOperandTypeV12_0.OB_ATT);

            // Enums of Connection special types
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_CONN_ANY, DebugInformationOperandTypeV12_0.CONN_ANY);
            // The connection kinds follow the same one-to-one rule as the rest of the table: a
            // distinct code and a distinct value per line.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_CONN_PRG, DebugInformationOperandTypeV12_0.CONN_PRG);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_CONN_OUC, DebugInformationOperandTypeV12_0.CONN_OUC);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_CONN_R_ID, DebugInformationOperandTypeV12_0.CONN_R_ID);

            // PORT
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_PORT, DebugInformationOperandTypeV12_0.PORT);

            // Remote TSAP
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_RTM, DebugInformationOperandTypeV12_0.RTM);

            // PIP structure
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_PIP, DebugInformationOperandTypeV12_0.PIP);

            // Alarm Types from SFCs
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_C_Alarm, DebugInformationOperandTypeV12_0.C_Alarm);
            // The alarm codes mix lower-case suffixes such as _s and _8p. Keys and values are
            // matched by the exact member names written here, so the spelling on both sides must
            // agree.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_C_Alarm_s, DebugInformationOperandTypeV12_0.C_Alarm_s);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_C_Alarm_8, DebugInformationOperandTypeV12_0.C_Alarm_8);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_C_Alarm_8p, DebugInformationOperandTypeV12_0.C_Alarm_8p);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_C_Alarm_t, DebugInformationOperandTypeV12_0.C_Alarm_t);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_C_Ar_send, DebugInformationOperandTypeV12_0.C_Ar_send);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_C_Notify, DebugInformationOperandTypeV12_0.C_Notify);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_C_Notify_8p, DebugInformationOperandTypeV12_0.C_Notify_8p);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_C_Alarm_SD, DebugInformationOperandTypeV12_0.C_Alarm_SD);

            // Synchroneous error
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OB_PCYCLE, DebugInformationOperandTypeV12_0.OB_PCYCLE);
            // These OB_ entries complete the set begun under the organization-block heading.
            // Together they must still have all keys distinct and all values distinct for the
            // static constructor to finish.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OB_HWINT, DebugInformationOperandTypeV12_0.OB_HWINT);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OB_COMM, DebugInformationOperandTypeV12_0.OB_COMM);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OB_DIAG, DebugInformationOperandTypeV12_0.OB_DIAG);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OB_TIMEERROR, DebugInformationOperandTypeV12_0.OB_TIMEERROR);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OB_STARTUP, DebugInformationOperandTypeV12_0.OB_STARTUP);

            // Enums of DataBlock special types
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_DB_ANY, DebugInformationOperandTypeV12_0.DB_ANY);
            // Each data-block kind converts to the value of the same name, and back.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_DB_WWW, DebugInformationOperandTypeV12_0.DB_WWW);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_DB_DYN, DebugInformationOperandTypeV12_0.DB_DYN);

            // Enum to define a parameter type
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_PARA, DebugInformationOperandTypeV12_0.Para);
            // TY_LABEL is an ordinary entry, so converting it returns Label rather than failing
            // the lookup.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_LABEL, DebugInformationOperandTypeV12_0.Label);
            // The key is spelled with a double underscore, TY__UNDEF, and maps to Undef.
            // Converting Undef back yields that exact key.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY__UNDEF, DebugInformationOperandTypeV12_0.Undef);
            // TY_NOTCHOSEN is listed like any other code, so it converts to NotChosen and back
            // instead of reaching the missing-key failure of the indexer.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_NOTCHOSEN, DebugInformationOperandTypeV12_0.NotChosen);

            // Compiler internal types
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_ARRAYDBHEADER, DebugInformationOperandTypeV12_0.ArrayDBHeader);
            // The header, bounds and reference entries in this group are convertible in both
            // directions, just like the user-visible types above.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_GENERALDBHEADER, DebugInformationOperandTypeV12_0.GeneralDBHeader);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_DBHEADER, DebugInformationOperandTypeV12_0.DBHeader);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_BOUNDS, DebugInformationOperandTypeV12_0.Bounds);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_ARRAYBOUNDS, DebugInformationOperandTypeV12_0.ArrayBounds);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_REFTOONE, DebugInformationOperandTypeV12_0.RefToOne);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_REFTOTWO, DebugInformationOperandTypeV12_0.RefToTwo);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_REFTOTHREE, DebugInformationOperandTypeV12_0.RefToThree);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_REFTOONEARRAY, DebugInformationOperandTypeV12_0.RefToOneArray);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_REFTOTWOARRAY, DebugInformationOperandTypeV12_0.RefToTwoArray);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_REFTOTHREEARRAY, DebugInformationOperandTypeV12_0.RefToThreeArray);

            // OPC UA specific types
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OPC_UA_LocalizedTextEncodingMask, DebugInformationOperandTypeV12_0.OPC_UA_LocalizedTextEncodingMask);
            // The entries under this heading map one-to-one by matching names. Like every pair in
            // this constructor, each also gains a reverse entry through the loop below.
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OPC_UA_ByteStringActualLength, DebugInformationOperandTypeV12_0.OPC_UA_ByteStringActualLength);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OPC_UA_Enumeration, DebugInformationOperandTypeV12_0.OPC_UA_Enumeration);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OPC_UA_EUInformationUnitId, DebugInformationOperandTypeV12_0.OPC_UA_EUInformationUnitId);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OPC_UA_UnionSwitchField, DebugInformationOperandTypeV12_0.OPC_UA_UnionSwitchField);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OPC_UA_StructureFieldsMask, DebugInformationOperandTypeV12_0.OPC_UA_StructureFieldsMask);
            m_ConvertOperandTypeToDebugInformationOperandType.Add(TypeClass.TY_OPC_UA_OptionSet, DebugInformationOperandTypeV12_0.OPC_UA_OptionSet);

            // Reverse Mapping
            m_ConvertDebugInformationOperandTypeToOperandType = new PEDictionary<DebugInformationOperandTypeV12_0, TypeClass>();
            // This loop visits every forward pair once and inserts it into the reverse table with
            // key and value swapped. It succeeds only if no two forward keys share a value, since
            // the reverse Add would reject the second one. The loop reads one table while writing
            // a different one, so the enumeration is never modified during iteration.
            foreach (var pair in m_ConvertOperandTypeToDebugInformationOperandType)
            {
                // For the pair (TY_LREAL, LReal), this stores LReal mapped to TY_LREAL. The two
                // public methods are therefore inverses of each other over exactly the pairs
                // listed above.
                m_ConvertDebugInformationOperandTypeToOperandType.Add(pair.Value, pair.Key);
            }
        }

        /// <summary>
        /// This method reads the shared forward table through the IDictionary indexer. A TypeClass
        /// value without a pair above gets no default: the indexer throws KeyNotFoundException, so
        /// callers must pass only listed codes or handle that exception. For example, TY_DTL
        /// returns DTL.
        /// </summary>
        public DebugInformationOperandTypeV12_0 ConvertOperandTypeToDebugInformationOperandType(TypeClass operandType)
        {
            return m_ConvertOperandTypeToDebugInformationOperandType[operandType];
        }

        /// <summary>
        /// This method mirrors the forward one using the derived table. For each listed pair,
        /// converting forward and then back returns the starting value; for example, Offset gives
        /// TY_BLOCK_BLOCK, which converts back to Offset. A debug value that was never paired above
        /// throws KeyNotFoundException.
        /// </summary>
        public TypeClass ConvertDebugInformationOperandTypeToOperandType(DebugInformationOperandTypeV12_0 operandType)
        {
            return m_ConvertDebugInformationOperandTypeToOperandType[operandType];
        }

        /// <summary>
        /// This forward table is keyed by type-system code. It is assigned and filled only in the
        /// static constructor and is only read afterwards, by the forward conversion method.
        /// </summary>
        static IDictionary<TypeClass, DebugInformationOperandTypeV12_0> m_ConvertOperandTypeToDebugInformationOperandType;
        /// <summary>
        /// This reverse table is filled solely from the forward one, so its contents equal the
        /// forward pairs with key and value swapped. Changing it independently of the forward table
        /// would let the two directions disagree.
        /// </summary>
        static IDictionary<DebugInformationOperandTypeV12_0, TypeClass> m_ConvertDebugInformationOperandTypeToOperandType;
    }
}
