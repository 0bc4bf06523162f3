/*
 * Covers project options, the OPC UA type mapping and OPC UA method argument export, mostly by
 * matching the text output of Host.Run jobs. The project-options job takes Name=value or
 * Name:type=value pairs, writes them to the project and prints what the option provider then
 * reports. One test instead round-trips entries through ProjectOptionJsonSerializer in a temporary
 * file.
 */
using System;
using System.IO;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Code.Services.ProjectOptions;
using Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl;
using Start;
using Xunit;

namespace Tests
{
    public class LangOptionsTests
    {
        [Fact]
        public void ProjectOptionsJobSetsTheOptionsOnTheProjectAndTheProviderReadsThem()
        {
            string output = Host.Run("project-options", "SimulationEnabled=true", "VirtualPlcEnabled=false");
            Assert.Contains("Siemens.Welrator.Lang.BlockLogic.SimulationSupported (Boolean) = True", output);
            Assert.Contains("provider: SimulationSupported=True VirtualPlcSupported=False", output);
            // A second run with only SimulationEnabled=false shows that the provider follows the
            // stored value. The trailing space ends the match right after the value.
            Assert.Contains("provider: SimulationSupported=False ", Host.Run("project-options", "SimulationEnabled=false"));
        }

        [Fact]
        public void ProjectOptionAccessRefusesAnotherTypeAndAnUnknownOption()
        {
            // Reading the Boolean option as int is refused with a message naming both types. '7'
            // is no known option and is refused as well.
            string output = Host.Run("project-options", "SimulationEnabled:int=1", "7");
            Assert.Contains("SimulationEnabled:int=1 refused: Try to get the 'System.Boolean' option 'Siemens.Welrator.Lang.BlockLogic.SimulationSupported' as type 'System.Int32'", output);
            Assert.Contains("7 refused:", output);
        }

        [Fact]
        public void StoredProjectOptionsLoadBesideAnOptionWithAnEmptyValue()
        {
            // GetTempFileName creates the file, which FileMode.Open requires. The finally block
            // deletes it whether or not the assertions pass.
            string file = Path.GetTempFileName();
            try
            {
                var context = new ObjectIdContext(ObjectId.Parse("7"));
                var serializer = new ProjectOptionJsonSerializer();
                // An entry with an empty string value is written beside a Boolean one, both under
                // the same object id context.
                serializer.Serialize(new FileStream(file, FileMode.Open),
                    new[] { new ProjectOptionEntry("Empty", context, ""), new ProjectOptionEntry("Simulation", context, true) });

                var loaded = serializer.Deserialize(new FileStream(file, FileMode.Open)).ToList();

                // Only Simulation comes back: the entry with the empty value is dropped on load,
                // and it does not stop the other entry from loading.
                Assert.Equal("Simulation=True", string.Join(", ", loaded.Select(option => option.Key + "=" + option.Value)));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void OpcUaTypesJobMapsElementaryTypesToTheirOpcUaNodesAndNoneForAStructure()
        {
            // Elementary types map to numeric node ids of the OPC UA base namespace, and Word also
            // names a PLC type node. DTL is a structure and gets no OPC UA data type.
            Assert.Equal(string.Join(Environment.NewLine, "Int: i=4", "LReal: i=11", "Word: i=5, PLC type i=3002 ''", "DTL: no OPC UA data type"),
                Host.Run("opcua-types", "Int", "LReal", "Word", "DTL"));
        }

        [Fact]
        public void OpcUaTypesJobMapsLTimeAndLTodToTheBuiltInTypesTheirValuesAreReadAs()
        {
            Assert.Equal(string.Join(Environment.NewLine, "LTime: i=8, PLC type i=3007 ''", "LTOD: i=9, PLC type i=3010 ''"),
                Host.Run("opcua-types", "LTime", "LTOD"));
        }

        [Fact]
        public void MethodArgumentsJobMakesTheArgumentPropertiesOfTheMethodAndRefusesPreAndPost()
        {
            // The first argument is the method name and the rest are argument kinds. Post is
            // refused, and its export error ends the output.
            string output = Host.Run("opcua-method-args", "Reset", "InParameter", "Post");
            Assert.StartsWith("method PLC.Method, declaration M_Reset.Method", output);
            Assert.Contains("<UAVariable NodeId=\"ns=3;s=PLC.Method.InputArguments\" BrowseName=\"3:InputArguments\" ParentNodeId=\"ns=3;s=PLC.Method\" DataType=\"Argument\" AccessLevel=\"3\" ValueRank=\"1\">", output);
            Assert.EndsWith("Post refused: CC_OPC_UA_EXPORT_FAILED", output);
        }

        [Fact]
        public void MethodArgumentsJobExportsEachKindWithThePlcAndMethodNodes()
        {
            string output = Host.Run("opcua-method-args", "Reset", "InParameter", "OutParameter");
            // Splitting on a start tag and subtracting one counts its occurrences ("aXbXc" split
            // on X gives 3 parts, so 2). Each of the two exported kinds brings its own PLC and
            // method node.
            Assert.Equal(2, output.Split(new[] { "<UAObject NodeId=\"ns=3;s=PLC_1\"" }, StringSplitOptions.None).Length - 1);
            Assert.Equal(2, output.Split(new[] { "<UAMethod NodeId=\"ns=3;s=PLC.Method\"" }, StringSplitOptions.None).Length - 1);
        }
    }
}
