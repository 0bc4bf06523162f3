/*
 * Runs the fal- jobs that work through the wrapper layer: creating the bus master and module
 * wrappers, reading a module's status, comparing a module with its planned values, and flashing or
 * terminating a module cyclically. Range errors in the wrappers come out as
 * F_AL_Wrapper_Exception, and record errors as FAL_Exception.
 */
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using Siemens.Welrator.Safety.FAL.CLR;
using Start;
using Xunit;

namespace Tests
{
    public class SafetyFALCLRTests
    {
        const string Serial = "SVPL1234567890AB";

        [Fact]
        public void WrappersJobCreatesTheBusMasterAndModuleWrappersInRange()
        {
            Assert.Equal("bus master: BackplaneBusMaster_Wrapper, BackplaneBusMasterInformation_Wrapper with serial number '" + Serial + "'\nmodule: Module_Wrapper",
                Host.Run("fal-wrappers", Serial, "3", "1", "100").Replace("\r", ""));
            // 256 as the second argument is out of range, while 3 is accepted.
            var e = Assert.Throws<F_AL_Wrapper_Exception>(() => Host.Run("fal-wrappers", Serial, "256", "1", "100"));
            Assert.Equal("F_AL_Wrapper_Exception occured: Value out of Range", e.Message);
            // Two extra arguments make the job fail with FAL_Exception rather than a wrapper
            // error.
            Assert.Throws<FAL_Exception>(() => Host.Run("fal-wrappers", Serial, "3", "1", "100", "5", "2"));
        }

        [Fact]
        public void ModuleInfoJobReadsTheStatusThroughTheWrapper()
        {
            Assert.Equal("ModuleIsFlashing, command version 0x300, session 9", Host.Run("fal-module-info", "3", "5454 0006 0300 00000009"));
            Assert.Throws<FAL_Exception>(() => Host.Run("fal-module-info", "3", "0101 0006 0500 00000007"));
        }

        [Fact]
        public void CompareJobSetsTheModuleAgainstItsPlannedValues()
        {
            Assert.Equal("source 1/1, destination 102/100, F-par CRC 0x1235/0x1234: addresses different, CRC different",
                Host.Run("fal-compare", "3", "1", "100", "0x1234", "0000 0001 0066 0096 1235"));
        }

        [Fact]
        public void FlashJobBlinksCyclicallyWithARisingSignOfLifeUntilCancelled()
        {
            // With 2 as the last argument, the output is two flash records followed by the cancel.
            string[] lines = Host.Run("fal-flash", Serial, "3", "1", "100", "5454 0006 0100 00000007", "2").Replace("\r", "").Split('\n');

            Assert.Equal(3, lines.Length);
            // The sign of life rises by one with each flash: 00 01, then 00 02.
            Assert.StartsWith("98 A8 00 1D 01 00 00 01 53 56", lines[0]);
            Assert.StartsWith("98 A8 00 1D 01 00 00 02 53 56", lines[1]);
            Assert.Equal("cancel: FE FE 00 02 01 00", lines[2]);
        }

        [Fact]
        public void TerminateJobEndsWhenTheSignOfLifePassesItsMaximum()
        {
            // The sign of life passes 65000 flashes before it exceeds its maximum, the same limit
            // fal-record enforces.
            Assert.Equal("termination requested after 65000 flashes", Host.Run("fal-terminate", Serial, "3", "0101 0006 0200 00000007"));
        }
    }
}
