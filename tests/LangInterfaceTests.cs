using System;
using System.Linq;
using Start;
using Xunit;

namespace Tests
{
    // Their jobs make controller targets in the start's one project, which the software target service lists whole.
    [Collection("Controller targets")]
    public class LangInterfaceTests
    {
        [Fact]
        public void SwTargetsJobGivesASoftwareTargetIdToAnS71500ControllerTargetWithIecPlOnly()
        {
            // The stand-in controller's description gives its PLC family (S7-1500): IEC PL is on unless switched off. The
            // service lists the enabled targets its query of the derived types of ControllerTargetData finds.
            string[] lines = Host.Run("sw-targets", "SwTarget_1", "SwTarget_2:disabled").Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Matches("^SwTarget_1: software target id [0-9A-F]{2}(-[0-9A-F]{2}){7}$", lines[0]);
            Assert.Equal("SwTarget_2: software target id none", lines[1]);
            // Other jobs' controller targets of the project may stand beside it (names of their own).
            Assert.Matches("^targets: (.*, )?SwTarget_1(, .*)?$", lines[2]);
            Assert.DoesNotContain("SwTarget_2", lines[2]);
            Assert.Equal("target of an id of another kind: none", lines[3]);
        }

        [Fact]
        public void SwTargetsJobRefusesATargetItCannotMake()
        {
            Assert.Contains("NAME[:disabled]", Assert.Throws<ArgumentException>(() => Host.Run("sw-targets", "PLC_1:off")).Message);
            Assert.Throws<ArgumentException>(() => Host.Run("sw-targets"));
        }

        [Fact]
        public void ObTypesParserKeepsEveryDefaultObTypeOfTheDescription()
        {
            const string ob = "<OBType><TypeName>{0}</TypeName><DisplayName>Cycle</DisplayName><Cardinality>1</Cardinality><MaxInstances maxinst=\"1\"/><Numbers><Range min=\"{1}\" max=\"{1}\"/></Numbers></OBType>";
            string xml = "<OBTypes><DefaultOBTypes><DefaultOBType><DisplayName>First</DisplayName><TypeName>A</TypeName></DefaultOBType>"
                + "<DefaultOBType><DisplayName>Second</DisplayName><TypeName>B</TypeName></DefaultOBType></DefaultOBTypes>"
                + string.Format(ob, "A", 1) + string.Format(ob, "B", 2) + "</OBTypes>";
            var obTypes = new Siemens.Welrator.PlcLanguages.BlockLogic.PlusObTypesXmlParser().Parse(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)));
            Assert.Equal("A", obTypes.GetOBTypeByDisplayName("First").TypeName);
            Assert.Equal("B", obTypes.GetOBTypeByDisplayName("Second")?.TypeName);
        }
    }
}
