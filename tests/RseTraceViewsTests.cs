/*
 * Runs the trace-window job through Host.Run and checks the text it prints for the trigger view:
 * the header with the show time, the trigger type the view ends up with for each trigger given,
 * and the list of known window names for a name that is none of them.
 */
using System;
using Start;
using Xunit;

namespace Tests
{
    public class RseTraceViewsTests
    {
        [Fact]
        public void WindowJobShowsTheTriggerViewItsControllerMakesAndListsTheKnownNamesForAnUnknownOne()
        {
            string result = Host.Run("trace-window", "trigger", "200", "OnTag:RisingEdge");
            string unknown = Host.Run("trace-window", "alarm-page");

            Assert.StartsWith("Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector.TriggerControl: 'TriggerControl' shown for 200 ms", result);
            // The controller's mediator turns the trigger's mode and event type into the view's trigger type.
            Assert.Contains("  trigger type: RisingEdge", result);
            Assert.Equal("no window alarm-page; the windows: trigger, bit-pattern-8, bit-pattern-64", unknown);
        }

        [Fact]
        public void TheTriggerViewShowsImmediatelyForATriggerWithoutTagAndEmptyForNoTrigger()
        {
            // "Immediately:RisingEdge" gives the Immediatelly type, and "NoTrigger" gives Empty.
            Assert.Contains("  trigger type: Immediatelly", Host.Run("trace-window", "trigger", "50", "Immediately:RisingEdge"));
            Assert.Contains("  trigger type: Empty", Host.Run("trace-window", "trigger", "50", "NoTrigger"));
        }
    }
}
