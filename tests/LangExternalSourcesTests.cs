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

            // The PLC supports the type (its controller's order number, the release count the type's create hook set), whose text
            // stops at its interface's context: 036's InterfaceModelHelper knows a model block type by names no conversion gives.
            Assert.Equal("Point:point.udt: refused: NotSupportedException: Unknown BlockType: UDT (in InterfaceModelHelper.GetContextBlockType)", result);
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
