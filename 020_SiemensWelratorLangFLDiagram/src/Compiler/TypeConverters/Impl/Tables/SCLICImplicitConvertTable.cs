/*
 * Builds, once, a two-level lookup of implicit conversions keyed first by source type and then by
 * target type. It starts from the ImplicitConvertTable table and adds cells for bit-string, BCD
 * and time types. CreateConvertersByTypes copies the base table when it is read-only, fills cells
 * through ImplicitConvertTable.MakeCastTableEntry, and creates the BCD32 and BCD16 rows itself
 * when they are missing. It then wraps every still-writable row, and the outer map, in
 * ReadOnlyDictionary. The result is stored in a static field during type initialization, and
 * GetTable hands that same instance to every caller. Each cell holds a ConvertiblePairFactory
 * whose delegate, given an IIdentInfo and an IIdentFactoryExtensions, builds a new pair object
 * around a fresh ConvertiblePairDependency.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Model;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Tables
{
    /// <summary>
    /// Ready constructed compiler table of implicit conversions, built on top of ImplicitConvertTable.
    /// </summary>
    internal static class SCLICImplicitConvertTable
    {
        /// <summary>
        /// Returns the single table built at type initialization, so repeated calls give the same
        /// object. Callers look up the row by source type and then the cell by target type. Because
        /// the outer map is wrapped at the end of construction, writes through the returned
        /// IDictionary interface throw NotSupportedException, and so do writes to any row that was
        /// wrapped.
        /// </summary>
        public static IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> GetTable()
        {
            return s_BRIVOBEXConvertersByTypes;
        }

        /// <summary>
        /// A static readonly initializer runs CreateConvertersByTypes exactly once, on first use of
        /// the class. An exception thrown while building the table would reach callers as a
        /// TypeInitializationException and not as the original error.
        /// </summary>
        private static readonly IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> s_BRIVOBEXConvertersByTypes = CreateConvertersByTypes();

        /// <summary>
        /// Forwards to ImplicitConvertTable.MakeCastTableEntry, so every cell added here follows
        /// the same insertion rules as the base table, including how an already present row or cell
        /// is handled.
        /// </summary>
        private static void MakeCastTableEntry(TypeClass rowType, TypeClass columnType, ConvertiblePairFactory newPair, IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> ConvertersByTypes)
        {
            ImplicitConvertTable.MakeCastTableEntry(rowType, columnType, newPair, ConvertersByTypes);
        }

        private static IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> CreateConvertersByTypes()
        {
            // The base table is the starting point; the entries below extend it or overlay it, and
            // they do not replace it wholesale.
            var ConvertersByTypes = ImplicitConvertTable.GetTable();
            // Adding a row or cell to a read-only IDictionary throws NotSupportedException. A
            // ReadOnlyDictionary reports IsReadOnly as true, which is what triggers the copy.
            if (ConvertersByTypes.IsReadOnly)
            {
                // The Dictionary copy constructor copies only the outer map. The row values are
                // the same inner dictionary references that the base table holds, so this copy is
                // shallow.
                ConvertersByTypes = new Dictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>>(ConvertersByTypes);
            }

            // A real number converted to a bit string is described by the unsigned integer of the
            // same width: LWord as ULInt, DWord as UDInt, Word as UInt and Byte as USInt. All of
            // these cells are marked can-fail; for example, LReal 300.0 to Byte exceeds the USInt
            // maximum of 255.
            MakeCastTableEntry(TypeClass.LReal, TypeClass.LWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.LReal, TypeClass.ULInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.LReal, TypeClass.DWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.LReal, TypeClass.UDInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.LReal, TypeClass.Word, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.LReal, TypeClass.UInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.LReal, TypeClass.Byte, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.LReal, TypeClass.USInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Real, TypeClass.LWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.Real, TypeClass.ULInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Real, TypeClass.DWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.Real, TypeClass.UDInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Real, TypeClass.Word, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.Real, TypeClass.UInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Real, TypeClass.Byte, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.Real, TypeClass.USInt);
            }), ConvertersByTypes);
            // For signed integer sources, every bit-string target is reached through an unsigned
            // type, so negative inputs have no value there. For example, LInt -1 to LWord has no
            // ULInt result, which is why these cells are marked can-fail.
            MakeCastTableEntry(TypeClass.LInt, TypeClass.LWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.LInt, TypeClass.ULInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.LInt, TypeClass.DWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.LInt, TypeClass.UDInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.LInt, TypeClass.Word, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.LInt, TypeClass.UInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.LInt, TypeClass.Byte, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.LInt, TypeClass.USInt);
            }), ConvertersByTypes);
            // DInt to LWord is still can-fail even though the target is wider: DInt -5 fits the
            // 64-bit width but not the unsigned ULInt range.
            MakeCastTableEntry(TypeClass.DInt, TypeClass.LWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.DInt, TypeClass.ULInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.DInt, TypeClass.DWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.DInt, TypeClass.UDInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.DInt, TypeClass.Word, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.DInt, TypeClass.UInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.DInt, TypeClass.Byte, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.DInt, TypeClass.USInt);
            }), ConvertersByTypes);
            // DInt to BCD32 is described here as DInt to UDInt, which can fail. The same cell is
            // passed a different factory further down, so the one the table finally holds depends
            // on how MakeCastTableEntry treats an existing cell.
            MakeCastTableEntry(TypeClass.DInt, TypeClass.BCD32, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.DInt, TypeClass.UDInt);
            }), ConvertersByTypes);
            // Int follows the DInt pattern. For example, Int -1 to Word through UInt falls outside
            // 0..65535, so the cell is marked can-fail.
            MakeCastTableEntry(TypeClass.Int, TypeClass.LWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.Int, TypeClass.ULInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Int, TypeClass.DWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.Int, TypeClass.UDInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Int, TypeClass.Word, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.Int, TypeClass.UInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Int, TypeClass.Byte, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.Int, TypeClass.USInt);
            }), ConvertersByTypes);
            // The BCD columns are described by unsigned types: BCD16 as UInt and BCD32 as UDInt.
            // Int to BCD16 is also passed a second factory further down, as with DInt to BCD32.
            MakeCastTableEntry(TypeClass.Int, TypeClass.BCD16, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.Int, TypeClass.UInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Int, TypeClass.BCD32, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.Int, TypeClass.UDInt);
            }), ConvertersByTypes);
            // UInt to BCD32 through UDInt cannot fail, because the UInt maximum of 65535 fits
            // inside the 32-bit unsigned range.
            MakeCastTableEntry(TypeClass.UInt, TypeClass.BCD32, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.UInt, TypeClass.UDInt);
            }), ConvertersByTypes);
            // SInt rows mirror the Int rows, including both BCD columns. A negative SInt such as
            // -128 has no unsigned value, so all of them are marked can-fail.
            MakeCastTableEntry(TypeClass.SInt, TypeClass.LWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.SInt, TypeClass.ULInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.SInt, TypeClass.DWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.SInt, TypeClass.UDInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.SInt, TypeClass.Word, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.SInt, TypeClass.UInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.SInt, TypeClass.Byte, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.SInt, TypeClass.USInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.SInt, TypeClass.BCD16, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.SInt, TypeClass.UInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.SInt, TypeClass.BCD32, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.SInt, TypeClass.UDInt);
            }), ConvertersByTypes);
            // USInt to the BCD columns cannot fail, because 0..255 fits both UInt and UDInt.
            MakeCastTableEntry(TypeClass.USInt, TypeClass.BCD16, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.USInt, TypeClass.UInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.USInt, TypeClass.BCD32, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.USInt, TypeClass.UDInt);
            }), ConvertersByTypes);
            // Bit-string sources are read as the unsigned integer of the same width, here ULInt.
            // Conversions to real types are marked cannot-fail, since every ULInt value has some
            // LReal or Real value.
            MakeCastTableEntry(TypeClass.LWord, TypeClass.LReal, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.ULInt, TypeClass.LReal);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.LWord, TypeClass.Real, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.ULInt, TypeClass.Real);
            }), ConvertersByTypes);
            // ULInt to signed 64-bit can fail: values above 9223372036854775807 do not fit LInt.
            // The narrower DInt, Int and SInt targets fail even sooner.
            MakeCastTableEntry(TypeClass.LWord, TypeClass.LInt, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.ULInt, TypeClass.LInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.LWord, TypeClass.DInt, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.ULInt, TypeClass.DInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.LWord, TypeClass.Int, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.ULInt, TypeClass.Int);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.LWord, TypeClass.SInt, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.ULInt, TypeClass.SInt);
            }), ConvertersByTypes);
            // LTime and LDT targets are described by their LInt representation, so these cells
            // reuse the ULInt to LInt can-fail check.
            MakeCastTableEntry(TypeClass.LWord, TypeClass.LTime, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.ULInt, TypeClass.LInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.LWord, TypeClass.LDT, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.ULInt, TypeClass.LInt);
            }), ConvertersByTypes);
            // UDInt into LReal, Real or LInt is marked cannot-fail. The UDInt maximum of
            // 4294967295 fits LInt, so the 64-bit signed target needs no range check.
            MakeCastTableEntry(TypeClass.DWord, TypeClass.LReal, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.UDInt, TypeClass.LReal);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.DWord, TypeClass.Real, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.UDInt, TypeClass.Real);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.DWord, TypeClass.LInt, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.UDInt, TypeClass.LInt);
            }), ConvertersByTypes);
            // UDInt to DInt can fail: 3000000000 exceeds the DInt maximum of 2147483647. Int and
            // SInt are narrower still.
            MakeCastTableEntry(TypeClass.DWord, TypeClass.DInt, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.UDInt, TypeClass.DInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.DWord, TypeClass.Int, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.UDInt, TypeClass.Int);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.DWord, TypeClass.SInt, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.UDInt, TypeClass.SInt);
            }), ConvertersByTypes);
            // Time is described by its DInt representation, so DWord to Time uses the same UDInt
            // to DInt range check as DWord to DInt.
            MakeCastTableEntry(TypeClass.DWord, TypeClass.Time, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.UDInt, TypeClass.DInt);
            }), ConvertersByTypes);
            // The largest UInt value, 65535, fits in Real, LReal, DInt and LInt, so these Word
            // cells are marked cannot-fail.
            MakeCastTableEntry(TypeClass.Word, TypeClass.LReal, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.UInt, TypeClass.LReal);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Word, TypeClass.Real, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.UInt, TypeClass.Real);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Word, TypeClass.LInt, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.UInt, TypeClass.LInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Word, TypeClass.DInt, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.UInt, TypeClass.DInt);
            }), ConvertersByTypes);
            // UInt to Int can fail: Word 40000 exceeds the Int maximum of 32767. SInt, with a
            // maximum of 127, fails even sooner.
            MakeCastTableEntry(TypeClass.Word, TypeClass.Int, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.UInt, TypeClass.Int);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Word, TypeClass.SInt, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.UInt, TypeClass.SInt);
            }), ConvertersByTypes);
            // Word to BCD32 goes through UInt to UDInt, which widens, so the cell is marked
            // cannot-fail.
            MakeCastTableEntry(TypeClass.Word, TypeClass.BCD32, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.UInt, TypeClass.UDInt);
            }), ConvertersByTypes);
            // Byte is read as USInt. Its maximum of 255 fits LReal, Real, LInt, DInt and Int, so
            // these cells are marked cannot-fail.
            MakeCastTableEntry(TypeClass.Byte, TypeClass.LReal, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.USInt, TypeClass.LReal);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Byte, TypeClass.Real, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.USInt, TypeClass.Real);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Byte, TypeClass.LInt, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.USInt, TypeClass.LInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Byte, TypeClass.DInt, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.USInt, TypeClass.DInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Byte, TypeClass.Int, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.USInt, TypeClass.Int);
            }), ConvertersByTypes);
            // USInt to SInt is the only Byte cell marked can-fail: Byte 200 exceeds the SInt
            // maximum of 127.
            MakeCastTableEntry(TypeClass.Byte, TypeClass.SInt, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.USInt, TypeClass.SInt);
            }), ConvertersByTypes);
            // Byte to the BCD columns widens USInt to UInt or UDInt, so both cells are marked
            // cannot-fail.
            MakeCastTableEntry(TypeClass.Byte, TypeClass.BCD16, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.USInt, TypeClass.UInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.Byte, TypeClass.BCD32, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.USInt, TypeClass.UDInt);
            }), ConvertersByTypes);
            // LTime and LDT are read as their LInt representation and LWord as ULInt. A negative
            // duration or timestamp value has no ULInt value, so the cell is marked can-fail.
            MakeCastTableEntry(TypeClass.LTime, TypeClass.LWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.LInt, TypeClass.ULInt);
            }), ConvertersByTypes);
            // Time to DWord is the reverse of DWord to Time: DInt to UDInt, which can fail for
            // negative values.
            MakeCastTableEntry(TypeClass.Time, TypeClass.DWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.DInt, TypeClass.UDInt);
            }), ConvertersByTypes);
            MakeCastTableEntry(TypeClass.LDT, TypeClass.LWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCanFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.LInt, TypeClass.ULInt);
            }), ConvertersByTypes);

            // The calls above only name BCD32 as a column, and column calls never create a BCD32
            // row key. Whether the row exists here therefore depends on the base table. Both
            // branches end with the same two cells in the BCD32 row.
            if (ConvertersByTypes.ContainsKey(TypeClass.BCD32))
            {
                // Unlike the column-side BCD cells above, which use UDInt, this cell passes BCD32
                // itself as the source type.
                MakeCastTableEntry(TypeClass.BCD32, TypeClass.DInt, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
                {
                    return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.BCD32, TypeClass.DInt);
                }), ConvertersByTypes);
                // BCD32 to DWord uses MoveCastPair and passes DWord as both types, so no numeric
                // source type is named for this cell.
                MakeCastTableEntry(TypeClass.BCD32, TypeClass.DWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
                {
                    return new MoveCastPair(NewContainer(identInfo, identFactoryEx), TypeClass.DWord, TypeClass.DWord);
                }), ConvertersByTypes);
            }
            else
            {
                // The missing row is built locally as a writable Dictionary. It becomes read-only
                // in the wrapping loop below, like every other writable row.
                var newConverterDict = new Dictionary<TypeClass, ConvertiblePairFactory>();
                newConverterDict.Add(TypeClass.DInt, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
                {
                    return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.BCD32, TypeClass.DInt);
                }));
                newConverterDict.Add(TypeClass.DWord, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
                {
                    return new MoveCastPair(NewContainer(identInfo, identFactoryEx), TypeClass.DWord, TypeClass.DWord);
                }));
                // Add throws ArgumentException when the key is already present, but the
                // ContainsKey test above rules that case out here.
                ConvertersByTypes.Add(TypeClass.BCD32, newConverterDict);
            }

            // BCD16 is handled in the same way as BCD32, with Int and Word as its targets.
            if (ConvertersByTypes.ContainsKey(TypeClass.BCD16))
            {
                MakeCastTableEntry(TypeClass.BCD16, TypeClass.Int, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
                {
                    return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.BCD16, TypeClass.Int);
                }), ConvertersByTypes);
                MakeCastTableEntry(TypeClass.BCD16, TypeClass.Word, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
                {
                    return new MoveCastPair(NewContainer(identInfo, identFactoryEx), TypeClass.Word, TypeClass.Word);
                }), ConvertersByTypes);
            }
            else
            {
                // This row is also a plain Dictionary that the loop below wraps.
                var newConverterDict = new Dictionary<TypeClass, ConvertiblePairFactory>();
                newConverterDict.Add(TypeClass.Int, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
                {
                    return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.BCD16, TypeClass.Int);
                }));
                newConverterDict.Add(TypeClass.Word, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
                {
                    return new MoveCastPair(NewContainer(identInfo, identFactoryEx), TypeClass.Word, TypeClass.Word);
                }));
                ConvertersByTypes.Add(TypeClass.BCD16, newConverterDict);
            }

            // This second call for the DInt and BCD32 cell passes a factory marked cannot-fail
            // that names BCD32 as the target type. The earlier call passed a can-fail factory to
            // UDInt.
            MakeCastTableEntry(TypeClass.DInt, TypeClass.BCD32, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.DInt, TypeClass.BCD32);
            }), ConvertersByTypes);
            // Int to BCD16 likewise gets a cannot-fail factory naming BCD16, after the earlier
            // can-fail factory to UInt.
            MakeCastTableEntry(TypeClass.Int, TypeClass.BCD16, new ConvertiblePairFactory(delegate(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
            {
                return new ConvertCannotFailPair(NewContainer(identInfo, identFactoryEx), TypeClass.Int, TypeClass.BCD16);
            }), ConvertersByTypes);

            // The keys are copied to a list first, so the loop does not enumerate the same map
            // that it writes rows back into.
            foreach (var rowNode in ConvertersByTypes.Keys.ToList<TypeClass>())
            {
                var dict = ConvertersByTypes[rowNode];
                // A Dictionary reports IsReadOnly as false through IDictionary, so it gets
                // wrapped. Rows that are already read-only, such as rows from the base table, are
                // left as they are.
                if (!dict.IsReadOnly)
                {
                    // ReadOnlyDictionary wraps the same row dictionary without copying it, so the
                    // row can no longer be changed through this table.
                    ConvertersByTypes[rowNode] = new System.Collections.ObjectModel.ReadOnlyDictionary<TypeClass, ConvertiblePairFactory>(dict);
                }
            }

            // When the base table was read-only, ConvertersByTypes is the writable copy made at
            // the start, and it is wrapped here. Callers of GetTable then cannot add or replace
            // rows.
            if (!ConvertersByTypes.IsReadOnly)
            {
                ConvertersByTypes = new System.Collections.ObjectModel.ReadOnlyDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>>(ConvertersByTypes);
            }
            // This is the value stored in the static field and returned by every GetTable call.
            return ConvertersByTypes;
        }

        /// <summary>
        /// Every factory call builds a new dependency container from its two arguments, so no two
        /// pair objects share one.
        /// </summary>
        private static ConvertiblePairDependency NewContainer(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx)
        {
            return new ConvertiblePairDependency(identInfo, identFactoryEx);
        }
    }
}
