using System;
using System.IO;
using Start;
using Xunit;

namespace Tests
{
    // One class: the jobs write the same meta data files beside the start (and remove them), so they run one after another.
    public class RseTests
    {
        static string Categories(params string[] args) => Host.Run("rse-alarm-categories", args);

        static string Refused(params string[] args) => Assert.Throws<InvalidOperationException>(() => Categories(args)).Message;

        [Fact]
        public void CategoriesJobWritesReadsAndMakesTheAlarmsOfTheCategories()
        {
            string output = Categories("46:1:ModuleGSD", "47:2", "5:0", "Fault=true", "--", "Module_GSD", "Device");
            Assert.Contains("read: 3 categories, 1 text and 1 send-and-acknowledge templates", output);
            Assert.Contains("  alarm id 46: text list 1, template ModuleGSD", output);
            Assert.Contains("Module_GSD (46): alarm number 0x0000002E, text list 1" + Environment.NewLine + "  acknowledged: True", output);
            Assert.False(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Meta", "Systemdiagnostics", "Simatic-Rse-AlarmCategories.xml")));
        }

        [Fact]
        public void AnAlarmOfANonS71500CpuIsNumberedAfterTheClassicOffsetAndItsEventClassTemplateDecidesTheAcknowledgement()
        {
            string output = Categories("--cpu", "S7300.CPU", "5:0:Device", "Fault=false", "--", "Device");
            Assert.EndsWith("Device (5): alarm number 0x60001B5D, text list 0" + Environment.NewLine + "  acknowledged: False", output);
        }

        [Fact]
        public void MetaDataTheSerializersOrTheBusinessLogicCannotTakeIsRefused()
        {
            Assert.StartsWith("write: refused, There was an error generating the XML document. Instance validation error: '14' is not a valid value", Refused("46:1", "14:0"));
            Assert.EndsWith("read: refused, ArgumentException: An item with the same key has already been added. Key: 46", Refused("46:1", "46:2"));
            // A template file without templates is refused as it is read (the reader makes its list of the file's, which has none).
            Assert.EndsWith("read: refused, ArgumentNullException: Value cannot be null." + Environment.NewLine + "Parameter name: collection", Refused("5:0"));
            string output = Refused("5:0:Device", "Info=true", "--", "Rack", "Device");
            Assert.Contains("Rack (4) refused: Inconsistent meta date of RSE. No AlarmCategory defined for Rack", output);
            Assert.Contains("Device (5) refused: RSE meta data inconsistent. No alarm send and acknowledgement template for id Fault", output);
        }

        [Fact]
        public void FeedbackLocationsSortByTheirPlcObjectIdAfterNull()
        {
            var first = new Siemens.Welrator.RSE.Logic.BusinessLogic.RSELocationNavigator(null, "1.1");
            var second = new Siemens.Welrator.RSE.Logic.BusinessLogic.RSELocationNavigator(null, "1.2");
            Assert.True(first < second);
            Assert.True(first.CompareTo(null) > 0);
        }
    }
}
