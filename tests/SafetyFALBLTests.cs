/*
 * Drives the fal-record and fal-parse jobs, which build command records or read answer records
 * given as hex words, and compares the bytes or text they print. The cases cover the command
 * version carried in each record, header and block-length checks, the sign-of-life limit and
 * comparisons of parsed values with planned ones. Refusals come out of Host.Run as FAL_Exception
 * or ArgumentException.
 */
using System;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using Start;
using Xunit;

namespace Tests
{
    public class SafetyFALBLTests
    {
        const string Serial = "SVPL1234567890AB";
        const string SerialHex = "53 56 50 4C 31 32 33 34 35 36 37 38 39 30 41 42";

        [Fact]
        public void RecordJobBuildsTheCommandRecordOfTheVersion()
        {
            // Numbers appear big-endian: command version 0x300 as "03 00", 1 and 100 as "00 01 00
            // 64", and the 64-bit value as its eight bytes in order.
            Assert.Equal("index 242: 1F 1F 00 2C 03 00 " + SerialHex + " 03 04 02 00 00 00 00 00 00 01 00 64 11 22 33 44 55 66 77 88 00 00 00 00 00 07",
                Host.Run("fal-record", "setvalid", "0x300", Serial, "1", "100", "3", "7", "2", "4", "0x1122334455667788"));
            // A cancel takes no serial or other values, so its record is six bytes long.
            Assert.Equal("index 242: FE FE 00 02 01 00", Host.Run("fal-record", "cancel", "0x100"));
        }

        [Fact]
        public void ParseJobReadsTheModuleStatusOfItsVersion()
        {
            Assert.Equal("OnlineOfflineDifferenceOfPluggedModules, command version 0x200, session 7",
                Host.Run("fal-parse", "moduleinfo", "9898 0006 0200 00000007"));
            // Version 1 knows no online/offline difference; an unknown version is refused.
            Assert.Throws<FAL_Exception>(() => Host.Run("fal-parse", "moduleinfo", "9898 0006 0100 00000007"));
            Assert.Throws<FAL_Exception>(() => Host.Run("fal-parse", "moduleinfo", "0101 0006 0400 00000007"));
            // A record of an odd number of hex digits is refused, not cut.
            Assert.Throws<ArgumentException>(() => Host.Run("fal-parse", "moduleinfo", "9898 0006 0200 0000007"));
        }

        [Fact]
        public void StartTimerRecordMustFitTheBlockLengthOfItsHeader()
        {
            Assert.Equal("index 242: D1 10 00 20 02 00 " + SerialHex + " 00 00 00 00 00 00 00 01 00 64 00 00 00 07",
                Host.Run("fal-record", "starttimer", "0x200", Serial, "1", "100", "7", "0"));
            // A five-character serial no longer fits the block length stated in the header, so the
            // record is refused with this message.
            var e = Assert.Throws<FAL_Exception>(() => Host.Run("fal-record", "starttimer", "0x200", "SHORT", "1", "100", "7", "0"));
            Assert.Equal("size of header is incorrect", e.Message);
        }

        [Fact]
        public void SignOfLifeOverItsMaximumRequestsTermination()
        {
            // 65000 appears as FD E8 and is still accepted; 65001 is past the maximum, so the job
            // prints the termination request instead of a record.
            Assert.StartsWith("index 242: 98 A8 00 1D 01 00 FD E8 ", Host.Run("fal-record", "ledflash", "0x100", Serial, "1", "100", "3", "65000", "7", "0", "0", "0"));
            Assert.Equal("termination requested: sign of life exceeded maximum value",
                Host.Run("fal-record", "ledflash", "0x100", Serial, "1", "100", "3", "65001", "7", "0", "0", "0"));
        }

        [Fact]
        public void IdentificationRecordNeedsItsWholeHeader()
        {
            string rest = " " + new string('0', 44) + " " + SerialHex.Replace(" ", "") + " " + new string('0', 32);
            Assert.Equal("serial number '" + Serial + "'", Host.Run("fal-parse", "ium0", "0020 0038 0100" + rest));
            // The same bytes with 0039 in place of 0038 in the second header word are refused.
            Assert.Throws<FAL_Exception>(() => Host.Run("fal-parse", "ium0", "0020 0039 0100" + rest));
            // A lone header word fails with an ArgumentException or a subtype of it.
            Assert.ThrowsAny<ArgumentException>(() => Host.Run("fal-parse", "ium0", "0020"));
        }

        [Fact]
        public void ParameterComparisonFindsTheCrcBehindTheFlaggedFields()
        {
            // Source 0x0001 and destination 0x0065 (101) against the planned 1 and 100 differ only
            // in the destination, and the CRC 0x1234 matches.
            Assert.Equal("source 1/1, destination 101/100, F-par CRC 0x1234/0x1234: addresses different, CRC same",
                Host.Run("fal-parse", "fparam", "0010 0001 0065 0096 0000 1234", "1", "100", "0x1234"));
            Assert.Equal("F-base ID 0x1122334455667788/0x1122334455667788, CRC 0xABCD/0xABCE: ID same, CRC different",
                Host.Run("fal-parse", "fbaseid", "1122334455667788 0000ABCD", "0x1122334455667788", "0xABCE"));
            Assert.Throws<FAL_Exception>(() => Host.Run("fal-parse", "fbaseid", "1122334455667788", "0", "0"));
        }
    }
}
