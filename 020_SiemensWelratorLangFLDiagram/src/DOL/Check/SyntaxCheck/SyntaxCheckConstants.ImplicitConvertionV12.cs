/*
 * Builds the V12 implicit conversion tables for the syntax check. Each table maps a source
 * TypeClass to an array of TypeClass targets it may be converted to without an explicit
 * conversion, in one direction only. InitImplicitConvertionV12 fills a local PEDictionary for each
 * table through a collection initializer. It then stores that dictionary, wrapped in a
 * ReadOnlyDictionary, in a static member of the partial SyntaxCheckConstants class, so readers can
 * look up entries but cannot add or remove keys. The seven tables do not reference one another, so
 * the order of the blocks carries no dependency.
 */
using System;
using System.Collections.ObjectModel;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Exception;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
  internal static partial class SyntaxCheckConstants
  {
      /// <summary>
      /// Returns nothing and writes only to static members, so it has to run before any check that
      /// consults those members; a repeated call replaces each member with a new table holding the
      /// same entries.
      /// </summary>
      private static void InitImplicitConvertionV12()
      {
          // Classic hard table with three source types: Byte may widen to DWord or Word, Word only
          // to DWord, and Char to String. Lookups are one-way, so for example DWord to Word is not
          // allowed by this table.
          PEDictionary<TypeClass, TypeClass[]> lossyImplicitDataTypeConversionsClassicHard = new PEDictionary<TypeClass, TypeClass[]> {
              { TypeClass.Word, new TypeClass[] { TypeClass.DWord }},
              { TypeClass.Byte, new TypeClass[] { TypeClass.DWord, TypeClass.Word }},
              { TypeClass.Char, new TypeClass[] { TypeClass.String }}
          };
          // ReadOnlyDictionary wraps the local dictionary rather than copying it; the local is not
          // used again after this method, so the wrapper is the only way to reach these entries.
          ImplicitDataTypeConversionsClassicHardV12 = new ReadOnlyDictionary<TypeClass, TypeClass[]>(lossyImplicitDataTypeConversionsClassicHard);
          // Same three entries as the hard table above, so the classic hard and soft sets
          // currently allow the same conversions; each has its own dictionary and arrays, so
          // editing one leaves the other unchanged.
          PEDictionary<TypeClass, TypeClass[]> lossyImplicitDataTypeConversionsClassicSoft = new PEDictionary<TypeClass, TypeClass[]> {
              { TypeClass.Word, new TypeClass[] { TypeClass.DWord }},
              { TypeClass.Byte, new TypeClass[] { TypeClass.DWord, TypeClass.Word }},
              { TypeClass.Char, new TypeClass[] { TypeClass.String }}
          };
          ImplicitDataTypeConversionsClassicSoftV12 = new ReadOnlyDictionary<TypeClass, TypeClass[]>(lossyImplicitDataTypeConversionsClassicSoft);
          // Narrowing direction of the classic word types: DWord to Word or Byte, and Word to
          // Byte; this table is stored as the lossy classic soft set.
          PEDictionary<TypeClass, TypeClass[]> lossyImplicitDataTypeConversionsClassic = new PEDictionary<TypeClass, TypeClass[]> {
              { TypeClass.DWord, new TypeClass[] { TypeClass.Word, TypeClass.Byte }},
              { TypeClass.Word, new TypeClass[] { TypeClass.Byte }}
          };
          LossyImplicitDataTypeConversionsClassicSoft = new ReadOnlyDictionary<TypeClass, TypeClass[]>(lossyImplicitDataTypeConversionsClassic);
          // Plus hard table. For example, Int may go to LReal, Real, LInt or DInt, while UDInt may
          // go to LReal, LInt or ULInt but not to Real. LInt and ULInt have no key here, so this
          // table allows no implicit conversion from them.
          PEDictionary<TypeClass, TypeClass[]> implicitDataTypeConversionsPlusHardV12 = new PEDictionary<TypeClass, TypeClass[]>
          {
              { TypeClass.Real, new TypeClass[] { TypeClass.LReal }},
              { TypeClass.DInt, new TypeClass[] { TypeClass.LReal, TypeClass.LInt }},
              { TypeClass.Int, new TypeClass[] { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.DInt }},
              { TypeClass.SInt, new TypeClass[] { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.DInt, TypeClass.Int }},
              { TypeClass.UDInt, new TypeClass[] { TypeClass.LReal, TypeClass.LInt, TypeClass.ULInt }},
              { TypeClass.UInt, new TypeClass[] { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.DInt, TypeClass.ULInt, TypeClass.UDInt }},
              { TypeClass.USInt, new TypeClass[] { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.DInt, TypeClass.Int, TypeClass.ULInt, TypeClass.UDInt, TypeClass.UInt }},
              { TypeClass.DWord, new TypeClass[] { TypeClass.LWord }},
              { TypeClass.Word, new TypeClass[] { TypeClass.LWord, TypeClass.DWord }},
              { TypeClass.Byte, new TypeClass[] { TypeClass.LWord, TypeClass.DWord, TypeClass.Word }},
              { TypeClass.Time, new TypeClass[] { TypeClass.LTime }},
          };
          // Kept apart from the soft table built next, so changing one set of plus conversions
          // does not alter the other.
          ImplicitDataTypeConversionsPlusHardV12 = new ReadOnlyDictionary<TypeClass, TypeClass[]>(implicitDataTypeConversionsPlusHardV12);
          // Plus soft table: for every key of the hard table, each target listed there is also
          // listed here, and soft adds more, such as Int to LWord or DWord and several integer,
          // bit-string and character crossings. It also adds the keys LInt, ULInt, WChar and Char.
          // Example: Int to DWord is found here but not in the hard table.
          PEDictionary<TypeClass, TypeClass[]> implicitDataTypeConversionsPlusSoftV12 = new PEDictionary<TypeClass, TypeClass[]>
          {
              { TypeClass.Real, new TypeClass[] { TypeClass.LReal }},
              { TypeClass.LInt, new TypeClass[] { TypeClass.LReal, TypeClass.Real }},
              { TypeClass.DInt, new TypeClass[] { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.LWord }},
              { TypeClass.Int, new TypeClass[] { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.DInt, TypeClass.LWord, TypeClass.DWord }},
              { TypeClass.SInt, new TypeClass[] { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.DInt, TypeClass.Int, TypeClass.LWord, TypeClass.DWord, TypeClass.Word }},
              { TypeClass.ULInt, new TypeClass[] { TypeClass.LReal, TypeClass.Real }},
              { TypeClass.UDInt, new TypeClass[] { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.ULInt, TypeClass.LWord }},
              { TypeClass.UInt, new TypeClass[] { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.DInt, TypeClass.ULInt, TypeClass.UDInt, TypeClass.LWord, TypeClass.DWord }},
              { TypeClass.USInt, new TypeClass[] { TypeClass.LReal, TypeClass.Real, TypeClass.LInt, TypeClass.DInt, TypeClass.Int, TypeClass.ULInt, TypeClass.UDInt, TypeClass.UInt, TypeClass.LWord, TypeClass.DWord, TypeClass.Word, TypeClass.WChar }},
              { TypeClass.DWord, new TypeClass[] { TypeClass.LInt, TypeClass.ULInt, TypeClass.LWord }},
              { TypeClass.Word, new TypeClass[] { TypeClass.LInt, TypeClass.DInt, TypeClass.ULInt, TypeClass.UDInt, TypeClass.LWord, TypeClass.DWord }},
              { TypeClass.Byte, new TypeClass[] { TypeClass.LInt, TypeClass.DInt, TypeClass.Int, TypeClass.ULInt, TypeClass.UDInt, TypeClass.UInt, TypeClass.LWord, TypeClass.DWord, TypeClass.Word, TypeClass.WChar }},
              { TypeClass.Time, new TypeClass[] { TypeClass.LTime }},
              { TypeClass.WChar, new TypeClass[] { TypeClass.LInt, TypeClass.DInt, TypeClass.ULInt, TypeClass.UDInt, TypeClass.LWord, TypeClass.DWord }},
              { TypeClass.Char, new TypeClass[] { TypeClass.LInt, TypeClass.DInt, TypeClass.Int, TypeClass.ULInt, TypeClass.UDInt, TypeClass.UInt, TypeClass.LWord, TypeClass.DWord, TypeClass.Word }},
          };
          ImplicitDataTypeConversionsPlusSoftV12 = new ReadOnlyDictionary<TypeClass, TypeClass[]>(implicitDataTypeConversionsPlusSoftV12);
          // Lossy plus hard table, mostly date, time and character types. DTL and LDateAndTime
          // list each other, so that pair converts both ways, while TimeOfDay to LTimeOfDay is
          // listed in only one direction.
          PEDictionary<TypeClass, TypeClass[]> lossyImplicitDataTypeConversionsPlusHard = new PEDictionary<TypeClass, TypeClass[]> {
              { TypeClass.LDateAndTime, new TypeClass[] { TypeClass.DTL }},
              { TypeClass.DTL, new TypeClass[] { TypeClass.LDateAndTime }},
              { TypeClass.DateAndTime, new TypeClass[] { TypeClass.LDateAndTime, TypeClass.DTL }},
              { TypeClass.TimeOfDay, new TypeClass[] { TypeClass.LTimeOfDay }},
              { TypeClass.WChar, new TypeClass[] { TypeClass.WString }},
              { TypeClass.Char, new TypeClass[] { TypeClass.String }}
          };
          LossyImplicitDataTypeConversionsPlusHard = new ReadOnlyDictionary<TypeClass, TypeClass[]>(lossyImplicitDataTypeConversionsPlusHard);
          // Lossy plus soft table, the largest set with 25 keys. It covers narrowing such as LReal
          // to Real or to any integer type, signed to unsigned and back, and crossings between
          // integers, bit strings, times, dates and characters. Example: UDInt lists Time and Time
          // lists UDInt, so that pair converts both ways, whereas USInt lists only SInt.
          PEDictionary<TypeClass, TypeClass[]> lossyImplicitDataTypeConversionsPlusSoft = new PEDictionary<TypeClass, TypeClass[]> {
              { TypeClass.LReal, new TypeClass[] { TypeClass.Real, TypeClass.LInt, TypeClass.DInt, TypeClass.Int, TypeClass.SInt, TypeClass.ULInt, TypeClass.UDInt, TypeClass.UInt, TypeClass.USInt }},
              { TypeClass.Real, new TypeClass[] { TypeClass.LInt, TypeClass.DInt, TypeClass.Int, TypeClass.SInt, TypeClass.ULInt, TypeClass.UDInt, TypeClass.UInt, TypeClass.USInt }},
              { TypeClass.LInt, new TypeClass[] { TypeClass.DInt, TypeClass.Int, TypeClass.SInt, TypeClass.ULInt, TypeClass.UDInt, TypeClass.UInt, TypeClass.USInt, TypeClass.DWord, TypeClass.Word, TypeClass.Byte, TypeClass.LDateAndTime, TypeClass.LTimeOfDay, TypeClass.WChar, TypeClass.Char }},
              { TypeClass.DInt, new TypeClass[] { TypeClass.Int, TypeClass.SInt, TypeClass.ULInt, TypeClass.UDInt, TypeClass.UInt, TypeClass.USInt, TypeClass.Word, TypeClass.Byte, TypeClass.TimeOfDay, TypeClass.WChar, TypeClass.Char }},
              { TypeClass.Int, new TypeClass[] { TypeClass.SInt, TypeClass.ULInt, TypeClass.UDInt, TypeClass.UInt, TypeClass.USInt, TypeClass.Byte, TypeClass.Date, TypeClass.WChar, TypeClass.Char }},
              { TypeClass.SInt, new TypeClass[] { TypeClass.ULInt, TypeClass.UDInt, TypeClass.UInt, TypeClass.USInt, TypeClass.WChar, TypeClass.Char }},
              { TypeClass.ULInt, new TypeClass[] { TypeClass.LInt, TypeClass.DInt, TypeClass.Int, TypeClass.SInt, TypeClass.UDInt, TypeClass.UInt, TypeClass.USInt, TypeClass.DWord, TypeClass.Word, TypeClass.Byte, TypeClass.LTime, TypeClass.LDateAndTime, TypeClass.LTimeOfDay, TypeClass.WChar, TypeClass.Char }},
              { TypeClass.UDInt, new TypeClass[] { TypeClass.DInt, TypeClass.Int, TypeClass.SInt, TypeClass.UInt, TypeClass.USInt, TypeClass.Word, TypeClass.Byte, TypeClass.Time, TypeClass.TimeOfDay, TypeClass.WChar, TypeClass.Char }},
              { TypeClass.UInt, new TypeClass[] { TypeClass.Int, TypeClass.SInt, TypeClass.USInt, TypeClass.Byte, TypeClass.Char }},
              { TypeClass.USInt, new TypeClass[] { TypeClass.SInt }},
              { TypeClass.LWord, new TypeClass[] { TypeClass.DInt, TypeClass.Int, TypeClass.SInt, TypeClass.UDInt, TypeClass.UInt, TypeClass.USInt, TypeClass.DWord, TypeClass.Word, TypeClass.Byte, TypeClass.LTimeOfDay, TypeClass.WChar, TypeClass.Char }},
              { TypeClass.DWord, new TypeClass[] { TypeClass.Int, TypeClass.SInt, TypeClass.UInt, TypeClass.USInt, TypeClass.Word, TypeClass.Byte, TypeClass.TimeOfDay, TypeClass.WChar, TypeClass.Char }},
              { TypeClass.Word, new TypeClass[] { TypeClass.SInt, TypeClass.USInt, TypeClass.Byte, TypeClass.Char }},
              { TypeClass.LTime, new TypeClass[] { TypeClass.ULInt, TypeClass.Time, TypeClass.LDateAndTime, TypeClass.LTimeOfDay }},
              { TypeClass.Time, new TypeClass[] { TypeClass.UDInt, TypeClass.TimeOfDay }},
              { TypeClass.LDateAndTime, new TypeClass[] { TypeClass.LInt, TypeClass.ULInt, TypeClass.LTime, TypeClass.DTL, TypeClass.DateAndTime }},
              { TypeClass.DTL, new TypeClass[] { TypeClass.LDateAndTime, TypeClass.DateAndTime }},
              { TypeClass.DateAndTime, new TypeClass[] { TypeClass.LDateAndTime, TypeClass.DTL }},
              { TypeClass.Date, new TypeClass[] { TypeClass.Int }},
              { TypeClass.LTimeOfDay, new TypeClass[] { TypeClass.LTime, TypeClass.TimeOfDay }},
              { TypeClass.TimeOfDay, new TypeClass[] { TypeClass.Time, TypeClass.LTimeOfDay }},
              { TypeClass.WString, new TypeClass[] { TypeClass.WChar }},
              { TypeClass.String, new TypeClass[] { TypeClass.Char }},
              { TypeClass.WChar, new TypeClass[] { TypeClass.Int, TypeClass.SInt, TypeClass.USInt, TypeClass.Byte, TypeClass.WString }},
              { TypeClass.Char, new TypeClass[] { TypeClass.SInt, TypeClass.String }},
          };
          // After this assignment all seven members are set; each key appears only once in every
          // table above, so each Add call made by the initializers receives a key not yet present.
          LossyImplicitDataTypeConversionsPlusSoft = new ReadOnlyDictionary<TypeClass, TypeClass[]>(lossyImplicitDataTypeConversionsPlusSoft);
      }
  }
}
