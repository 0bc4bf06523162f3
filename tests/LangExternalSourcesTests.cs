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

            // The file is written; the type is left out of it, as the PLC's support check finds the controller without an
            // order number (a product of the hardware configuration) and the PLC not supported.
            Assert.Equal("Point:point.udt: SceChanged; 0 lines", result);
        }

        [Fact]
        public void ExtSourceExportJobRefusesAFileOfAnotherTypeOrOneThatExists()
        {
            string result = Host.Run("ext-source", "export", "UDT3=Point", "Point:point.txt", "Point:point.udt", "Point:point.udt");

            Assert.Contains("Point:point.txt: Error (FeedbackOpenness: Openness_GenerateASCII_wrong_extension (udt)); no file", result);
            Assert.EndsWith("Point:point.udt: Error (FeedbackOpenness: Openness_GenerateASCII_FileAlreadyExist (point.udt)); 0 lines", result);
        }
    }
}
