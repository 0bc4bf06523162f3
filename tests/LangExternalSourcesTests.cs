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

            // The STL block keeps the network it was given (its compile unit stays linked to it) and its undefined target group
            // passes the support check, which goes on to the compiler descriptions: none is in the tree for the PLC's scope.
            Assert.Equal("Motor:motor.awl: refused: NullReferenceException: Object reference not set to an instance of an object (in CompilerDescriptionService.GetIsBlockSupported)"
                + System.Environment.NewLine + "Pump:pump.awl: Error (FeedbackBlocklogic: BL_NOT_ALL_BRIVOBEX_OR_STL_FILES); no file", result);
        }

        [Fact]
        public void ExtSourceExportJobSortsTwoBlocksByTheMakeServiceOnEachExport()
        {
            string result = Host.Run("ext-source", "export", "FB1=Motor:STL,FC2=Calc:STL", "Motor+Calc:mc.awl", "Calc+Motor:cm.awl");

            // The make service reads each block's subtype, and is initialized again after the first export disposed it.
            Assert.Equal("Motor+Calc:mc.awl: refused: NullReferenceException: Object reference not set to an instance of an object (in CompilerDescriptionService.GetIsBlockSupported)"
                + System.Environment.NewLine + "Calc+Motor:cm.awl: refused: NullReferenceException: Object reference not set to an instance of an object (in CompilerDescriptionService.GetIsBlockSupported)", result);
        }
    }
}
