using System;
using System.IO;
using Start;
using Xunit;

namespace Tests
{
    public class HmiTests
    {
        [Fact]
        public void ValueAxisJobTakesARangeAndRefusesAReversedOne()
        {
            string valid = Host.Run("hmi-value-axis", "0", "100", "25");
            string reversed = Host.Run("hmi-value-axis", "100", "0", "150");

            Assert.Contains("AxisTickInterval=25: valid (limits 0 to 999999999999)", valid);
            Assert.Contains("AxisStart=100: invalid: InvalidMessage_StartBiggerThanEnd", reversed);
            Assert.Contains("AxisTickInterval=150: invalid: InvalidMessage_IntervalOutOfMaximumRange", reversed);
        }

        [Fact]
        public void UdtNameJobRefusesPunctuationDataTypeNamesAndTheSystemPrefix()
        {
            string result = Host.Run("hmi-udt-name", "Motor_1", "Motor-1", "DWord", "SYS_Motor");

            Assert.Equal(string.Join(Environment.NewLine,
                "Motor_1: valid",
                "Motor-1: invalid: InvalidChars_Description",
                "DWord: invalid: InvalidChars_Description",
                "SYS_Motor: invalid: InvalidChars_Description"), result);
        }

        [Fact]
        public void TextListReadJobReadsListsAndEntriesAndReportsABadLine()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "//Name\tListRange\tComment\tValue\tEntry[en-US]\n"
                    + "PumpState\tR\tstates of the pump\t\t\n"
                    + "\t\t\t1 - 3\ten-US=running\\tfast\n"
                    + "\t\t\t0\ten-US=off\textra\n");

                string result = Host.Run("hmi-textlist-read", file);

                Assert.Contains("line 2: text list PumpState ListRange=Range Comment=states of the pump", result);
                Assert.Contains("line 3:   entry", result);
                Assert.Contains("Value=1 - 3 Entry[en-US]=running\tfast", result);
                Assert.Contains("line 4: BadLine", result);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
