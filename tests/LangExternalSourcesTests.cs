using Start;
using Xunit;

namespace Tests
{
    // Its job makes a controller target in the start's one project, which the software target service lists whole.
    [Collection("Controller targets")]
    public class LangExternalSourcesTests
    {
        [Fact]
        public void ExtSourceExportJobGeneratesASourceFileThroughTheDocumentExportsCommand()
        {
            string result = Host.Run("ext-source", "export", "UDT3=Point", "Point:point.udt");

            // The PLC supports the type, whose interface's context is a type's (036 knows the model's UDT): past 010's table of predefined
            // types, its text is written as a type block's, its members (none) in one structure.
            Assert.Equal(string.Join(System.Environment.NewLine, "Point:point.udt: SceChanged; 7 lines", "  TYPE \"Point\"", "     STRUCT", "     END_STRUCT;", "  ",
                "  END_TYPE", "  ", "  "), result);
        }

        [Fact]
        public void ExtSourceExportJobGivesAnSclBlockItsNetworkAndWritesTheTextItsTextProviderGives()
        {
            // The new SCL network goes through the general SCL init service; 009's text provider writes LAD and STL networks
            // only, so the block's text is none.
            Assert.Equal(string.Join(System.Environment.NewLine, "Motor:motor.brivobex: SceChanged; 2 lines", "  ", "  "),
                Host.Run("ext-source", "export", "FB1=Motor:BRIVOBEX", "Motor:motor.brivobex"));
        }

        [Fact]
        public void ExtSourceExportJobRefusesAFileOfAnotherTypeOrOneThatExists()
        {
            string result = Host.Run("ext-source", "export", "UDT3=Point", "Point:point.txt", "Point:point.udt", "Point:point.udt");

            Assert.Contains("Point:point.txt: Error (FeedbackOpenness: Openness_GenerateASCII_wrong_extension (udt)); no file", result);
            Assert.Contains("Point:point.udt: Error (FeedbackOpenness: Openness_GenerateASCII_FileAlreadyExist (point.udt)); 7 lines", result);
        }

        [Fact]
        public void ExtSourceExportJobExportsAnStlBlockWithItsNetworkAndRefusesALadderOne()
        {
            string result = Host.Run("ext-source", "export", "FB1=Motor:STL,FB2=Pump:LAD", "Motor:motor.awl", "Pump:pump.awl");

            // The STL block keeps the network it was given (its compile unit stays linked to it), passes the support check
            // against the S7-1500's compiler description (009's Data\IECPL\BlockLogic\Compiler) and its unit (context Plain) is
            // written by 004's STL unit compiler, which the description names for STL units based on AWL; LAD has no source form.
            Assert.Equal(string.Join(System.Environment.NewLine, "Motor:motor.awl: SceChanged; 9 lines", "  FUNCTION_BLOCK \"Motor\"",
                "  { S7_Optimized_Access := 'FALSE' }", "  ", "  BEGIN", "  NETWORK", "  TITLE = ", "  END_FUNCTION_BLOCK", "  ", "  ",
                "Pump:pump.awl: Error (FeedbackBlocklogic: BL_NOT_ALL_BRIVOBEX_OR_STL_FILES); no file"), result);
        }

        [Fact]
        public void ExtSourceExportJobSortsTwoBlocksByTheMakeServiceOnEachExport()
        {
            string result = Host.Run("ext-source", "export", "FB1=Motor:STL,FC2=Calc:STL", "Motor+Calc:mc.awl", "Calc+Motor:cm.awl");

            // The make service reads each block's subtype, and is initialized again after the first export disposed it. The function's
            // interface, initialized as the block factory does, has no Return section (010's part factory gives an FC none), which
            // the FC's source reads first.
            Assert.Equal("Motor+Calc:mc.awl: refused: ArgumentNullException: Value cannot be null.\nParameter name: source (in Enumerable.TryGetFirst)"
                + System.Environment.NewLine + "Calc+Motor:cm.awl: refused: ArgumentNullException: Value cannot be null.\nParameter name: source (in Enumerable.TryGetFirst)", result);
        }

        [Fact]
        public void ExtSourceExportJobChecksAnOrganizationBlockByItsOBTypeAndLeavesOutOneWithout()
        {
            string result = Host.Run("ext-source", "export", "OB1=Main:STL:ProgramCycle,OB100=Start:STL", "Main:main.awl", "Start:start.awl");

            // A new block's target group is none (Undef), so 009's block factory gives it the logic of its controller: the
            // S7-1500's Plus logic. An OB on it needs its OB type: without it the OB is not supported
            // (BL_UNKNOWN_OB_TYPE_NOT_SUPPORTED) and left out of the file; with it the OB's source is written.
            Assert.Equal(string.Join(System.Environment.NewLine, "Main:main.awl: SceChanged; 9 lines", "  ORGANIZATION_BLOCK \"Main\"",
                "  { S7_Optimized_Access := 'FALSE' }", "  ", "  BEGIN", "  NETWORK", "  TITLE = ", "  END_ORGANIZATION_BLOCK", "  ", "  ")
                + System.Environment.NewLine + "Start:start.awl: SceChanged; 0 lines", result);
        }

        [Fact]
        public void ExtSourceExportJobWritesADataBlocksSourceInItsGlobalContext()
        {
            string result = Host.Run("ext-source", "export", "DB2=Data:DB", "Data:data.db");

            // A data block's interface context is a global DB's, whose block type family the block interface reads as DB; a global
            // DB (SharedDB, read by the source text as NCT) has no type line.
            Assert.StartsWith(string.Join(System.Environment.NewLine, "Data:data.db: SceChanged; 8 lines", "  DATA_BLOCK \"Data\"",
                "  { S7_Optimized_Access := 'FALSE' }", "  ", "  BEGIN"), result);
            Assert.Contains("  END_DATA_BLOCK", result);
        }
    }
}
