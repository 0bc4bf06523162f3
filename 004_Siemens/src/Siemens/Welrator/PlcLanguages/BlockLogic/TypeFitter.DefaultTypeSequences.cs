/*
 * Declares the fixed lookup data of the default type fitter: ordered lists of TypeClass values for
 * the Classic, S71200, S71200V4_1 and S71500 families, each list headed by its own type class, and
 * s_Precedence, a 28 by 28 table that maps a row class and a column class to a result class or
 * Undefined. Everything is private static readonly and no method is declared, so the data is built
 * once when the type is initialised and is shared by every TypeFitterDefault instance. readonly
 * fixes only the array references, so element values stay writable and a change to one element
 * reaches every user of the table.
 */
#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.CommonService.Diagnostics;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Model.Constants.Internal;
using Bool = Siemens.Welrator.Lang.Toolbox.DotNet.Bool;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// This class is responsible for creating implicit type conversions.
    /// </summary>
    public abstract partial class TypeFitter : ITypeFitter
    {
        private sealed partial class TypeFitterDefault : TypeFitter
        {
            #region Predefined type sequences

            #region TypeClass sequences

            /// <summary>
            /// The Classic Real list holds only Real, so nothing follows it. The S71200 and S71500
            /// Real lists go on to LReal, the integer classes and DWord.
            /// </summary>
            private static readonly TypeClass[] s_RealSequenceClassic = new TypeClass[]
                {
                    TypeClass.Real
                };

            /// <summary>
            /// The Classic DInt list pairs DInt with the bit string DWord and with Time. Unlike
            /// s_IntSequenceClassic, it holds neither Real nor Int nor Word.
            /// </summary>
            private static readonly TypeClass[] s_DIntSequenceClassic = new TypeClass[]
                {
                    TypeClass.DInt,
                    TypeClass.DWord,
                    TypeClass.Time
                };

            /// <summary>
            /// The Classic Int list starts with Int and goes on to DInt, Real and Word. Apart from
            /// s_RealSequenceClassic, it is the only Classic list that contains Real, and it names
            /// neither Time nor Date.
            /// </summary>
            private static readonly TypeClass[] s_IntSequenceClassic = new TypeClass[] 
                {
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.Real,
                    TypeClass.Word
                };
            /// <summary>
            /// The Classic DWord list has the three bit strings first, then DInt, and Tod and Time
            /// last. Outside s_TodSequenceClassic, this is the only Classic list that names Tod.
            /// </summary>
            private static readonly TypeClass[] s_DWordSequenceClassic = new TypeClass[]
                {
                    TypeClass.DWord,
                    TypeClass.Word,
                    TypeClass.Byte,
                    TypeClass.DInt,
                    TypeClass.Tod,
                    TypeClass.Time
                };
            /// <summary>
            /// The Classic Word list runs Word, the wider DWord, the narrower Byte, the integers,
            /// and then Date and S5Time. Besides their own lists, it is the only Classic list that
            /// names S5Time or Date.
            /// </summary>
            private static readonly TypeClass[] s_WordSequenceClassic = new TypeClass[]
                {
                    TypeClass.Word, 
                    TypeClass.DWord,
                    TypeClass.Byte,
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.Date,
                    TypeClass.S5Time
                };
            /// <summary>
            /// The Classic Byte list has Byte and the wider bit strings, then Int and DInt, and
            /// ends in Char. s_CharSequenceClassic in turn ends in Byte, so each of the two lists
            /// names the other class.
            /// </summary>
            private static readonly TypeClass[] s_ByteSequenceClassic = new TypeClass[]
                {
                    TypeClass.Byte, 
                    TypeClass.Word, 
                    TypeClass.DWord,
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.Char
                };
            /// <summary>
            /// The Classic Bool list holds only Bool. In s_Precedence, the Bool row and the Bool
            /// column (index 14) are Undefined everywhere except the Bool/Bool cell, so Bool pairs
            /// with nothing but itself.
            /// </summary>
            private static readonly TypeClass[] s_BoolSequenceClassic = new TypeClass[]
                {
                    TypeClass.Bool
                };
            /// <summary>
            /// The Classic Time list follows Time with DInt and DWord. These are the two other
            /// Classic lists that contain Time.
            /// </summary>
            private static readonly TypeClass[] s_TimeSequenceClassic = new TypeClass[]
                {
                    TypeClass.Time, 
                    TypeClass.DInt, 
                    TypeClass.DWord
                };
            /// <summary>
            /// The Classic S5Time list follows S5Time with Word only. s_WordSequenceClassic is the
            /// one other Classic list that names S5Time.
            /// </summary>
            private static readonly TypeClass[] s_S5TimeSequenceClassic = new TypeClass[]
                {
                    TypeClass.S5Time, 
                    TypeClass.Word
                };
            /// <summary>
            /// The Classic Date list follows Date with Word only. Word's list is likewise the one
            /// other Classic list containing Date.
            /// </summary>
            private static readonly TypeClass[] s_DateSequenceClassic = new TypeClass[]
                {
                    TypeClass.Date, 
                    TypeClass.Word
                };
            /// <summary>
            /// The Classic Tod list follows Tod with DWord only. This matches
            /// s_DWordSequenceClassic, the single other Classic list that includes Tod.
            /// </summary>
            private static readonly TypeClass[] s_TodSequenceClassic = new TypeClass[]
                {
                    TypeClass.Tod, 
                    TypeClass.DWord
                };
            /// <summary>
            /// The Classic String list holds only String. s_CharSequenceClassic does list String,
            /// so in this family the Char list names String while the String list names no Char.
            /// </summary>
            private static readonly TypeClass[] s_StringSequenceClassic = new TypeClass[]
                {
                    TypeClass.String
                };
            /// <summary>
            /// The Classic Char list holds Char, String and Byte. Apart from String's own list, it
            /// is the only Classic list that mentions String.
            /// </summary>
            private static readonly TypeClass[] s_CharSequenceClassic = new TypeClass[]
                {
                    TypeClass.Char, 
                    TypeClass.String, 
                    TypeClass.Byte
                };

            /// <summary>
            /// The S71200 LReal list has LReal, then Real, then the signed DInt, Int and SInt, then
            /// the unsigned UDInt, UInt and USInt. It names no bit string, time or character class.
            /// </summary>
            private static readonly TypeClass[] s_LRealSequenceS71200 = new TypeClass[]
                {
                    TypeClass.LReal,
                    TypeClass.Real,
                    TypeClass.DInt,
                    TypeClass.Int,
                    TypeClass.SInt,
                    TypeClass.UDInt,
                    TypeClass.UInt,
                    TypeClass.USInt
                };
            /// <summary>
            /// The S71200 Real list keeps the order of s_LRealSequenceS71200 with Real and LReal
            /// swapped at the head. It adds DWord at the end, which the LReal list lacks.
            /// </summary>
            private static readonly TypeClass[] s_RealSequenceS71200 = new TypeClass[]
                {
                    TypeClass.Real,
                    TypeClass.LReal,
                    TypeClass.DInt,
                    TypeClass.Int,
                    TypeClass.SInt,
                    TypeClass.UDInt,
                    TypeClass.UInt,
                    TypeClass.USInt,
                    TypeClass.DWord
                };
            /// <summary>
            /// The S71200 DInt list ties with s_UDIntSequenceS71200 as the longest list of this
            /// family, at fourteen entries. The narrower signed classes follow DInt, then the
            /// reals, the unsigned classes widest first, the bit strings from DWord down, and
            /// finally Time, Tod and Char. Time comes before Tod here, the reverse of the UDInt
            /// list.
            /// </summary>
            private static readonly TypeClass[] s_DIntSequenceS71200 = new TypeClass[]
                {
                    TypeClass.DInt,
                    TypeClass.Int,
                    TypeClass.SInt,
                    TypeClass.Real,
                    TypeClass.LReal,
                    TypeClass.UDInt,
                    TypeClass.UInt,
                    TypeClass.USInt,
                    TypeClass.DWord,
                    TypeClass.Word,
                    TypeClass.Byte,
                    TypeClass.Time,
                    TypeClass.Tod,
                    TypeClass.Char
                };
            /// <summary>
            /// The S71200 Int list puts the wider DInt before the narrower SInt, then the reals,
            /// the unsigned classes, the bit strings, Date and Char. Among this family's integer
            /// lists, only this one and s_UIntSequenceS71200 contain Date.
            /// </summary>
            private static readonly TypeClass[] s_IntSequenceS71200 = new TypeClass[]
                {
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.SInt,
                    TypeClass.Real,
                    TypeClass.LReal,
                    TypeClass.UDInt,
                    TypeClass.UInt,
                    TypeClass.USInt,
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.Byte,
                    TypeClass.Date,
                    TypeClass.Char
                };
            /// <summary>
            /// The S71200 SInt list widens through Int and DInt, then has the reals and the
            /// unsigned classes, the bit strings narrowest first (Byte, Word, DWord), and Char.
            /// That bit string order is the reverse of s_DIntSequenceS71200.
            /// </summary>
            private static readonly TypeClass[] s_SIntSequenceS71200 = new TypeClass[]
                {
                    TypeClass.SInt,
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.Real,
                    TypeClass.LReal,
                    TypeClass.UDInt,
                    TypeClass.UInt,
                    TypeClass.USInt,
                    TypeClass.Byte,
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.Char
                };
            /// <summary>
            /// The S71200 UDInt list puts its whole unsigned group first, then the signed classes
            /// widest first, the reals and the bit strings. It ends with Tod before Time and then
            /// Char.
            /// </summary>
            private static readonly TypeClass[] s_UDIntSequenceS71200 = new TypeClass[]
                {
                    TypeClass.UDInt,
                    TypeClass.UInt,
                    TypeClass.USInt,
                    TypeClass.DInt,
                    TypeClass.Int,
                    TypeClass.SInt,
                    TypeClass.Real,
                    TypeClass.LReal,
                    TypeClass.DWord,
                    TypeClass.Word,
                    TypeClass.Byte,
                    TypeClass.Tod,
                    TypeClass.Time,
                    TypeClass.Char
                };
            /// <summary>
            /// The S71200 UInt list has the same shape as s_IntSequenceS71200 with the signed and
            /// unsigned groups swapped in position, and likewise ends in Date and Char. Within the
            /// signed group, DInt comes before Int here.
            /// </summary>
            private static readonly TypeClass[] s_UIntSequenceS71200 = new TypeClass[]
                {
                    TypeClass.UInt,
                    TypeClass.UDInt,
                    TypeClass.USInt,
                    TypeClass.DInt,
                    TypeClass.Int,
                    TypeClass.SInt,
                    TypeClass.Real,
                    TypeClass.LReal,
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.Byte,
                    TypeClass.Date,
                    TypeClass.Char
                };
            /// <summary>
            /// The S71200 USInt list has the shape of s_SIntSequenceS71200 with the signed and
            /// unsigned groups exchanged. The order inside the signed group is Int, DInt, SInt
            /// rather than a plain widening.
            /// </summary>
            private static readonly TypeClass[] s_USIntSequenceS71200 = new TypeClass[]
                {
                    TypeClass.USInt,
                    TypeClass.UInt,
                    TypeClass.UDInt,
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.SInt,
                    TypeClass.Real,
                    TypeClass.LReal,
                    TypeClass.Byte,
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.Char
                };
            /// <summary>
            /// The S71200 DWord list has the bit strings first, then the unsigned and signed
            /// integers widest first. It includes Real but not LReal, and ends in Char, Tod and
            /// Time.
            /// </summary>
            private static readonly TypeClass[] s_DWordSequenceS71200 = new TypeClass[]
                {
                    TypeClass.DWord,
                    TypeClass.Word,
                    TypeClass.Byte,
                    TypeClass.UDInt,
                    TypeClass.UInt,
                    TypeClass.USInt,
                    TypeClass.DInt,
                    TypeClass.Int,
                    TypeClass.SInt,
                    TypeClass.Real,
                    TypeClass.Char,
                    TypeClass.Tod,
                    TypeClass.Time
                };
            /// <summary>
            /// In the S71200 Word list, Word's own width class leads each integer group (UInt
            /// before UDInt, Int before DInt). No real class appears, and unlike
            /// s_WordSequenceClassic there is no S5Time; this family has no S5Time list at all.
            /// </summary>
            private static readonly TypeClass[] s_WordSequenceS71200 = new TypeClass[]
                {
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.Byte,
                    TypeClass.UInt,
                    TypeClass.UDInt,
                    TypeClass.USInt,
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.SInt,
                    TypeClass.Char,
                    TypeClass.Date
                };
            /// <summary>
            /// The S71200 Byte list has the bit strings from Byte upward, then the unsigned group
            /// in USInt, UInt, UDInt order and the signed group in SInt, Int, DInt order, then
            /// Char. No real or time class appears.
            /// </summary>
            private static readonly TypeClass[] s_ByteSequenceS71200 = new TypeClass[]
                {
                    TypeClass.Byte,
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.USInt,
                    TypeClass.UInt,
                    TypeClass.UDInt,
                    TypeClass.SInt,
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.Char
                };
            /// <summary>
            /// The S71200 Bool list holds only Bool, the same content as the Classic and S71500
            /// Bool lists.
            /// </summary>
            private static readonly TypeClass[] s_BoolSequenceS71200 = new TypeClass[]
                {
                    TypeClass.Bool
                };
            /// <summary>
            /// The S71200 Time list adds Tod in second place compared with s_TimeSequenceClassic.
            /// It also lists UDInt between DInt and DWord.
            /// </summary>
            private static readonly TypeClass[] s_TimeSequenceS71200 = new TypeClass[]
                {
                    TypeClass.Time,
                    TypeClass.Tod,
                    TypeClass.DInt,
                    TypeClass.UDInt,
                    TypeClass.DWord
                };
            /// <summary>
            /// The S71200 Dtl list holds only Dtl. This family has no DT or LDT list, whereas
            /// s_DtlSequenceS71500 adds LDT and DT.
            /// </summary>
            private static readonly TypeClass[] s_DtlSequenceS71200 = new TypeClass[]
                {
                    TypeClass.Dtl
                };
            /// <summary>
            /// The S71200 Date list names UInt, Int and Word, the three lists of this family that
            /// in turn contain Date. Its entries equal s_DateSequenceS71500.
            /// </summary>
            private static readonly TypeClass[] s_DateSequenceS71200 = new TypeClass[]
                {
                    TypeClass.Date,
                    TypeClass.UInt,
                    TypeClass.Int,
                    TypeClass.Word
                };
            /// <summary>
            /// The S71200 Tod list has the same entries as s_TimeSequenceS71200, with Tod and Time
            /// swapped at the head and UDInt placed before DInt.
            /// </summary>
            private static readonly TypeClass[] s_TodSequenceS71200 = new TypeClass[] 
                {
                    TypeClass.Tod, 
                    TypeClass.Time, 
                    TypeClass.UDInt,
                    TypeClass.DInt,
                    TypeClass.DWord
                };
            /// <summary>
            /// The S71200 String list follows String with Char. Unlike s_StringSequenceClassic,
            /// this family's String list does contain Char.
            /// </summary>
            private static readonly TypeClass[] s_StringSequenceS71200 = new TypeClass[]
                {
                    TypeClass.String,
                    TypeClass.Char
                };
            /// <summary>
            /// The S71200 Char list has Char and String, then the bit strings, the unsigned classes
            /// from USInt upward, and the signed classes with SInt last. Every integer and bit
            /// string list of this family contains Char, while the LReal and Real lists do not.
            /// </summary>
            private static readonly TypeClass[] s_CharSequenceS71200 = new TypeClass[]
                {
                    TypeClass.Char,
                    TypeClass.String,
                    TypeClass.Byte,
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.USInt,
                    TypeClass.UInt,
                    TypeClass.UDInt,
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.SInt
                };


            /// <summary>
            /// The V4_1 group consists of four lists: WString, String, WChar and Char. This WString
            /// list names String and WChar after itself and has the same entries as
            /// s_WStringSequenceS71500.
            /// </summary>
            private static readonly TypeClass[] s_WStringSequenceS71200V4_1 = new TypeClass[]
                {
                    TypeClass.WString,
                    TypeClass.String,
                    TypeClass.WChar
                };

            /// <summary>
            /// The V4_1 String list is s_StringSequenceS71200 with WString inserted second. It has
            /// the same entries as s_StringSequenceS71500.
            /// </summary>
            private static readonly TypeClass[] s_StringSequenceS71200V4_1 = new TypeClass[]
                {
                    TypeClass.String,
                    TypeClass.WString,
                    TypeClass.Char
                };
            /// <summary>
            /// The V4_1 WChar list lists WString but not String, in line with s_Precedence, where
            /// the String row has Undefined in the WChar column and the WChar row has Undefined in
            /// the String column. Compared with s_WCharSequenceS71500, it lacks LWord, ULInt and
            /// LInt.
            /// </summary>
            private static readonly TypeClass[] s_WCharSequenceS71200V4_1 = new TypeClass[]
                {
                    TypeClass.WChar,
                    TypeClass.WString,
                    TypeClass.Char,
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.Byte,
                    TypeClass.UInt,
                    TypeClass.UDInt,
                    TypeClass.USInt,
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.SInt
                };
            /// <summary>
            /// The V4_1 Char list is s_CharSequenceS71200 with WChar inserted second. It names
            /// String but not WString, while the V4_1 WChar list names WString but not String.
            /// </summary>
            private static readonly TypeClass[] s_CharSequenceS71200V4_1 = new TypeClass[]
                {
                    TypeClass.Char,
                    TypeClass.WChar,
                    TypeClass.String,
                    TypeClass.Byte,
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.USInt,
                    TypeClass.UInt,
                    TypeClass.UDInt,
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.SInt
                };


            /// <summary>
            /// The S71500 LReal list has Real, then signed LInt down to SInt, unsigned ULInt down
            /// to USInt, and LWord last. The LReal row of s_Precedence agrees: LReal in the LWord
            /// column, Undefined for DWord, Word and Byte, and no DWord here.
            /// </summary>
            private static readonly TypeClass[] s_LRealSequenceS71500 = new TypeClass[]
                {
                    TypeClass.LReal,
                    TypeClass.Real,
                    TypeClass.LInt,
                    TypeClass.DInt,
                    TypeClass.Int,
                    TypeClass.SInt,
                    TypeClass.ULInt,
                    TypeClass.UDInt,
                    TypeClass.UInt,
                    TypeClass.USInt,
                    TypeClass.LWord
                };

            /// <summary>
            /// The S71500 Real list keeps the LReal list's order with Real and LReal swapped, but
            /// ends in DWord instead of LWord. The Real row of s_Precedence matches this: Real in
            /// the DWord column, Undefined in LWord, and LReal when paired with LReal.
            /// </summary>
            private static readonly TypeClass[] s_RealSequenceS71500 = new TypeClass[]
                {
                    TypeClass.Real,
                    TypeClass.LReal,
                    TypeClass.LInt,
                    TypeClass.DInt,
                    TypeClass.Int,
                    TypeClass.SInt,
                    TypeClass.ULInt,
                    TypeClass.UDInt,
                    TypeClass.UInt,
                    TypeClass.USInt,
                    TypeClass.DWord
                };

            /// <summary>
            /// The S71500 LInt list has 19 entries: the narrower signed classes, the reals, all
            /// unsigned classes, the bit strings from LWord down, then LTime, LDT, LTOD, WChar and
            /// Char. In s_Precedence, the LInt row gives LInt for every integer and bit string
            /// column and for Date, Tod, WChar and Char. It gives LTime for LTime and Time, LDT for
            /// LDT and LTOD for LTOD.
            /// </summary>
            private static readonly TypeClass[] s_LIntSequenceS71500 = new TypeClass[]
                {
                    TypeClass.LInt,
                    TypeClass.DInt,
                    TypeClass.Int,
                    TypeClass.SInt,
                    TypeClass.Real,
                    TypeClass.LReal,
                    TypeClass.ULInt,
                    TypeClass.UDInt,
                    TypeClass.UInt,
                    TypeClass.USInt,
                    TypeClass.LWord,
                    TypeClass.DWord,
                    TypeClass.Word,
                    TypeClass.Byte,
                    TypeClass.LTime,
                    TypeClass.LDT,
                    TypeClass.LTOD,
                    TypeClass.WChar,
                    TypeClass.Char
                };
            /// <summary>
            /// The S71500 DInt list puts LInt before the narrower Int and SInt, and DWord before
            /// LWord. For a worked cell in s_Precedence: row DInt is index 3 and column Tod is
            /// index 23 in the stated order, and that cell holds Tod. Column LWord (index 10) in
            /// the same row gives LInt.
            /// </summary>
            private static readonly TypeClass[] s_DIntSequenceS71500 = new TypeClass[]
                {
                    TypeClass.DInt,
                    TypeClass.LInt,
                    TypeClass.Int,
                    TypeClass.SInt,
                    TypeClass.Real,
                    TypeClass.LReal,
                    TypeClass.ULInt,
                    TypeClass.UDInt,
                    TypeClass.UInt,
                    TypeClass.USInt,
                    TypeClass.DWord,
                    TypeClass.LWord,
                    TypeClass.Word,
                    TypeClass.Byte,
                    TypeClass.Time,
                    TypeClass.Tod,
                    TypeClass.WChar,
                    TypeClass.Char
                };

            /// <summary>
            /// The S71500 Int list widens through DInt and LInt before SInt, then has the reals,
            /// the unsigned classes, the bit strings, Date, WChar and Char. In s_Precedence, row
            /// Int with column UInt (index 8) holds Int, while row UInt with column Int (index 4)
            /// holds Undefined, so swapping row and column changes the result.
            /// </summary>
            private static readonly TypeClass[] s_IntSequenceS71500 = new TypeClass[]
                {
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.LInt,
                    TypeClass.SInt,
                    TypeClass.Real,
                    TypeClass.LReal,
                    TypeClass.ULInt,
                    TypeClass.UDInt,
                    TypeClass.UInt,
                    TypeClass.USInt,
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.LWord,
                    TypeClass.Byte,
                    TypeClass.Date,
                    TypeClass.WChar,
                    TypeClass.Char
                };

            /// <summary>
            /// The S71500 SInt list widens through the signed classes, then has the reals, the
            /// unsigned classes from ULInt down, the bit strings from Byte up, and Char before
            /// WChar. In s_Precedence, row SInt gives Char in the Char column and WChar in the
            /// WChar column, whereas row Int gives Int for Char.
            /// </summary>
            private static readonly TypeClass[] s_SIntSequenceS71500 = new TypeClass[]
                {
                    TypeClass.SInt,
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.LInt,
                    TypeClass.Real,
                    TypeClass.LReal,
                    TypeClass.ULInt,
                    TypeClass.UDInt,
                    TypeClass.UInt,
                    TypeClass.USInt,
                    TypeClass.Byte,
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.LWord,
                    TypeClass.Char,
                    TypeClass.WChar
                    };

            /// <summary>
            /// The S71500 ULInt list has unsigned from ULInt down, signed from LInt down, the
            /// reals, the bit strings from LWord down, and then LTOD, LTime, LDT, WChar and Char.
            /// In s_Precedence, row ULInt is Undefined in all four signed columns. It gives ULInt
            /// for every unsigned, bit string, Date, Tod, WChar and Char column.
            /// </summary>
            private static readonly TypeClass[] s_ULIntSequenceS71500 = new TypeClass[]
                {
                    TypeClass.ULInt,
                    TypeClass.UDInt,
                    TypeClass.UInt,
                    TypeClass.USInt,
                    TypeClass.LInt,
                    TypeClass.DInt,
                    TypeClass.Int,
                    TypeClass.SInt,
                    TypeClass.Real,
                    TypeClass.LReal,
                    TypeClass.LWord,
                    TypeClass.DWord,
                    TypeClass.Word,
                    TypeClass.Byte,
                    TypeClass.LTOD,
                    TypeClass.LTime,
                    TypeClass.LDT,
                    TypeClass.WChar,
                    TypeClass.Char
                };

            /// <summary>
            /// The S71500 UDInt list puts ULInt before UInt and USInt, has signed LInt down to
            /// SInt, and puts DWord before LWord. In s_Precedence, row UDInt gives LInt for LInt
            /// and ULInt for ULInt and LWord, but Undefined for DInt, Int and SInt.
            /// </summary>
            private static readonly TypeClass[] s_UDIntSequenceS71500 = new TypeClass[]
                {
                    TypeClass.UDInt,
                    TypeClass.ULInt,
                    TypeClass.UInt,
                    TypeClass.USInt,
                    TypeClass.LInt,
                    TypeClass.DInt,
                    TypeClass.Int,
                    TypeClass.SInt,
                    TypeClass.Real,
                    TypeClass.LReal,
                    TypeClass.DWord,
                    TypeClass.LWord,
                    TypeClass.Word,
                    TypeClass.Byte,
                    TypeClass.Tod,
                    TypeClass.Time,
                    TypeClass.WChar,
                    TypeClass.Char
                };

            /// <summary>
            /// The S71500 UInt list runs UDInt, ULInt, then USInt; in the signed group, DInt comes
            /// before LInt, Int and SInt. For worked cells in s_Precedence, row UInt gives DInt
            /// with column DInt (index 3), Undefined with Int (index 4) or SInt, and Date with Date
            /// (index 21).
            /// </summary>
            private static readonly TypeClass[] s_UIntSequenceS71500 = new TypeClass[]
                {
                    TypeClass.UInt,
                    TypeClass.UDInt,
                    TypeClass.ULInt,
                    TypeClass.USInt,
                    TypeClass.DInt,
                    TypeClass.LInt,
                    TypeClass.Int,
                    TypeClass.SInt,
                    TypeClass.Real,
                    TypeClass.LReal,
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.LWord,
                    TypeClass.Byte,
                    TypeClass.Date,
                    TypeClass.WChar,
                    TypeClass.Char
                };

            /// <summary>
            /// The S71500 USInt list widens through the unsigned classes, then has Int, DInt, LInt
            /// and finally SInt, the reals, the bit strings from Byte up, and Char before WChar. In
            /// s_Precedence, row USInt is Undefined only in the SInt column among the integers. It
            /// gives Int with Int and Char with Char.
            /// </summary>
            private static readonly TypeClass[] s_USIntSequenceS71500 = new TypeClass[]
                {
                    TypeClass.USInt,
                    TypeClass.UInt,
                    TypeClass.UDInt,
                    TypeClass.ULInt,
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.LInt,
                    TypeClass.SInt,
                    TypeClass.Real,
                    TypeClass.LReal,
                    TypeClass.Byte,
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.LWord,
                    TypeClass.Char,
                    TypeClass.WChar
                };

            /// <summary>
            /// The S71500 LWord list has the bit strings from LWord down, the unsigned and then
            /// signed integers widest first, LReal but no Real, then WChar, Char, LTOD, LTime and
            /// LDT. Row LWord of s_Precedence holds Undefined in all ten numeric columns. It gives
            /// LWord for the bit string, WChar and Char columns and ULInt for Date and Tod.
            /// </summary>
            private static readonly TypeClass[] s_LWordSequenceS71500 = new TypeClass[]
                { 
                    TypeClass.LWord,
                    TypeClass.DWord,
                    TypeClass.Word,
                    TypeClass.Byte,
                    TypeClass.ULInt,
                    TypeClass.UDInt,
                    TypeClass.UInt,
                    TypeClass.USInt,
                    TypeClass.LInt,
                    TypeClass.DInt,
                    TypeClass.Int,
                    TypeClass.SInt,
                    TypeClass.LReal,
                    TypeClass.WChar,
                    TypeClass.Char,
                    TypeClass.LTOD,
                    TypeClass.LTime,
                    TypeClass.LDT
                };

            /// <summary>
            /// The S71500 DWord list puts LWord before Word and Byte, starts each integer group
            /// with UDInt or DInt followed by its L-prefixed class, and ends in Real, WChar, Char,
            /// Tod and Time. Row DWord of s_Precedence is Undefined for every numeric column and
            /// for LWord. It gives DWord for DWord, Word, Byte, WChar and Char, Time for Time, Tod
            /// for Tod and UDInt for Date.
            /// </summary>
            private static readonly TypeClass[] s_DWordSequenceS71500 = new TypeClass[]
                {
                    TypeClass.DWord,
                    TypeClass.LWord,
                    TypeClass.Word,
                    TypeClass.Byte,
                    TypeClass.UDInt,
                    TypeClass.ULInt,
                    TypeClass.UInt,
                    TypeClass.USInt,
                    TypeClass.DInt,
                    TypeClass.LInt,
                    TypeClass.Int,
                    TypeClass.SInt,
                    TypeClass.Real,
                    TypeClass.WChar,
                    TypeClass.Char,
                    TypeClass.Tod,
                    TypeClass.Time
                };
            /// <summary>
            /// The S71500 Word list starts each integer group at UInt or Int, widens, and then adds
            /// USInt or SInt; it ends in WChar, Char, Date and S5Time. In s_Precedence, Word is the
            /// only numeric or bit string row whose S5Time cell (index 17) is not Undefined. Word
            /// also gives WChar for WChar and Date for Date.
            /// </summary>
            private static readonly TypeClass[] s_WordSequenceS71500 = new TypeClass[]
                {
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.LWord,
                    TypeClass.Byte,
                    TypeClass.UInt,
                    TypeClass.UDInt,
                    TypeClass.ULInt,
                    TypeClass.USInt,
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.LInt,
                    TypeClass.SInt,
                    TypeClass.WChar,
                    TypeClass.Char,
                    TypeClass.Date,
                    TypeClass.S5Time
                };
            /// <summary>
            /// The S71500 Byte list has the bit strings from Byte up to LWord, each integer group
            /// widening from USInt or SInt, and then Char and WChar. Row Byte of s_Precedence is
            /// Undefined for all numeric columns and the other bit strings. It yields Char for
            /// Char, WChar for WChar and Date for Date.
            /// </summary>
            private static readonly TypeClass[] s_ByteSequenceS71500 = new TypeClass[]
                {
                    TypeClass.Byte,
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.LWord,
                    TypeClass.USInt,
                    TypeClass.UInt,
                    TypeClass.UDInt,
                    TypeClass.ULInt,
                    TypeClass.SInt,
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.LInt,
                    TypeClass.Char,
                    TypeClass.WChar
                };
            /// <summary>
            /// The S71500 Bool list holds only Bool, as in the other families. Every diagonal cell
            /// of s_Precedence holds its own row class, Bool included.
            /// </summary>
            private static readonly TypeClass[] s_BoolSequenceS71500 = new TypeClass[]
                {
                    TypeClass.Bool
                };

            /// <summary>
            /// The S71500 LTime list has Time, then LDT and LTOD, then LInt, ULInt and LWord. In
            /// s_Precedence, the LTime row gives LTime for the LTime, Time and S5Time columns, LTOD
            /// for LTOD and Tod for Tod, and Undefined in the LDT column.
            /// </summary>
            private static readonly TypeClass[] s_LTimeSequenceS71500 = new TypeClass[]
                {
                    TypeClass.LTime,
                    TypeClass.Time,
                    TypeClass.LDT,
                    TypeClass.LTOD,
                    TypeClass.LInt,
                    TypeClass.ULInt,
                    TypeClass.LWord
                };
            /// <summary>
            /// The S71500 Time list is s_TimeSequenceS71200 with LTime inserted second. For a
            /// worked cell, row DInt with column Time (index 16) gives Time, while row LInt with
            /// the same column gives LTime.
            /// </summary>
            private static readonly TypeClass[] s_TimeSequenceS71500 = new TypeClass[]
                {
                    TypeClass.Time,
                    TypeClass.LTime,
                    TypeClass.Tod,
                    TypeClass.DInt,
                    TypeClass.UDInt,
                    TypeClass.DWord
                };
            /// <summary>
            /// The S71500 S5Time list has the same entries as the Classic S5Time list. In
            /// s_Precedence, row S5Time gives LTime, Time or S5Time for the LTime, Time and S5Time
            /// columns and LTOD or Tod for the LTOD and Tod columns.
            /// </summary>
            private static readonly TypeClass[] s_S5TimeSequenceS71500 = new TypeClass[]
                {
                    TypeClass.S5Time, 
                    TypeClass.Word
                };

            /// <summary>
            /// In s_Precedence, rows LDT, Dtl and DT are Undefined outside the three columns LDT,
            /// Dtl and DT. Within those columns, a cell holds LDT whenever LDT is one side,
            /// otherwise Dtl when Dtl is one side, otherwise DT.
            /// </summary>
            private static readonly TypeClass[] s_LdtSequenceS71500 = new TypeClass[]
                {
                    TypeClass.LDT,
                    TypeClass.Dtl,
                    TypeClass.DT,
                    TypeClass.LTime,
                    TypeClass.LInt,
                    TypeClass.ULInt,
                    TypeClass.LWord
                };
            /// <summary>
            /// The S71500 Dtl list adds LDT and DT to s_DtlSequenceS71200, which holds only Dtl.
            /// </summary>
            private static readonly TypeClass[] s_DtlSequenceS71500 = new TypeClass[]
                {
                    TypeClass.Dtl,
                    TypeClass.LDT,
                    TypeClass.DT
                };
            /// <summary>
            /// The S71500 DT list reverses the Dtl and LDT order used in s_DtlSequenceS71500. DT
            /// appears only in the S71500 LDT, Dtl and DT lists.
            /// </summary>
            private static readonly TypeClass[] s_DTSequenceS71500 = new TypeClass[]
                {
                    TypeClass.DT,
                    TypeClass.Dtl,
                    TypeClass.LDT
                };
            /// <summary>
            /// The S71500 Date list has the same entries as s_DateSequenceS71200. The Date row of
            /// s_Precedence holds Date only on its diagonal, while rows Int, SInt, UInt, USInt,
            /// Word and Byte give Date in the Date column.
            /// </summary>
            private static readonly TypeClass[] s_DateSequenceS71500 = new TypeClass[]
                {
                    TypeClass.Date,
                    TypeClass.UInt,
                    TypeClass.Int,
                    TypeClass.Word
                };
            /// <summary>
            /// The S71500 LTOD list puts ULInt before LInt and ends in LWord. In s_Precedence, rows
            /// LTOD and Tod are Undefined outside the LTOD and Tod columns, and within those two
            /// rows any cell in the LTOD column, or anything in the LTOD row, yields LTOD.
            /// </summary>
            private static readonly TypeClass[] s_LtodSequenceS71500 = new TypeClass[] 
                {
                    TypeClass.LTOD, 
                    TypeClass.Tod, 
                    TypeClass.LTime,
                    TypeClass.ULInt,
                    TypeClass.LInt,
                    TypeClass.LWord
                };
            /// <summary>
            /// The S71500 Tod list is s_TodSequenceS71200 with LTOD inserted second. For a worked
            /// cell, row LWord with column Tod (index 23) gives ULInt, whereas row DWord gives Tod
            /// there.
            /// </summary>
            private static readonly TypeClass[] s_TodSequenceS71500 = new TypeClass[] 
                {
                    TypeClass.Tod, 
                    TypeClass.LTOD, 
                    TypeClass.Time, 
                    TypeClass.UDInt,
                    TypeClass.DInt,
                    TypeClass.DWord
                };


            /// <summary>
            /// The S71500 WString list has the same entries as the V4_1 WString list. In
            /// s_Precedence, rows WString, String, WChar and Char are Undefined outside the last
            /// four columns, and every cell there in the WString row or the WString column yields
            /// WString.
            /// </summary>
            private static readonly TypeClass[] s_WStringSequenceS71500 = new TypeClass[]
                {
                    TypeClass.WString,
                    TypeClass.String,
                    TypeClass.WChar
                };

            /// <summary>
            /// The S71500 String list names Char but not WChar. In s_Precedence, the String/WChar
            /// cells are Undefined in both directions, and String with Char gives String from
            /// either side.
            /// </summary>
            private static readonly TypeClass[] s_StringSequenceS71500 = new TypeClass[]
                {
                    TypeClass.String,
                    TypeClass.WString,
                    TypeClass.Char
                };
            /// <summary>
            /// The S71500 WChar list is the V4_1 WChar list with LWord, ULInt and LInt added. Row
            /// WChar of s_Precedence is Undefined for every numeric and bit string column. In the
            /// WChar column, rows Int, SInt, UInt, USInt, Word and Byte give WChar, while the
            /// L-prefixed, D-prefixed and UDInt rows give their own class.
            /// </summary>
            private static readonly TypeClass[] s_WCharSequenceS71500 = new TypeClass[]
                {
                    TypeClass.WChar,
                    TypeClass.WString,
                    TypeClass.Char,
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.LWord,
                    TypeClass.Byte,
                    TypeClass.UInt,
                    TypeClass.UDInt,
                    TypeClass.ULInt,
                    TypeClass.USInt,
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.LInt,
                    TypeClass.SInt
                };
            /// <summary>
            /// The S71500 Char list has WChar, String, the bit strings from Byte up, the unsigned
            /// classes from USInt up, and the signed classes from Int up with SInt last. Row Char
            /// of s_Precedence yields WString, String, WChar or Char across the last four columns
            /// and Undefined before them. In the Char column, rows SInt, USInt and Byte give Char,
            /// while the other integer and bit string rows give their own class.
            /// </summary>
            private static readonly TypeClass[] s_CharSequenceS71500 = new TypeClass[]
                {
                    TypeClass.Char,
                    TypeClass.WChar,
                    TypeClass.String,
                    TypeClass.Byte,
                    TypeClass.Word,
                    TypeClass.DWord,
                    TypeClass.LWord,
                    TypeClass.USInt,
                    TypeClass.UInt,
                    TypeClass.UDInt,
                    TypeClass.ULInt,
                    TypeClass.Int,
                    TypeClass.DInt,
                    TypeClass.LInt,
                    TypeClass.SInt
                };

            #endregion  // TypeClass sequences

            #region Minimum precedence rules

            // 28x28, defines the supertype relation
            // row/column order: LReal, Real, LInt, DInt, Int, SInt, ULInt, UDInt, UInt, USInt, LWord, DWord, Word, Byte,
            //                   Bool, LTime, Time, S5Time, LDT, Dtl, DT, Date, LTOD, Tod, WString, String, WChar, Char
            private static readonly TypeClass[,] s_Precedence = new TypeClass[,]
                {
                    // LReal
                    { TypeClass.LReal, TypeClass.LReal, TypeClass.LReal, TypeClass.LReal, TypeClass.LReal, TypeClass.LReal, TypeClass.LReal, TypeClass.LReal, TypeClass.LReal, TypeClass.LReal, TypeClass.LReal, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined },
                    // Real
                    { TypeClass.LReal, TypeClass.Real, TypeClass.Real, TypeClass.Real, TypeClass.Real, TypeClass.Real, TypeClass.Real, TypeClass.Real, TypeClass.Real, TypeClass.Real, TypeClass.Undefined, TypeClass.Real, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined },
                    // LInt
                    { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.LInt, TypeClass.LInt, TypeClass.LInt, TypeClass.LInt, TypeClass.LInt, TypeClass.LInt, TypeClass.LInt, TypeClass.LInt, TypeClass.LInt, TypeClass.LInt, TypeClass.LInt, TypeClass.Undefined, TypeClass.LTime, TypeClass.LTime, TypeClass.Undefined, TypeClass.LDT, TypeClass.Undefined, TypeClass.Undefined, TypeClass.LInt, TypeClass.LTOD, TypeClass.LInt, TypeClass.Undefined, TypeClass.Undefined, TypeClass.LInt, TypeClass.LInt },
                    // DInt
                    { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.DInt, TypeClass.DInt, TypeClass.DInt, TypeClass.LInt, TypeClass.DInt, TypeClass.DInt, TypeClass.DInt, TypeClass.LInt, TypeClass.DInt, TypeClass.DInt, TypeClass.DInt, TypeClass.Undefined, TypeClass.LTime, TypeClass.Time, TypeClass.Undefined, TypeClass.LDT, TypeClass.Undefined, TypeClass.Undefined, TypeClass.DInt, TypeClass.LTOD, TypeClass.Tod, TypeClass.Undefined, TypeClass.Undefined, TypeClass.DInt, TypeClass.DInt },
                    // Int
                    { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.DInt, TypeClass.Int, TypeClass.Int, TypeClass.LInt, TypeClass.DInt, TypeClass.Int, TypeClass.Int, TypeClass.LInt, TypeClass.DInt, TypeClass.Int, TypeClass.Int, TypeClass.Undefined, TypeClass.LTime, TypeClass.Time, TypeClass.Undefined, TypeClass.LDT, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Date, TypeClass.LTOD, TypeClass.Tod, TypeClass.Undefined, TypeClass.Undefined, TypeClass.WChar, TypeClass.Int },
                    // SInt
                    { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.DInt, TypeClass.Int, TypeClass.SInt, TypeClass.LInt, TypeClass.DInt, TypeClass.Int, TypeClass.SInt, TypeClass.LInt, TypeClass.DInt, TypeClass.Int, TypeClass.SInt, TypeClass.Undefined, TypeClass.LTime, TypeClass.Time, TypeClass.Undefined, TypeClass.LDT, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Date, TypeClass.LTOD, TypeClass.Tod, TypeClass.Undefined, TypeClass.Undefined, TypeClass.WChar, TypeClass.Char },
                    // ULInt
                    { TypeClass.LReal, TypeClass.Real, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.ULInt, TypeClass.ULInt, TypeClass.ULInt, TypeClass.ULInt, TypeClass.ULInt, TypeClass.ULInt, TypeClass.ULInt, TypeClass.ULInt, TypeClass.Undefined, TypeClass.LTime, TypeClass.LTime, TypeClass.Undefined, TypeClass.LDT, TypeClass.Undefined, TypeClass.Undefined, TypeClass.ULInt, TypeClass.LTOD, TypeClass.ULInt, TypeClass.Undefined, TypeClass.Undefined, TypeClass.ULInt, TypeClass.ULInt },
                    // UDInt
                    { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.ULInt, TypeClass.UDInt, TypeClass.UDInt, TypeClass.UDInt, TypeClass.ULInt, TypeClass.UDInt, TypeClass.UDInt, TypeClass.UDInt, TypeClass.Undefined, TypeClass.LTime, TypeClass.Time, TypeClass.Undefined, TypeClass.LDT, TypeClass.Undefined, TypeClass.Undefined, TypeClass.UDInt, TypeClass.LTOD, TypeClass.Tod, TypeClass.Undefined, TypeClass.Undefined, TypeClass.UDInt, TypeClass.UDInt },
                    // UInt
                    { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.DInt, TypeClass.Undefined, TypeClass.Undefined, TypeClass.ULInt, TypeClass.UDInt, TypeClass.UInt, TypeClass.UInt, TypeClass.ULInt, TypeClass.UDInt, TypeClass.UInt, TypeClass.UInt, TypeClass.Undefined, TypeClass.LTime, TypeClass.Time, TypeClass.Undefined, TypeClass.LDT, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Date, TypeClass.LTOD, TypeClass.Tod, TypeClass.Undefined, TypeClass.Undefined, TypeClass.WChar, TypeClass.UInt },
                    // USInt
                    { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.DInt, TypeClass.Int, TypeClass.Undefined, TypeClass.ULInt, TypeClass.UDInt, TypeClass.UInt, TypeClass.USInt, TypeClass.ULInt, TypeClass.UDInt, TypeClass.UInt, TypeClass.USInt, TypeClass.Undefined, TypeClass.LTime, TypeClass.Time, TypeClass.Undefined, TypeClass.LDT, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Date, TypeClass.LTOD, TypeClass.Tod, TypeClass.Undefined, TypeClass.Undefined, TypeClass.WChar, TypeClass.Char },
                    // LWord
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.LWord, TypeClass.LWord, TypeClass.LWord, TypeClass.LWord, TypeClass.Undefined, TypeClass.LTime, TypeClass.LTime, TypeClass.Undefined, TypeClass.LDT, TypeClass.Undefined, TypeClass.Undefined, TypeClass.ULInt, TypeClass.LTOD, TypeClass.ULInt, TypeClass.Undefined, TypeClass.Undefined, TypeClass.LWord, TypeClass.LWord },
                    // DWord
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.DWord, TypeClass.DWord, TypeClass.DWord, TypeClass.Undefined, TypeClass.LTime, TypeClass.Time, TypeClass.Undefined, TypeClass.LDT, TypeClass.Undefined, TypeClass.Undefined, TypeClass.UDInt, TypeClass.LTOD, TypeClass.Tod, TypeClass.Undefined, TypeClass.Undefined, TypeClass.DWord, TypeClass.DWord },
                    // Word
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Word, TypeClass.Word, TypeClass.Undefined, TypeClass.LTime, TypeClass.Time, TypeClass.S5Time, TypeClass.LDT, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Date, TypeClass.LTOD, TypeClass.Tod, TypeClass.Undefined, TypeClass.Undefined, TypeClass.WChar, TypeClass.Word },
                    // Byte
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Byte, TypeClass.Undefined, TypeClass.LTime, TypeClass.Time, TypeClass.Undefined, TypeClass.LDT, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Date, TypeClass.LTOD, TypeClass.Tod, TypeClass.Undefined, TypeClass.Undefined, TypeClass.WChar, TypeClass.Char },
                    // Bool
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Bool, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined },
                    // LTime
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.LTime, TypeClass.LTime, TypeClass.LTime, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.LTOD, TypeClass.Tod, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined },
                    // Time
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.LTime, TypeClass.Time, TypeClass.Time, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.LTOD, TypeClass.Tod, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined },
                    // S5Time
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.LTime, TypeClass.Time, TypeClass.S5Time, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.LTOD, TypeClass.Tod, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined },
                    // LDT
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.LDT, TypeClass.LDT, TypeClass.LDT, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined },
                    // Dtl
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.LDT, TypeClass.Dtl, TypeClass.Dtl, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined },
                    // DT
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.LDT, TypeClass.Dtl, TypeClass.DT, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined },
                    // Date
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Date, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined },
                    // LTOD
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.LTOD, TypeClass.LTOD, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined },
                    // Tod
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.LTOD, TypeClass.Tod, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined },
                    // WString
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.WString, TypeClass.WString, TypeClass.WString, TypeClass.WString },
                    // String
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.WString, TypeClass.String, TypeClass.Undefined, TypeClass.String },
                    // WChar
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.WString, TypeClass.Undefined, TypeClass.WChar, TypeClass.WChar },
                    // Char
                    { TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.Undefined, TypeClass.WString, TypeClass.String, TypeClass.WChar, TypeClass.Char }
                };

            #endregion  // Minimum precedence rules
            #endregion  // Predefined type sequences
        }
    }
}
