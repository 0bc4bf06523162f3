/*
 * Builds eleven static, read-only tables of ISplSwType entries; each entry comes from calling
 * GetSplType with 0, a TypeClass value and the name written beside it, so each table pairs type
 * classes with names. The tables form a Variant, a Move and an Any family. Each family has tables
 * suffixed S71200, S71200G2 and S71500, and Move and Any also have an S7300400 table. In every
 * family the S71200G2 table holds each class of the S71200 table, and the S71500 table holds each
 * class of the S71200G2 table. All instances share the tables, which are filled once during the
 * class's static initialization, in the order written. If a GetSplType call throws, the runtime
 * raises a TypeInitializationException on first use of SyntaxCheck.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public partial class SyntaxCheck : ISyntaxCheck, IDisposable, ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
    {
        /// <summary>
        /// Variant table with 36 entries: Bool, Char, the classes from SInt to UDInt in the order
        /// written, Real, LReal, Date, Time_Of_Day, Time, Array, Struct, CRef, NRef, String,
        /// Variant, the three DB_ classes, six IEC counter classes, IEC_Timer, Block_SDT,
        /// Block_UDT, DTL and ErrorStruct. It lists none of WChar, WString, LInt, ULInt, LWord,
        /// LTime, LTime_Of_Day, LDT, S5Time, Date_And_Time or Any. C# requires the initializer to
        /// hold exactly the count in new ISplSwType[36], so adding or dropping an entry means
        /// changing that size too. readonly fixes only the array reference, so writing into an
        /// element changes the table for every SyntaxCheck instance.
        /// </summary>
        private static readonly ISplSwType[] s_TypesForVariantS71200 = new ISplSwType[36]
        {
            GetSplType(0, TypeClass.TYPE_BOOL, "Bool"),
            GetSplType(0, TypeClass.TYPE_CHAR, "Char"),
            GetSplType(0, TypeClass.TYPE_SINT, "SInt"),
            GetSplType(0, TypeClass.TYPE_INT, "Int"),
            GetSplType(0, TypeClass.TYPE_DINT, "DInt"),
            GetSplType(0, TypeClass.TYPE_BYTE, "Byte"),
            GetSplType(0, TypeClass.TYPE_WORD, "Word"),
            GetSplType(0, TypeClass.TYPE_DWORD, "DWord"),
            GetSplType(0, TypeClass.TYPE_USINT, "USInt"),
            GetSplType(0, TypeClass.TYPE_UINT, "UInt"),
            GetSplType(0, TypeClass.TYPE_UDINT, "UDInt"),
            GetSplType(0, TypeClass.TYPE_REAL, "Real"),
            GetSplType(0, TypeClass.TYPE_LREAL, "LReal"),
            GetSplType(0, TypeClass.TYPE_DATE, "Date"),
            GetSplType(0, TypeClass.TYPE_TOD, "Time_Of_Day"),
            GetSplType(0, TypeClass.TYPE_TIME, "Time"),
            GetSplType(0, TypeClass.TYPE_ARRAY, "Array"),
            GetSplType(0, TypeClass.TYPE_STRUCT, "Struct"),
            GetSplType(0, TypeClass.TYPE_CREF, "CRef"),
            GetSplType(0, TypeClass.TYPE_NREF, "NRef"),
            GetSplType(0, TypeClass.TYPE_STRING, "String"),
            GetSplType(0, TypeClass.TYPE_VARIANT, "Variant"),
            GetSplType(0, TypeClass.TYPE_DB_ANY, "DB_ANY"),
            GetSplType(0, TypeClass.TYPE_DB_WWW, "DB_WWW"),
            GetSplType(0, TypeClass.TYPE_DB_DYN, "DB_DYN"),
            GetSplType(0, TypeClass.TYPE_IEC_SCOUNTER, "IEC_SCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_COUNTER, "IEC_Counter"),
            GetSplType(0, TypeClass.TYPE_IEC_DCOUNTER, "IEC_DCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_USCOUNTER, "IEC_USCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UCOUNTER, "IEC_UCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UDCOUNTER, "IEC_UDCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_TIMER, "IEC_Timer"),
            GetSplType(0, TypeClass.TYPE_BLOCK_SDT, "Block_SDT"),
            GetSplType(0, TypeClass.TYPE_BLOCK_UDT, "Block_UDT"),
            GetSplType(0, TypeClass.TYPE_DTL, "DTL"),
            GetSplType(0, TypeClass.TYPE_ERRORSTRUCT, "ErrorStruct")
        };

        /// <summary>
        /// Variant table with 48 entries: all 36 classes of s_TypesForVariantS71200 plus twelve
        /// more, namely WChar, LInt, LWord, ULInt, LTime_Of_Day, LTime, WString, IEC_LCounter,
        /// IEC_ULCounter, IEC_LTimer, LDT and Any (36 + 12 = 48). The new classes are placed beside
        /// their shorter counterparts, for example WChar right after Char and LInt right after
        /// DInt, rather than appended. Because of this, an index into one Variant table does not
        /// name the same class in another; for example, index 2 is SInt in the S71200 table but
        /// WChar here. Across all eleven tables, TYPE_ANY appears only here and in
        /// s_TypesForVariantS71500.
        /// </summary>
        private static readonly ISplSwType[] s_TypesForVariantS71200G2 = new ISplSwType[48]
        {
            GetSplType(0, TypeClass.TYPE_BOOL, "Bool"),
            GetSplType(0, TypeClass.TYPE_CHAR, "Char"),
            GetSplType(0, TypeClass.TYPE_WCHAR, "WChar"),
            GetSplType(0, TypeClass.TYPE_SINT, "SInt"),
            GetSplType(0, TypeClass.TYPE_INT, "Int"),
            GetSplType(0, TypeClass.TYPE_DINT, "DInt"),
            GetSplType(0, TypeClass.TYPE_LINT, "LInt"),
            GetSplType(0, TypeClass.TYPE_BYTE, "Byte"),
            GetSplType(0, TypeClass.TYPE_WORD, "Word"),
            GetSplType(0, TypeClass.TYPE_DWORD, "DWord"),
            GetSplType(0, TypeClass.TYPE_LWORD, "LWord"),
            GetSplType(0, TypeClass.TYPE_USINT, "USInt"),
            GetSplType(0, TypeClass.TYPE_UINT, "UInt"),
            GetSplType(0, TypeClass.TYPE_UDINT, "UDInt"),
            GetSplType(0, TypeClass.TYPE_ULINT, "ULInt"),
            GetSplType(0, TypeClass.TYPE_REAL, "Real"),
            GetSplType(0, TypeClass.TYPE_LREAL, "LReal"),
            GetSplType(0, TypeClass.TYPE_DATE, "Date"),
            GetSplType(0, TypeClass.TYPE_TOD, "Time_Of_Day"),
            GetSplType(0, TypeClass.TYPE_LTOD, "LTime_Of_Day"),
            GetSplType(0, TypeClass.TYPE_TIME, "Time"),
            GetSplType(0, TypeClass.TYPE_LTIME, "LTime"),
            GetSplType(0, TypeClass.TYPE_ARRAY, "Array"),
            GetSplType(0, TypeClass.TYPE_STRUCT, "Struct"),
            GetSplType(0, TypeClass.TYPE_CREF, "CRef"),
            GetSplType(0, TypeClass.TYPE_NREF, "NRef"),
            GetSplType(0, TypeClass.TYPE_STRING, "String"),
            GetSplType(0, TypeClass.TYPE_WSTRING, "WString"),
            GetSplType(0, TypeClass.TYPE_VARIANT, "Variant"),
            GetSplType(0, TypeClass.TYPE_DB_ANY, "DB_ANY"),
            GetSplType(0, TypeClass.TYPE_DB_WWW, "DB_WWW"),
            GetSplType(0, TypeClass.TYPE_DB_DYN, "DB_DYN"),
            GetSplType(0, TypeClass.TYPE_BLOCK_UDT, "Block_UDT"),
            GetSplType(0, TypeClass.TYPE_IEC_SCOUNTER, "IEC_SCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_COUNTER, "IEC_Counter"),
            GetSplType(0, TypeClass.TYPE_IEC_DCOUNTER, "IEC_DCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_LCOUNTER, "IEC_LCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_USCOUNTER, "IEC_USCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UCOUNTER, "IEC_UCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UDCOUNTER, "IEC_UDCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_ULCOUNTER, "IEC_ULCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_TIMER, "IEC_Timer"),
            GetSplType(0, TypeClass.TYPE_IEC_LTIMER, "IEC_LTimer"),
            GetSplType(0, TypeClass.TYPE_BLOCK_SDT, "Block_SDT"),
            GetSplType(0, TypeClass.TYPE_DTL, "DTL"),
            GetSplType(0, TypeClass.TYPE_LDT, "LDT"),
            GetSplType(0, TypeClass.TYPE_ANY, "Any"),
            GetSplType(0, TypeClass.TYPE_ERRORSTRUCT, "ErrorStruct")
        };

        /// <summary>
        /// Variant table with 50 entries: s_TypesForVariantS71200G2 with S5Time and Date_And_Time
        /// inserted right after LTime, giving 48 + 2 = 50. Both added classes are missing from the
        /// two smaller Variant tables, so among the Variant tables only this one lists them. Apart
        /// from that insertion, the order matches the G2 table entry for entry, so an index past
        /// LTime here is two higher than in that table. The Variant family is the only one that
        /// contains TYPE_VARIANT, and each of its three tables lists it once.
        /// </summary>
        private static readonly ISplSwType[] s_TypesForVariantS71500 = new ISplSwType[50]
        {
            GetSplType(0, TypeClass.TYPE_BOOL, "Bool"),
            GetSplType(0, TypeClass.TYPE_CHAR, "Char"),
            GetSplType(0, TypeClass.TYPE_WCHAR, "WChar"),
            GetSplType(0, TypeClass.TYPE_SINT, "SInt"),
            GetSplType(0, TypeClass.TYPE_INT, "Int"),
            GetSplType(0, TypeClass.TYPE_DINT, "DInt"),
            GetSplType(0, TypeClass.TYPE_LINT, "LInt"),
            GetSplType(0, TypeClass.TYPE_BYTE, "Byte"),
            GetSplType(0, TypeClass.TYPE_WORD, "Word"),
            GetSplType(0, TypeClass.TYPE_DWORD, "DWord"),
            GetSplType(0, TypeClass.TYPE_LWORD, "LWord"),
            GetSplType(0, TypeClass.TYPE_USINT, "USInt"),
            GetSplType(0, TypeClass.TYPE_UINT, "UInt"),
            GetSplType(0, TypeClass.TYPE_UDINT, "UDInt"),
            GetSplType(0, TypeClass.TYPE_ULINT, "ULInt"),
            GetSplType(0, TypeClass.TYPE_REAL, "Real"),
            GetSplType(0, TypeClass.TYPE_LREAL, "LReal"),
            GetSplType(0, TypeClass.TYPE_DATE, "Date"),
            GetSplType(0, TypeClass.TYPE_TOD, "Time_Of_Day"),
            GetSplType(0, TypeClass.TYPE_LTOD, "LTime_Of_Day"),
            GetSplType(0, TypeClass.TYPE_TIME, "Time"),
            GetSplType(0, TypeClass.TYPE_LTIME, "LTime"),
            GetSplType(0, TypeClass.TYPE_S5TIME, "S5Time"),
            GetSplType(0, TypeClass.TYPE_DT, "Date_And_Time"),
            GetSplType(0, TypeClass.TYPE_ARRAY, "Array"),
            GetSplType(0, TypeClass.TYPE_STRUCT, "Struct"),
            GetSplType(0, TypeClass.TYPE_CREF, "CRef"),
            GetSplType(0, TypeClass.TYPE_NREF, "NRef"),
            GetSplType(0, TypeClass.TYPE_STRING, "String"),
            GetSplType(0, TypeClass.TYPE_WSTRING, "WString"),
            GetSplType(0, TypeClass.TYPE_VARIANT, "Variant"),
            GetSplType(0, TypeClass.TYPE_DB_ANY, "DB_ANY"),
            GetSplType(0, TypeClass.TYPE_DB_WWW, "DB_WWW"),
            GetSplType(0, TypeClass.TYPE_DB_DYN, "DB_DYN"),
            GetSplType(0, TypeClass.TYPE_BLOCK_UDT, "Block_UDT"),
            GetSplType(0, TypeClass.TYPE_IEC_SCOUNTER, "IEC_SCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_COUNTER, "IEC_Counter"),
            GetSplType(0, TypeClass.TYPE_IEC_DCOUNTER, "IEC_DCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_LCOUNTER, "IEC_LCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_USCOUNTER, "IEC_USCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UCOUNTER, "IEC_UCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UDCOUNTER, "IEC_UDCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_ULCOUNTER, "IEC_ULCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_TIMER, "IEC_Timer"),
            GetSplType(0, TypeClass.TYPE_IEC_LTIMER, "IEC_LTimer"),
            GetSplType(0, TypeClass.TYPE_BLOCK_SDT, "Block_SDT"),
            GetSplType(0, TypeClass.TYPE_DTL, "DTL"),
            GetSplType(0, TypeClass.TYPE_LDT, "LDT"),
            GetSplType(0, TypeClass.TYPE_ANY, "Any"),
            GetSplType(0, TypeClass.TYPE_ERRORSTRUCT, "ErrorStruct")
        };

        /// <summary>
        /// Move table with 11 entries, the smallest of the eleven: Byte, Real, Char, Time, Date,
        /// Time_Of_Day, S5Time, DWord, Word, DInt and Int, in that order. It has no Bool, String,
        /// Array or Struct. None of the Move tables lists Bool or String, whereas
        /// s_TypesForAnyS7300400 keeps all 11 classes here and adds Bool, Date_And_Time, Array,
        /// Struct, String and Block_UDT. S5Time does not appear in s_TypesForMoveS71200 or
        /// s_TypesForMoveS71200G2 and returns in the Move family only in s_TypesForMoveS71500.
        /// </summary>
        private static readonly ISplSwType[] s_TypesForMoveS7300400 = new ISplSwType[11]
        {
            GetSplType(0, TypeClass.TYPE_BYTE, "Byte"),
            GetSplType(0, TypeClass.TYPE_REAL, "Real"),
            GetSplType(0, TypeClass.TYPE_CHAR, "Char"),
            GetSplType(0, TypeClass.TYPE_TIME, "Time"),
            GetSplType(0, TypeClass.TYPE_DATE, "Date"),
            GetSplType(0, TypeClass.TYPE_TOD, "Time_Of_Day"),
            GetSplType(0, TypeClass.TYPE_S5TIME, "S5Time"),
            GetSplType(0, TypeClass.TYPE_DWORD, "DWord"),
            GetSplType(0, TypeClass.TYPE_WORD, "Word"),
            GetSplType(0, TypeClass.TYPE_DINT, "DInt"),
            GetSplType(0, TypeClass.TYPE_INT, "Int")
        };

        /// <summary>
        /// Move table with 66 entries. It starts with the classes from Byte to Date_And_Time,
        /// including LReal, USInt, UInt, UDInt and SInt. Next come Array, Struct, CRef, NRef, the
        /// IEC counter and timer classes, Block_UDT, Block_SDT, DTL and ErrorStruct. It ends with
        /// the DB_, AOM_, EVENT_, HW_, OB_, CONN_, PORT and RTM classes. Compared with
        /// s_TypesForVariantS71200, it adds Date_And_Time and all of those trailing classes except
        /// the DB_ ones, and it drops Bool, String and Variant. Unlike s_TypesForMoveS7300400, it
        /// has no S5Time.
        /// </summary>
        private static readonly ISplSwType[] s_TypesForMoveS71200 = new ISplSwType[66]
        {
            GetSplType(0, TypeClass.TYPE_BYTE, "Byte"),
            GetSplType(0, TypeClass.TYPE_CHAR, "Char"),
            GetSplType(0, TypeClass.TYPE_WORD, "Word"),
            GetSplType(0, TypeClass.TYPE_INT, "Int"),
            GetSplType(0, TypeClass.TYPE_DWORD, "DWord"),
            GetSplType(0, TypeClass.TYPE_DINT, "DInt"),
            GetSplType(0, TypeClass.TYPE_REAL, "Real"),
            GetSplType(0, TypeClass.TYPE_LREAL, "LReal"),
            GetSplType(0, TypeClass.TYPE_DATE, "Date"),
            GetSplType(0, TypeClass.TYPE_TOD, "Time_Of_Day"),
            GetSplType(0, TypeClass.TYPE_TIME, "Time"),
            GetSplType(0, TypeClass.TYPE_USINT, "USInt"),
            GetSplType(0, TypeClass.TYPE_UINT, "UInt"),
            GetSplType(0, TypeClass.TYPE_UDINT, "UDInt"),
            GetSplType(0, TypeClass.TYPE_SINT, "SInt"),
            GetSplType(0, TypeClass.TYPE_DT, "Date_And_Time"),
            GetSplType(0, TypeClass.TYPE_ARRAY, "Array"),
            GetSplType(0, TypeClass.TYPE_STRUCT, "Struct"),
            GetSplType(0, TypeClass.TYPE_CREF, "CRef"),
            GetSplType(0, TypeClass.TYPE_NREF, "NRef"),
            GetSplType(0, TypeClass.TYPE_IEC_COUNTER, "IEC_Counter"),
            GetSplType(0, TypeClass.TYPE_IEC_TIMER, "IEC_Timer"),
            GetSplType(0, TypeClass.TYPE_BLOCK_UDT, "Block_UDT"),
            GetSplType(0, TypeClass.TYPE_BLOCK_SDT, "Block_SDT"),
            GetSplType(0, TypeClass.TYPE_DTL, "DTL"),
            GetSplType(0, TypeClass.TYPE_IEC_SCOUNTER, "IEC_SCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_DCOUNTER, "IEC_DCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UCOUNTER, "IEC_UCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_USCOUNTER, "IEC_USCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UDCOUNTER, "IEC_UDCounter"),
            GetSplType(0, TypeClass.TYPE_ERRORSTRUCT, "ErrorStruct"),
            GetSplType(0, TypeClass.TYPE_DB_ANY, "DB_ANY"),
            GetSplType(0, TypeClass.TYPE_DB_WWW, "DB_WWW"),
            GetSplType(0, TypeClass.TYPE_DB_DYN, "DB_DYN"),
            GetSplType(0, TypeClass.TYPE_AOM_IDENT, "AOM_IDENT"),
            GetSplType(0, TypeClass.TYPE_EVENT_ANY, "EVENT_ANY"),
            GetSplType(0, TypeClass.TYPE_EVENT_ATT, "EVENT_ATT"),
            GetSplType(0, TypeClass.TYPE_EVENT_HWINT, "EVENT_HWINT"),
            GetSplType(0, TypeClass.TYPE_HW_ANY, "HW_ANY"),
            GetSplType(0, TypeClass.TYPE_HW_IO, "HW_IO"),
            GetSplType(0, TypeClass.TYPE_HW_SUBMODULE, "HW_SUBMODULE"),
            GetSplType(0, TypeClass.TYPE_HW_HSC, "HW_HSC"),
            GetSplType(0, TypeClass.TYPE_HW_PWM, "HW_PWM"),
            GetSplType(0, TypeClass.TYPE_HW_PTO, "HW_PTO"),
            GetSplType(0, TypeClass.TYPE_HW_INTERFACE, "HW_INTERFACE"),
            GetSplType(0, TypeClass.TYPE_OB_ANY, "OB_ANY"),
            GetSplType(0, TypeClass.TYPE_OB_DELAY, "OB_DELAY"),
            GetSplType(0, TypeClass.TYPE_OB_TOD, "OB_TOD"),
            GetSplType(0, TypeClass.TYPE_OB_CYCLIC, "OB_CYCLIC"),
            GetSplType(0, TypeClass.TYPE_OB_ATT, "OB_ATT"),
            GetSplType(0, TypeClass.TYPE_CONN_ANY, "CONN_ANY"),
            GetSplType(0, TypeClass.TYPE_CONN_OUC, "CONN_OUC"),
            GetSplType(0, TypeClass.TYPE_PORT, "PORT"),
            GetSplType(0, TypeClass.TYPE_OB_PCYCLE, "OB_PCYCLE"),
            GetSplType(0, TypeClass.TYPE_OB_HWINT, "OB_HWINT"),
            GetSplType(0, TypeClass.TYPE_OB_COMM, "OB_COMM"),
            GetSplType(0, TypeClass.TYPE_OB_DIAG, "OB_DIAG"),
            GetSplType(0, TypeClass.TYPE_OB_TIMEERROR, "OB_TIMEERROR"),
            GetSplType(0, TypeClass.TYPE_OB_STARTUP, "OB_STARTUP"),
            GetSplType(0, TypeClass.TYPE_HW_IOSYSTEM, "HW_IOSYSTEM"),
            GetSplType(0, TypeClass.TYPE_HW_DEVICE, "HW_DEVICE"),
            GetSplType(0, TypeClass.TYPE_HW_DPSLAVE, "HW_DPSLAVE"),
            GetSplType(0, TypeClass.TYPE_OB_TOD, "OB_TOD"),
            GetSplType(0, TypeClass.TYPE_OB_COMM, "OB_COMM"),
            GetSplType(0, TypeClass.TYPE_CONN_PRG, "CONN_PRG"),
            GetSplType(0, TypeClass.TYPE_RTM, "RTM")
        };

        /// <summary>
        /// Move table with 67 entries, the same in content and order as s_TypesForMoveS71200 except
        /// that WChar is inserted third, right after Char (66 + 1 = 67). Unlike the G2 tables of
        /// the Variant and Any families, it adds none of LInt, ULInt, LWord, LTime, LTime_Of_Day or
        /// LDT. In the Move family those appear only in s_TypesForMoveS71500. From Word onward the
        /// two tables match entry for entry, shifted by one position, so they stay identical there
        /// only if both are edited together.
        /// </summary>
        private static readonly ISplSwType[] s_TypesForMoveS71200G2 = new ISplSwType[67]
        {
            GetSplType(0, TypeClass.TYPE_BYTE, "Byte"),
            GetSplType(0, TypeClass.TYPE_CHAR, "Char"),
            GetSplType(0, TypeClass.TYPE_WCHAR, "WChar"),
            GetSplType(0, TypeClass.TYPE_WORD, "Word"),
            GetSplType(0, TypeClass.TYPE_INT, "Int"),
            GetSplType(0, TypeClass.TYPE_DWORD, "DWord"),
            GetSplType(0, TypeClass.TYPE_DINT, "DInt"),
            GetSplType(0, TypeClass.TYPE_REAL, "Real"),
            GetSplType(0, TypeClass.TYPE_LREAL, "LReal"),
            GetSplType(0, TypeClass.TYPE_DATE, "Date"),
            GetSplType(0, TypeClass.TYPE_TOD, "Time_Of_Day"),
            GetSplType(0, TypeClass.TYPE_TIME, "Time"),
            GetSplType(0, TypeClass.TYPE_USINT, "USInt"),
            GetSplType(0, TypeClass.TYPE_UINT, "UInt"),
            GetSplType(0, TypeClass.TYPE_UDINT, "UDInt"),
            GetSplType(0, TypeClass.TYPE_SINT, "SInt"),
            GetSplType(0, TypeClass.TYPE_DT, "Date_And_Time"),
            GetSplType(0, TypeClass.TYPE_ARRAY, "Array"),
            GetSplType(0, TypeClass.TYPE_STRUCT, "Struct"),
            GetSplType(0, TypeClass.TYPE_CREF, "CRef"),
            GetSplType(0, TypeClass.TYPE_NREF, "NRef"),
            GetSplType(0, TypeClass.TYPE_IEC_COUNTER, "IEC_Counter"),
            GetSplType(0, TypeClass.TYPE_IEC_TIMER, "IEC_Timer"),
            GetSplType(0, TypeClass.TYPE_BLOCK_UDT, "Block_UDT"),
            GetSplType(0, TypeClass.TYPE_BLOCK_SDT, "Block_SDT"),
            GetSplType(0, TypeClass.TYPE_DTL, "DTL"),
            GetSplType(0, TypeClass.TYPE_IEC_SCOUNTER, "IEC_SCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_DCOUNTER, "IEC_DCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UCOUNTER, "IEC_UCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_USCOUNTER, "IEC_USCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UDCOUNTER, "IEC_UDCounter"),
            GetSplType(0, TypeClass.TYPE_ERRORSTRUCT, "ErrorStruct"),
            GetSplType(0, TypeClass.TYPE_DB_ANY, "DB_ANY"),
            GetSplType(0, TypeClass.TYPE_DB_WWW, "DB_WWW"),
            GetSplType(0, TypeClass.TYPE_DB_DYN, "DB_DYN"),
            GetSplType(0, TypeClass.TYPE_AOM_IDENT, "AOM_IDENT"),
            GetSplType(0, TypeClass.TYPE_EVENT_ANY, "EVENT_ANY"),
            GetSplType(0, TypeClass.TYPE_EVENT_ATT, "EVENT_ATT"),
            GetSplType(0, TypeClass.TYPE_EVENT_HWINT, "EVENT_HWINT"),
            GetSplType(0, TypeClass.TYPE_HW_ANY, "HW_ANY"),
            GetSplType(0, TypeClass.TYPE_HW_IO, "HW_IO"),
            GetSplType(0, TypeClass.TYPE_HW_SUBMODULE, "HW_SUBMODULE"),
            GetSplType(0, TypeClass.TYPE_HW_HSC, "HW_HSC"),
            GetSplType(0, TypeClass.TYPE_HW_PWM, "HW_PWM"),
            GetSplType(0, TypeClass.TYPE_HW_PTO, "HW_PTO"),
            GetSplType(0, TypeClass.TYPE_HW_INTERFACE, "HW_INTERFACE"),
            GetSplType(0, TypeClass.TYPE_OB_ANY, "OB_ANY"),
            GetSplType(0, TypeClass.TYPE_OB_DELAY, "OB_DELAY"),
            GetSplType(0, TypeClass.TYPE_OB_TOD, "OB_TOD"),
            GetSplType(0, TypeClass.TYPE_OB_CYCLIC, "OB_CYCLIC"),
            GetSplType(0, TypeClass.TYPE_OB_ATT, "OB_ATT"),
            GetSplType(0, TypeClass.TYPE_CONN_ANY, "CONN_ANY"),
            GetSplType(0, TypeClass.TYPE_CONN_OUC, "CONN_OUC"),
            GetSplType(0, TypeClass.TYPE_PORT, "PORT"),
            GetSplType(0, TypeClass.TYPE_OB_PCYCLE, "OB_PCYCLE"),
            GetSplType(0, TypeClass.TYPE_OB_HWINT, "OB_HWINT"),
            GetSplType(0, TypeClass.TYPE_OB_COMM, "OB_COMM"),
            GetSplType(0, TypeClass.TYPE_OB_DIAG, "OB_DIAG"),
            GetSplType(0, TypeClass.TYPE_OB_TIMEERROR, "OB_TIMEERROR"),
            GetSplType(0, TypeClass.TYPE_OB_STARTUP, "OB_STARTUP"),
            GetSplType(0, TypeClass.TYPE_HW_IOSYSTEM, "HW_IOSYSTEM"),
            GetSplType(0, TypeClass.TYPE_HW_DEVICE, "HW_DEVICE"),
            GetSplType(0, TypeClass.TYPE_HW_DPSLAVE, "HW_DPSLAVE"),
            GetSplType(0, TypeClass.TYPE_OB_TOD, "OB_TOD"),
            GetSplType(0, TypeClass.TYPE_OB_COMM, "OB_COMM"),
            GetSplType(0, TypeClass.TYPE_CONN_PRG, "CONN_PRG"),
            GetSplType(0, TypeClass.TYPE_RTM, "RTM")
        };

        /// <summary>
        /// Move table with 84 entries, each naming a different type class. It covers every class of
        /// s_TypesForMoveS71200G2 and adds nineteen more: S5Time, LWord, LInt, ULInt, LTime,
        /// LTime_Of_Day, LDT, IEC_LTimer, IEC_LCounter, IEC_ULCounter, EVENT_SWINT, FOLDER,
        /// AOM_AID, AOM_LINK, HW_DPMASTER, HW_MODULE, HW_IEPORT, CONN_R_ID and PIP. The order also
        /// differs from the smaller Move tables: S5Time sits right after Time, LReal comes after
        /// S5Time, and HW_IOSYSTEM, HW_DEVICE and HW_DPSLAVE are moved up among the other HW_
        /// classes. Positions therefore cannot be compared across the family.
        /// </summary>
        private static readonly ISplSwType[] s_TypesForMoveS71500 = new ISplSwType[84]
        {
            GetSplType(0, TypeClass.TYPE_BYTE, "Byte"),
            GetSplType(0, TypeClass.TYPE_CHAR, "Char"),
            GetSplType(0, TypeClass.TYPE_WCHAR, "WChar"),
            GetSplType(0, TypeClass.TYPE_WORD, "Word"),
            GetSplType(0, TypeClass.TYPE_INT, "Int"),
            GetSplType(0, TypeClass.TYPE_DWORD, "DWord"),
            GetSplType(0, TypeClass.TYPE_DINT, "DInt"),
            GetSplType(0, TypeClass.TYPE_REAL, "Real"),
            GetSplType(0, TypeClass.TYPE_DATE, "Date"),
            GetSplType(0, TypeClass.TYPE_TOD, "Time_Of_Day"),
            GetSplType(0, TypeClass.TYPE_TIME, "Time"),
            GetSplType(0, TypeClass.TYPE_S5TIME, "S5Time"),
            GetSplType(0, TypeClass.TYPE_LREAL, "LReal"),
            GetSplType(0, TypeClass.TYPE_ULINT, "ULInt"),
            GetSplType(0, TypeClass.TYPE_LINT, "LInt"),
            GetSplType(0, TypeClass.TYPE_LWORD, "LWord"),
            GetSplType(0, TypeClass.TYPE_USINT, "USInt"),
            GetSplType(0, TypeClass.TYPE_UINT, "UInt"),
            GetSplType(0, TypeClass.TYPE_UDINT, "UDInt"),
            GetSplType(0, TypeClass.TYPE_SINT, "SInt"),
            GetSplType(0, TypeClass.TYPE_LTIME, "LTime"),
            GetSplType(0, TypeClass.TYPE_LTOD, "LTime_Of_Day"),
            GetSplType(0, TypeClass.TYPE_LDT, "LDT"),
            GetSplType(0, TypeClass.TYPE_DT, "Date_And_Time"),
            GetSplType(0, TypeClass.TYPE_ARRAY, "Array"),
            GetSplType(0, TypeClass.TYPE_STRUCT, "Struct"),
            GetSplType(0, TypeClass.TYPE_CREF, "CRef"),
            GetSplType(0, TypeClass.TYPE_NREF, "NRef"),
            GetSplType(0, TypeClass.TYPE_IEC_COUNTER, "IEC_Counter"),
            GetSplType(0, TypeClass.TYPE_IEC_TIMER, "IEC_Timer"),
            GetSplType(0, TypeClass.TYPE_BLOCK_UDT, "Block_UDT"),
            GetSplType(0, TypeClass.TYPE_BLOCK_SDT, "Block_SDT"),
            GetSplType(0, TypeClass.TYPE_DTL, "DTL"),
            GetSplType(0, TypeClass.TYPE_IEC_LTIMER, "IEC_LTimer"),
            GetSplType(0, TypeClass.TYPE_IEC_SCOUNTER, "IEC_SCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_DCOUNTER, "IEC_DCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_LCOUNTER, "IEC_LCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UCOUNTER, "IEC_UCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_USCOUNTER, "IEC_USCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UDCOUNTER, "IEC_UDCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_ULCOUNTER, "IEC_ULCounter"),
            GetSplType(0, TypeClass.TYPE_ERRORSTRUCT, "ErrorStruct"),
            GetSplType(0, TypeClass.TYPE_DB_ANY, "DB_ANY"),
            GetSplType(0, TypeClass.TYPE_DB_WWW, "DB_WWW"),
            GetSplType(0, TypeClass.TYPE_DB_DYN, "DB_DYN"),
            GetSplType(0, TypeClass.TYPE_AOM_IDENT, "AOM_IDENT"),
            GetSplType(0, TypeClass.TYPE_EVENT_ANY, "EVENT_ANY"),
            GetSplType(0, TypeClass.TYPE_EVENT_ATT, "EVENT_ATT"),
            GetSplType(0, TypeClass.TYPE_EVENT_SWINT, "EVENT_SWINT"),
            GetSplType(0, TypeClass.TYPE_FOLDER, "FOLDER"),
            GetSplType(0, TypeClass.TYPE_AOM_AID, "AOM_AID"),
            GetSplType(0, TypeClass.TYPE_AOM_LINK, "AOM_LINK"),
            GetSplType(0, TypeClass.TYPE_EVENT_HWINT, "EVENT_HWINT"),
            GetSplType(0, TypeClass.TYPE_HW_ANY, "HW_ANY"),
            GetSplType(0, TypeClass.TYPE_HW_IOSYSTEM, "HW_IOSYSTEM"),
            GetSplType(0, TypeClass.TYPE_HW_DPMASTER, "HW_DPMASTER"),
            GetSplType(0, TypeClass.TYPE_HW_DEVICE, "HW_DEVICE"),
            GetSplType(0, TypeClass.TYPE_HW_DPSLAVE, "HW_DPSLAVE"),
            GetSplType(0, TypeClass.TYPE_HW_IO, "HW_IO"),
            GetSplType(0, TypeClass.TYPE_HW_MODULE, "HW_MODULE"),
            GetSplType(0, TypeClass.TYPE_HW_SUBMODULE, "HW_SUBMODULE"),
            GetSplType(0, TypeClass.TYPE_HW_HSC, "HW_HSC"),
            GetSplType(0, TypeClass.TYPE_HW_PWM, "HW_PWM"),
            GetSplType(0, TypeClass.TYPE_HW_PTO, "HW_PTO"),
            GetSplType(0, TypeClass.TYPE_HW_INTERFACE, "HW_INTERFACE"),
            GetSplType(0, TypeClass.TYPE_HW_IEPORT, "HW_IEPORT"),
            GetSplType(0, TypeClass.TYPE_OB_ANY, "OB_ANY"),
            GetSplType(0, TypeClass.TYPE_OB_DELAY, "OB_DELAY"),
            GetSplType(0, TypeClass.TYPE_OB_TOD, "OB_TOD"),
            GetSplType(0, TypeClass.TYPE_OB_CYCLIC, "OB_CYCLIC"),
            GetSplType(0, TypeClass.TYPE_OB_ATT, "OB_ATT"),
            GetSplType(0, TypeClass.TYPE_CONN_ANY, "CONN_ANY"),
            GetSplType(0, TypeClass.TYPE_CONN_PRG, "CONN_PRG"),
            GetSplType(0, TypeClass.TYPE_CONN_OUC, "CONN_OUC"),
            GetSplType(0, TypeClass.TYPE_CONN_R_ID, "CONN_R_ID"),
            GetSplType(0, TypeClass.TYPE_PORT, "PORT"),
            GetSplType(0, TypeClass.TYPE_RTM, "RTM"),
            GetSplType(0, TypeClass.TYPE_OB_PCYCLE, "OB_PCYCLE"),
            GetSplType(0, TypeClass.TYPE_OB_HWINT, "OB_HWINT"),
            GetSplType(0, TypeClass.TYPE_OB_COMM, "OB_COMM"),
            GetSplType(0, TypeClass.TYPE_OB_DIAG, "OB_DIAG"),
            GetSplType(0, TypeClass.TYPE_OB_TIMEERROR, "OB_TIMEERROR"),
            GetSplType(0, TypeClass.TYPE_OB_STARTUP, "OB_STARTUP"),
            GetSplType(0, TypeClass.TYPE_PIP, "PIP")
        };

        /// <summary>
        /// Any table with 17 entries: the 11 classes of s_TypesForMoveS7300400 plus Bool,
        /// Date_And_Time, Array, Struct, String and Block_UDT (11 + 6 = 17), in a different order
        /// with Bool first. It lacks LReal, CRef, NRef, every IEC class, Block_SDT, DTL and
        /// ErrorStruct, all of which each other Any table includes. Its Date, Time_Of_Day, S5Time
        /// and Date_And_Time do not appear in s_TypesForAnyS71200, so this table is not contained
        /// in the S71200 Any table.
        /// </summary>
        private static readonly ISplSwType[] s_TypesForAnyS7300400 = new ISplSwType[17]
        {
            GetSplType(0, TypeClass.TYPE_BOOL, "Bool"),
            GetSplType(0, TypeClass.TYPE_BYTE, "Byte"),
            GetSplType(0, TypeClass.TYPE_CHAR, "Char"),
            GetSplType(0, TypeClass.TYPE_WORD, "Word"),
            GetSplType(0, TypeClass.TYPE_INT, "Int"),
            GetSplType(0, TypeClass.TYPE_DWORD, "DWord"),
            GetSplType(0, TypeClass.TYPE_DINT, "DInt"),
            GetSplType(0, TypeClass.TYPE_REAL, "Real"),
            GetSplType(0, TypeClass.TYPE_DATE, "Date"),
            GetSplType(0, TypeClass.TYPE_TOD, "Time_Of_Day"),
            GetSplType(0, TypeClass.TYPE_TIME, "Time"),
            GetSplType(0, TypeClass.TYPE_S5TIME, "S5Time"),
            GetSplType(0, TypeClass.TYPE_DT, "Date_And_Time"),
            GetSplType(0, TypeClass.TYPE_ARRAY, "Array"),
            GetSplType(0, TypeClass.TYPE_STRUCT, "Struct"),
            GetSplType(0, TypeClass.TYPE_STRING, "String"),
            GetSplType(0, TypeClass.TYPE_BLOCK_UDT, "Block_UDT")
        };

        /// <summary>
        /// Any table with 26 entries, each also found in s_TypesForVariantS71200. It equals that
        /// Variant list minus SInt, USInt, UInt, UDInt, Date, Time_Of_Day, Variant, DB_ANY, DB_WWW
        /// and DB_DYN (36 - 10 = 26), though with a different order. Unlike both
        /// s_TypesForAnyS7300400 and s_TypesForAnyS71200G2, it has no Date or Time_Of_Day. Every
        /// class here is also in s_TypesForAnyS71200G2, so moving to that table only adds classes.
        /// </summary>
        private static readonly ISplSwType[] s_TypesForAnyS71200 = new ISplSwType[26]
        {
            GetSplType(0, TypeClass.TYPE_BOOL, "Bool"),
            GetSplType(0, TypeClass.TYPE_CHAR, "Char"),
            GetSplType(0, TypeClass.TYPE_BYTE, "Byte"),
            GetSplType(0, TypeClass.TYPE_WORD, "Word"),
            GetSplType(0, TypeClass.TYPE_INT, "Int"),
            GetSplType(0, TypeClass.TYPE_DWORD, "DWord"),
            GetSplType(0, TypeClass.TYPE_DINT, "DInt"),
            GetSplType(0, TypeClass.TYPE_REAL, "Real"),
            GetSplType(0, TypeClass.TYPE_LREAL, "LReal"),
            GetSplType(0, TypeClass.TYPE_TIME, "Time"),
            GetSplType(0, TypeClass.TYPE_ARRAY, "Array"),
            GetSplType(0, TypeClass.TYPE_STRUCT, "Struct"),
            GetSplType(0, TypeClass.TYPE_ERRORSTRUCT, "ErrorStruct"),
            GetSplType(0, TypeClass.TYPE_CREF, "CRef"),
            GetSplType(0, TypeClass.TYPE_NREF, "NRef"),
            GetSplType(0, TypeClass.TYPE_STRING, "String"),
            GetSplType(0, TypeClass.TYPE_BLOCK_UDT, "Block_UDT"),
            GetSplType(0, TypeClass.TYPE_IEC_COUNTER, "IEC_Counter"),
            GetSplType(0, TypeClass.TYPE_IEC_DCOUNTER, "IEC_DCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_SCOUNTER, "IEC_SCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UCOUNTER, "IEC_UCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UDCOUNTER, "IEC_UDCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_USCOUNTER, "IEC_USCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_TIMER, "IEC_Timer"),
            GetSplType(0, TypeClass.TYPE_BLOCK_SDT, "Block_SDT"),
            GetSplType(0, TypeClass.TYPE_DTL, "DTL")
        };

        /// <summary>
        /// Any table with 43 entries. As a set, it equals s_TypesForVariantS71200G2 without
        /// Variant, DB_ANY, DB_WWW, DB_DYN and Any (48 - 5 = 43). Compared with
        /// s_TypesForAnyS71200, it adds seventeen classes: SInt, USInt, UInt, UDInt, WChar, LWord,
        /// LInt, ULInt, Date, Time_Of_Day, LTime_Of_Day, LTime, WString, IEC_LCounter,
        /// IEC_ULCounter, IEC_LTimer and LDT (26 + 17 = 43). The integer classes are interleaved by
        /// width, for example Byte, SInt, USInt, then Char, rather than grouped as in the Variant
        /// tables.
        /// </summary>
        private static readonly ISplSwType[] s_TypesForAnyS71200G2 = new ISplSwType[43]
        {
            GetSplType(0, TypeClass.TYPE_BOOL, "Bool"),
            GetSplType(0, TypeClass.TYPE_BYTE, "Byte"),
            GetSplType(0, TypeClass.TYPE_SINT, "SInt"),
            GetSplType(0, TypeClass.TYPE_USINT, "USInt"),
            GetSplType(0, TypeClass.TYPE_CHAR, "Char"),
            GetSplType(0, TypeClass.TYPE_WCHAR, "WChar"),
            GetSplType(0, TypeClass.TYPE_WORD, "Word"),
            GetSplType(0, TypeClass.TYPE_INT, "Int"),
            GetSplType(0, TypeClass.TYPE_UINT, "UInt"),
            GetSplType(0, TypeClass.TYPE_DWORD, "DWord"),
            GetSplType(0, TypeClass.TYPE_DINT, "DInt"),
            GetSplType(0, TypeClass.TYPE_UDINT, "UDInt"),
            GetSplType(0, TypeClass.TYPE_LWORD, "LWord"),
            GetSplType(0, TypeClass.TYPE_LINT, "LInt"),
            GetSplType(0, TypeClass.TYPE_ULINT, "ULInt"),
            GetSplType(0, TypeClass.TYPE_REAL, "Real"),
            GetSplType(0, TypeClass.TYPE_LREAL, "LReal"),
            GetSplType(0, TypeClass.TYPE_DATE, "Date"),
            GetSplType(0, TypeClass.TYPE_TOD, "Time_Of_Day"),
            GetSplType(0, TypeClass.TYPE_LTOD, "LTime_Of_Day"),
            GetSplType(0, TypeClass.TYPE_TIME, "Time"),
            GetSplType(0, TypeClass.TYPE_LTIME, "LTime"),
            GetSplType(0, TypeClass.TYPE_ARRAY, "Array"),
            GetSplType(0, TypeClass.TYPE_STRUCT, "Struct"),
            GetSplType(0, TypeClass.TYPE_STRING, "String"),
            GetSplType(0, TypeClass.TYPE_WSTRING, "WString"),
            GetSplType(0, TypeClass.TYPE_BLOCK_UDT, "Block_UDT"),
            GetSplType(0, TypeClass.TYPE_IEC_COUNTER, "IEC_Counter"),
            GetSplType(0, TypeClass.TYPE_IEC_DCOUNTER, "IEC_DCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_SCOUNTER, "IEC_SCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UCOUNTER, "IEC_UCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UDCOUNTER, "IEC_UDCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_USCOUNTER, "IEC_USCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_LCOUNTER, "IEC_LCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_ULCOUNTER, "IEC_ULCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_TIMER, "IEC_Timer"),
            GetSplType(0, TypeClass.TYPE_IEC_LTIMER, "IEC_LTimer"),
            GetSplType(0, TypeClass.TYPE_BLOCK_SDT, "Block_SDT"),
            GetSplType(0, TypeClass.TYPE_ERRORSTRUCT, "ErrorStruct"),
            GetSplType(0, TypeClass.TYPE_CREF, "CRef"),
            GetSplType(0, TypeClass.TYPE_NREF, "NRef"),
            GetSplType(0, TypeClass.TYPE_DTL, "DTL"),
            GetSplType(0, TypeClass.TYPE_LDT, "LDT")
        };

        /// <summary>
        /// Any table with 52 entries: every class of s_TypesForAnyS71200G2, with S5Time and
        /// Date_And_Time inserted after LTime, plus seven OPC_UA_ classes appended at the end (43 +
        /// 2 + 7 = 52). As a set, it is s_TypesForVariantS71500 without Variant, DB_ANY, DB_WWW,
        /// DB_DYN and Any, with the OPC_UA_ classes added (50 - 5 + 7 = 52). The OPC_UA_ classes
        /// appear in no other table, so this table is the only source of them.
        /// </summary>
        private static readonly ISplSwType[] s_TypesForAnyS71500 = new ISplSwType[52]
        {
            GetSplType(0, TypeClass.TYPE_BOOL, "Bool"),
            GetSplType(0, TypeClass.TYPE_BYTE, "Byte"),
            GetSplType(0, TypeClass.TYPE_SINT, "SInt"),
            GetSplType(0, TypeClass.TYPE_USINT, "USInt"),
            GetSplType(0, TypeClass.TYPE_CHAR, "Char"),
            GetSplType(0, TypeClass.TYPE_WCHAR, "WChar"),
            GetSplType(0, TypeClass.TYPE_WORD, "Word"),
            GetSplType(0, TypeClass.TYPE_INT, "Int"),
            GetSplType(0, TypeClass.TYPE_UINT, "UInt"),
            GetSplType(0, TypeClass.TYPE_DWORD, "DWord"),
            GetSplType(0, TypeClass.TYPE_DINT, "DInt"),
            GetSplType(0, TypeClass.TYPE_UDINT, "UDInt"),
            GetSplType(0, TypeClass.TYPE_LWORD, "LWord"),
            GetSplType(0, TypeClass.TYPE_LINT, "LInt"),
            GetSplType(0, TypeClass.TYPE_ULINT, "ULInt"),
            GetSplType(0, TypeClass.TYPE_REAL, "Real"),
            GetSplType(0, TypeClass.TYPE_LREAL, "LReal"),
            GetSplType(0, TypeClass.TYPE_DATE, "Date"),
            GetSplType(0, TypeClass.TYPE_TOD, "Time_Of_Day"),
            GetSplType(0, TypeClass.TYPE_LTOD, "LTime_Of_Day"),
            GetSplType(0, TypeClass.TYPE_TIME, "Time"),
            GetSplType(0, TypeClass.TYPE_LTIME, "LTime"),
            GetSplType(0, TypeClass.TYPE_S5TIME, "S5Time"),
            GetSplType(0, TypeClass.TYPE_DT, "Date_And_Time"),
            GetSplType(0, TypeClass.TYPE_ARRAY, "Array"),
            GetSplType(0, TypeClass.TYPE_STRUCT, "Struct"),
            GetSplType(0, TypeClass.TYPE_STRING, "String"),
            GetSplType(0, TypeClass.TYPE_WSTRING, "WString"),
            GetSplType(0, TypeClass.TYPE_BLOCK_UDT, "Block_UDT"),
            GetSplType(0, TypeClass.TYPE_IEC_COUNTER, "IEC_Counter"),
            GetSplType(0, TypeClass.TYPE_IEC_DCOUNTER, "IEC_DCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_SCOUNTER, "IEC_SCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UCOUNTER, "IEC_UCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_UDCOUNTER, "IEC_UDCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_USCOUNTER, "IEC_USCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_LCOUNTER, "IEC_LCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_ULCOUNTER, "IEC_ULCounter"),
            GetSplType(0, TypeClass.TYPE_IEC_TIMER, "IEC_Timer"),
            GetSplType(0, TypeClass.TYPE_IEC_LTIMER, "IEC_LTimer"),
            GetSplType(0, TypeClass.TYPE_BLOCK_SDT, "Block_SDT"),
            GetSplType(0, TypeClass.TYPE_ERRORSTRUCT, "ErrorStruct"),
            GetSplType(0, TypeClass.TYPE_CREF, "CRef"),
            GetSplType(0, TypeClass.TYPE_NREF, "NRef"),
            GetSplType(0, TypeClass.TYPE_DTL, "DTL"),
            GetSplType(0, TypeClass.TYPE_LDT, "LDT"),
            GetSplType(0, TypeClass.TYPE_OPC_UA_LOCALIZEDTEXTENCODINGMASK, "OPC_UA_LocalizedTextEncodingMask"),
            GetSplType(0, TypeClass.TYPE_OPC_UA_BYTESTRINGACTUALLENGTH, "OPC_UA_ByteStringActualLength"),
            GetSplType(0, TypeClass.TYPE_OPC_UA_ENUMERATION, "OPC_UA_Enumeration"),
            GetSplType(0, TypeClass.TYPE_OPC_UA_EUINFORMATIONUNITID, "OPC_UA_EUInformationUnitId"),
            GetSplType(0, TypeClass.TYPE_OPC_UA_UNIONSWITCHFIELD, "OPC_UA_UnionSwitchField"),
            GetSplType(0, TypeClass.TYPE_OPC_UA_STRUCTUREFIELDSMASK, "OPC_UA_StructureFieldsMask"),
            GetSplType(0, TypeClass.TYPE_OPC_UA_OPTIONSET, "OPC_UA_OptionSet")
        };
    }
}
