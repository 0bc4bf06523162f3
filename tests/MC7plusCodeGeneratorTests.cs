/*
 * Checks the MC7plus code generator: the objects its factory creates, the CRC stream, the encoder
 * for timer and counter, the optimization info recorder, the optimizer's property and instruction
 * handling, and the splittable immediate long table. Job tests compare printed lines. Direct tests
 * pass null, foreign or out-of-range inputs to check which are refused.
 */
using System;
using System.IO;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.PlusOptimizer;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Start;
using Xunit;

namespace Tests
{
    public class MC7plusCodeGeneratorTests
    {
        [Fact]
        public void FactoryJobCreatesEachObjectOfTheCodeGenerator()
        {
            string result = Host.Run("mc7-factory");

            Assert.Contains("CreateOptimizationInfo: OptimizationInfo", result);
            Assert.Contains("CreateCrcStream: CrcStreamImpl", result);
            Assert.Contains("CreateMc7PlusUsedLanguageLevelDetector: LanguageLevelDetector", result);
            Assert.Contains("CreateMacCalculator: MacCalculator", result);
            Assert.Contains("key keeper: KeyKeeper", result);
        }

        [Fact]
        public void CrcJobPassesTheBytesOnAndContinuesTheCrcFromItsStartValue()
        {
            // 31 to 39 are the ASCII digits 1 to 9, and CBF43926 is the well-known CRC-32 check
            // value of '123456789'.
            Assert.Equal("9 bytes, CRC CBF43926", Host.Run("mc7-crc", "0", "313233343536373839"));
            // The CRC after the first five digits is passed back as the start value for the last
            // four, which gives the same result as one pass.
            string first = Host.Run("mc7-crc", "0", "3132333435").Substring("5 bytes, CRC ".Length);
            Assert.Equal("4 bytes, CRC CBF43926", Host.Run("mc7-crc", first, "36373839"));
            // An odd count of hex digits is refused.
            Assert.Throws<ArgumentException>(() => Host.Run("mc7-crc", "0", "31323"));
        }

        [Fact]
        public void TisJobGivesANewEncoderForTimerAndCounterOnly()
        {
            // TIMER and counter, in either case, get a new DataAddressEncoder, while a number is
            // refused.
            Assert.Equal("TIMER: DataAddressEncoder, a new encoder: True", Host.Run("mc7-tis", "TIMER"));
            Assert.StartsWith("counter:", Host.Run("mc7-tis", "counter"));
            Assert.Throws<ArgumentException>(() => Host.Run("mc7-tis", "2"));
        }

        [Fact]
        public void OptInfoJobRecordsTheExchangersCallsAndTruncatesSlotNumbersToAByte()
        {
            // Each argument becomes one recorded call, printed with its interface and member. Slot
            // 300 is kept in one byte, so it prints as 300 mod 256 = 44.
            string result = Host.Run("mc7-optinfo", "1.2.3.4", "slot:Global:Bit:300", "range:Final:Pointer:7:10:20", "sequence:2:1:9", "int:8:-3");

            Assert.Equal(string.Join(Environment.NewLine, "version 1.2.3.4", "LifeTimes.Slot Global Bit 44",
                "LifeTimes.AddressRange Final Pointer 7 10..20", "IndependentFragments.BeginSequence 2 1..9", "SingleAttributes.Int 8 = -3"), result);
            // A number in place of a lifetime name such as Global is refused.
            Assert.Throws<MC7plusException>(() => Host.Run("mc7-optinfo", "1.0.0.0", "slot:4:Bit:1"));
        }

        [Fact]
        public void OptimizeJobHandsTheInstructionsOnInOrderInTheirNativeMappingAndNamesUnknownProperties()
        {
            // Arguments with '=' set properties and the rest are instructions. Foo is reported as
            // unknown, and 1 and 68 come out in order as operators 1 and 67.
            string result = Host.Run("mc7-optimize", "Registers/Slot8=4", "x.instructions/subset=3", "Foo=1", "1", "68");

            Assert.Equal(string.Join(Environment.NewLine, "unknown property Foo", "instruction 1: operator 1", "instruction 2: operator 67"), result);
            // 456 and 457, and below -1, are instructions the optimizer refuses.
            Assert.Throws<MC7plusException>(() => Host.Run("mc7-optimize", "456", "457"));
            Assert.Throws<MC7plusException>(() => Host.Run("mc7-optimize", "-1"));
        }

        [Fact]
        public void OptimizerRefusesAHalfDbRangeAndValuesThatAreNoUInt32()
        {
            // A maximum for the dynamic DB range without its minimum is refused, and -1 overflows
            // the UInt32 a property value must fit.
            Assert.Throws<InvalidOperationException>(() => Host.Run("mc7-optimize", "DBNumberDynRange/Max=9", "1"));
            Assert.Throws<OverflowException>(() => Host.Run("mc7-optimize", "registers/pointer=-1"));
            using (var optimizer = new MC7PlusOptimizerFactory().CreateMC7PlusOptimizer())
            {
                // A null value is refused. After Dispose the input exchanger reads as null, and
                // the using block disposes the optimizer once more.
                Assert.Throws<ArgumentNullException>(() => optimizer.SetProperty("registers/slot8", null));
                optimizer.Dispose();
                Assert.Null(optimizer.GetInputExchanger());
            }
        }

        [Fact]
        public void FactoryChecksItsStreamsAndTakesOnlyItsOwnImmediateLongTable()
        {
            var factory = new Factory();

            // Null streams are refused. The writer takes only an immediate long table the factory
            // made, so ForeignTable is refused.
            Assert.Throws<ArgumentNullException>(() => factory.CreateCsiStream(null, null, null, 1, null));
            Assert.Throws<ArgumentNullException>(() => factory.CreateMC7plusBinaryWriter(new MemoryStream(), null));
            Assert.Throws<ArgumentException>(() => factory.CreateMC7plusBinaryWriter(new MemoryStream(), new ForeignTable()));
        }

        [Fact]
        public void SplitTableKeepsInTheHeadWhatWasWrittenBeforeTheSplitWhenAConstantIsReused()
        {
            // Adding 1,2,3,4 a second time returns offset 0, reusing the first entry. After Split,
            // the head part holds the eight bytes written before it and the tail part only 9.
            var table = new Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.SplittableImmediateLongTable(new Factory().CreateImmediateLongTable());
            table.Add(new byte[] { 1, 2, 3, 4 }, 1);
            table.Add(new byte[] { 5, 6, 7, 8 }, 1);
            Assert.Equal(0u, table.Add(new byte[] { 1, 2, 3, 4 }, 1));
            table.Split();
            table.Add(new byte[] { 9 }, 1);
            var whole = new MemoryStream();
            table.Write(whole);

            var parts = new System.Collections.Generic.List<byte[]>(table.GetParts(whole.ToArray()));

            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, parts[0]);
            Assert.Equal(new byte[] { 9 }, parts[1]);
        }

        /// <summary>
        /// A table with no storage, used only to be refused by the factory.
        /// </summary>
        class ForeignTable : IImmediateLongTable
        {
            public uint Add(byte[] arr, byte alignment) => 0;

            public void SetSearchPoint()
            {
            }

            public void Write(Stream output)
            {
            }
        }
    }
}
