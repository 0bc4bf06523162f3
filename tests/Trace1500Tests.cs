using System;
using Start;
using Xunit;

namespace Tests
{
    public class Trace1500Tests
    {
        const string Alarm = "alarm@1000:501:MC Alarm:Axis_1:TO_PositioningAxis:in:Drive fault";

        [Fact]
        public void EventsJobReadsTheControllersDiagnosticsBufferIntoItsEntries()
        {
            Assert.Equal(string.Join(Environment.NewLine,
                "job installed, active: True",
                "job result: Ok, 1 changes",
                "buffer: 127 bytes",
                "entries: 2",
                "  1000 EntryTypeAlarm: alarm 501 (MC Alarm) ComesIn on Axis_1 (TO_PositioningAxis) 'Drive fault', object Axis_1 (Object)",
                "  2000 EntryTypeFB: MC_Power eJEF on Axis_1, parameters 0/0, object Axis_1 (Object)"),
                Host.Run("trace-events-read", Alarm, "command@2000:MC_Power:Axis_1:eJEF"));
        }

        [Fact]
        public void ABufferThatEndsInsideAnEntryIsRefusedAndAnEmptyOneHoldsNoEntries()
        {
            Assert.EndsWith("buffer: 20 bytes" + Environment.NewLine + "refused by the buffer handler: no entries read", Host.Run("trace-events-read", "--cut", "20", Alarm));
            Assert.EndsWith("buffer: 2 bytes" + Environment.NewLine + "entries: 0", Host.Run("trace-events-read"));
            Assert.Throws<ArgumentException>(() => Host.Run("trace-events-read", "command@2000:MC_Power"));
        }
    }
}
