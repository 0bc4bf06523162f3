/*
 * Checks value formatting, operand reading, the constant-parse job, name constraints and device
 * changes. The value-format job takes a type name and hexadecimal bytes, then prints the size, the
 * default format and one line per format. OperandTypeReader is driven directly over a big-endian
 * byte buffer. The remaining jobs are compared by the lines they print.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.ValueFormatting;
using Siemens.Welrator.PlcLanguages.TypeSystem;
using Start;
using Xunit;

namespace Tests
{
    public class LangValuesTests
    {
        [Fact]
        public void ValueFormatJobShowsTheValueInEachFormatOfItsTypeDefaultFirst()
        {
            // FFFFFFFE as the 4-byte DInt is -2 signed. The hex and binary forms group digits by
            // four with underscores.
            string result = Host.Run("value-format", "DInt", "FFFFFFFE");

            Assert.StartsWith("DInt, 4 byte(s), default format Signed", result);
            Assert.Contains("  Signed: -2", result);
            Assert.Contains("  HEX: 16#FFFF_FFFE", result);
            Assert.Contains("  Bin: 2#1111_1111_1111_1111_1111_1111_1111_1110", result);
        }

        [Fact]
        public void SignedTypesAreShownSignedAndUnsignedTypesUnsignedInDecimal()
        {
            // The same bytes as UDInt read 4294967294, grouped by three. 8000 as Int is -32768,
            // and F6 as SInt is 246 - 256 = -10.
            Assert.Contains("  Dec: 4_294_967_294", Host.Run("value-format", "UDInt", "FFFFFFFE"));
            Assert.Contains("  Signed: -32768", Host.Run("value-format", "Int", "8000"));
            Assert.Contains("  Signed: -10", Host.Run("value-format", "SInt", "F6"));
        }

        [Fact]
        public void TimeAndRealValuesAreShownInTheirOwnNotation()
        {
            // 000003E8 is 1000, shown as T#1S. 3FC00000 is the IEEE 754 single-precision value
            // 1.5.
            Assert.Contains("  TIME: T#1S", Host.Run("value-format", "Time", "000003E8"));
            Assert.Contains("  RealNumber: 1.5", Host.Run("value-format", "Real", "3FC00000"));
        }

        [Fact]
        public void ValueWithTooFewBytesForItsTypeIsShownInHexInEveryFormat()
        {
            // One byte is too few for the two-byte Int, so every format falls back to 16#12.
            string result = Host.Run("value-format", "Int", "12");

            Assert.Contains("  Signed: 16#12", result);
            Assert.Contains("  Bin: 16#12", result);
        }

        [Fact]
        public void OperandTypeReaderReadsAPointersAddressAndADateInTheControllersOrder()
        {
            // The first six bytes are the pointer: DB number 0x000A (10), then the 32-bit value
            // 0x84000010. The date and the int then take two bytes each, giving 5 and 7 read
            // big-endian.
            var reader = new OperandTypeReader(new ByteBufferValueReader(new byte[] { 0x00, 0x0A, 0x84, 0x00, 0x00, 0x10, 0x00, 0x05, 0x00, 0x07 }, Endianness.BigEndian));

            S7Pointer pointer = reader.ReadPointer();
            Assert.Equal("10 84000010", $"{pointer.DbNumber} {pointer.Ptr:X8}");
            Assert.Equal(5, reader.Read<int>(TypeClass.DATE));
            Assert.Equal(7, reader.ReadInt());
        }

        [Fact]
        public void ConstantParseJobMakesTheStlParserAndStopsAtItsGrammarEngine()
        {
            // The lexer's tables are there; the grammar engine stands in, and the parser's cleanup fails on the stacks it never set up.
            Assert.Equal("18: refused (NullReferenceException: Object reference not set to an instance of an object)", Host.Run("constant-parse", "TIA", "Int", "18"));
        }

        [Fact]
        public void NameConstraintsJobChecksTheNamespaceAndEachName()
        {
            // The empty last argument is an empty name, reported by its length rule with nothing
            // before the colon.
            string result = Host.Run("name-constraints", "Plant.Line", "Motor_1", "Bad\"Name", "");

            Assert.Contains("namespace 'Plant.Line': valid", result);
            Assert.Contains("Motor_1: valid", result);
            Assert.Contains("Bad\"Name: InvalidCharacterInEntityName (IllegalCharacterInName)", result);
            Assert.Contains(": Length (Error): The name is empty.", result);
        }

        [Fact]
        public void NameConstraintsJobTellsTheLanguagesKeywordsRestrictedInAnyCase()
        {
            // "-" is printed as an empty namespace. Keywords match in any case, so end_if and BOOL
            // are both restricted.
            Assert.Equal(string.Join(Environment.NewLine, "namespace '': valid", "end_if: valid; restricted", "BOOL: valid; restricted", "Motor: valid; not restricted"),
                Host.Run("name-constraints", "-", "end_if", "BOOL", "Motor"));
        }

        [Fact]
        public void NamespacePartThatIsNoIdentifierIsRefused()
        {
            // A namespace part that begins with a digit is no identifier.
            Assert.StartsWith("namespace 'Plant.1Line': InvalidCharacterInNameSpace (NamespaceViolation)", Host.Run("name-constraints", "Plant.1Line", "Motor"));
        }

        [Fact]
        public void DeviceChangesJobMovesTheCountOfEachExchangedWatchedControllerOnly()
        {
            // The first argument lists the watched controllers and the second the exchanges in
            // order. A, exchanged twice, moves by 2, and B, never exchanged, moves by 0. C is not
            // watched and is only reported as exchanged.
            string result = Host.Run("device-changes", "A,B", "A,C,A");

            Assert.Contains("A: count moved by 2", result);
            Assert.Contains("B: count moved by 0", result);
            Assert.Contains("C exchanged", result);
        }

        [Fact]
        public void ExchangeOfAnObjectThatIsNoControllerIsRefused()
        {
            // The exchange of ~X is refused, and A's count stays where it was.
            string result = Host.Run("device-changes", "A", "~X");

            Assert.StartsWith("~X refused: This argument must be a controller or cardreader target", result);
            Assert.Contains("A: count moved by 0", result);
        }
    }
}
