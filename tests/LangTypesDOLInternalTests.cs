/*
 * Checks the type system's parsing helpers: array declarations, array dimension bounds, string
 * type names and their length limits, runtime ids and hardware type chains. Jobs run through
 * Host.Run are compared by their printed lines. The helpers are also called directly for edge
 * cases, such as a rejected dimension, a constant bound or an id that cannot be decoded.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Start;
using Xunit;

namespace Tests
{
    public class LangTypesDOLInternalTests
    {
        [Fact]
        public void ArrayParseJobReadsDimensionsAndElementType()
        {
            string result = Host.Run("array-parse", "ref_to array[0..3, *] of int");

            // The array part is normalised to REF_TO Array while the element type keeps the
            // input's case. Bounds 0..3 give 4 elements (3 - 0 + 1), and '*' is a dynamic
            // dimension.
            Assert.Equal(string.Join(Environment.NewLine, "array part: REF_TO Array[0..3, *] of ", "element type: int",
                "dimension 0..3: 4 elements", "dimension *: dynamic"), result);
            // Bounds named by constants are kept as text, with no element count.
            Assert.Contains("dimension #LOW..\"C\".MAX: bounds are constants", Host.Run("array-parse", "Array[#LOW..\"C\".MAX] of Bool"));
        }

        [Fact]
        public void ArrayParserRejectsABadDimensionAndClearsTheArrayPart()
        {
            string input = "array[1..x y] of int";

            // '1..x y' is no valid dimension, so ParseArray returns null and clears the array
            // part, even though the text starts like an array.
            Assert.Null(ArrayParser.ParseArray(ref input, out string arrayPart));
            Assert.Equal("", arrayPart);
            // A missing closing bracket makes the job report the text as no array declaration.
            Assert.Equal("not an array declaration: array[0..3 of int", Host.Run("array-parse", "array[0..3 of int"));
        }

        [Fact]
        public void ArrayDimensionRefusesEmptyBoundsAndReadsConstantsOnlyAsText()
        {
            // An empty lower bound is refused when the dimension is made.
            Assert.Throws<ArgumentNullException>(() => new ArrayDimension("", "3"));
            var dimension = new ArrayDimension("#LOW", "3");
            // A constant bound is kept, but reading it as a number throws; the numeric upper bound
            // reads as 3.
            Assert.Throws<FormatException>(() => dimension.LowerBound);
            Assert.Equal(3, dimension.UpperBound);
        }

        [Fact]
        public void StringTypeJobReadsKindAndLengthWithinTheLimits()
        {
            // The limits are 254 for String and 16382 for WString, and a space before the bracket
            // is accepted. 255 is past the String limit. A name without a length gives 'length
            // unknown', and an unknown suffix gives no string type.
            Assert.Equal(string.Join(Environment.NewLine, "WString [16382]: WString, length 16382", "string: String, length unknown",
                "String[254]: String, length 254", "String[255]: no string type", "Stringx: no string type"),
                Host.Run("string-type", "WString [16382]", "string", "String[254]", "String[255]", "Stringx"));
            // 16383 is one past the WString limit, and text after the closing bracket makes the
            // name unreadable.
            Assert.Equal(StringKind.None, SplStringTypeUtilities.Instance.TryExtractStringDataFromName("WString[16383]").Kind);
            Assert.Equal(StringKind.None, SplStringTypeUtilities.Instance.TryExtractStringDataFromName("String[10]abc").Kind);
        }

        [Fact]
        public void RidJobDecodesIdsAndMakesThemForBlocks()
        {
            // The id made for function block 12 with struct index 3 is printed with its decoded
            // fields, then the block class read back from it.
            Assert.StartsWith("0x9303000C: valid, UserDefined, ANY, modifier None" + Environment.NewLine +
                "block number 12, struct index 3, string length -1" + Environment.NewLine + "block class FunctionBlock",
                Host.Run("rid", "FunctionBlock", "12", "3"));
            // Applying the ReferenceToArray modifier to 0x02000005 shows the referenced type with
            // the Array modifier.
            Assert.Contains("referenced type: 0x02010005 (Simple, DINT, modifier Array)", Host.Run("rid", "0x02000005", "ReferenceToArray"));
        }

        [Fact]
        public void RidRulesForStringsLibraryBlocksAndModifiers()
        {
            // The last two ids are used only as ones that GetBlockClass and ResetModifier refuse.
            Assert.Equal(TypeClass.STRING, new RId(0x020A00FE).TypeClass);
            Assert.False(new RId(0x020A00FF).IsValid);
            Assert.Equal(0u, (uint)new RId(BlockClass.OrganizationBlock, 0, 1, isLibBlock: true));
            Assert.Throws<InvalidOperationException>(() => new RId(0x02000005).GetBlockClass());
            Assert.Throws<TypeSystemException>(() => RId.ResetModifier(new RId(0x03290000)));
        }

        [Fact]
        public void HwTypeJobWalksBaseTypesAndAliases()
        {
            // Hw_Io's base types run up to UInt, and the job lists the types it reports as
            // aliases.
            Assert.Equal(string.Join(Environment.NewLine, "base types: Hw_Io, Hw_Any, UInt (base UInt)",
                "aliases: Hw_Any, Hw_Module, Hw_SubModule, Hw_Hsc, Hw_Pwm, Hw_Pto, Hw_Interface, Hw_IePort, Hw_DpMaster, Hw_IoController",
                "kind: hardware operand; compatible unordered type UnknownOrVariable"), Host.Run("hw-type", "Hw_Io"));
            Assert.EndsWith("kind: numerical, signed; compatible unordered type Byte", Host.Run("hw-type", "SInt"));
        }

        [Fact]
        public void HardwareTypesDeriveOnlyAlongTheirChain()
        {
            // Event_HwInt derives from DWord, but Hw_Hsc is not under Hw_Device, and DWord has no
            // alias types.
            Assert.True(TypeClass.Event_HwInt.IsDerivedFrom(TypeClass.DWord));
            Assert.False(TypeClass.Hw_Hsc.IsDerivedFrom(TypeClass.Hw_Device));
            Assert.Empty(HWOperandTypeMapping.RetrieveAliasTypes(TypeClass.DWord));
        }
    }
}
