using System;
using System.IO;
using System.Xml;
using Start;
using Xunit;

namespace Tests
{
    public class PlcLanguagesXmlTests
    {
        [Fact]
        public void WalkJobHandsOnElementsInDocumentOrderEachWithItsAttributesSortedByLocalName()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<Block xmlns:n='urn:n' Name='Main' n:Kind='FB' Id='1'><Net Lang='LAD'>a<Part n:Gate='And' Gate='Or'/>b</Net><Comment>c</Comment></Block>");

            Assert.Equal(string.Join(Environment.NewLine, "Block \"abc\"", "  Id=1", "  Kind=FB", "  n=urn:n", "  Name=Main",
                "Net \"ab\"", "  Lang=LAD", "Part \"\"", "  Gate=And", "  Gate=Or", "Comment \"c\""), Host.Run("xml-walk", file));

            File.WriteAllText(file, "<Block><Net></Block>");
            Assert.Throws<XmlException>(() => Host.Run("xml-walk", file));
            File.Delete(file);
        }

        [Theory]
        [InlineData("encode", "a b", "a_x0020_b")]
        [InlineData("encode", "_x0F00 ", "_x005F_x0F00_x0020_")]
        [InlineData("decode", "_x005F_x0F00_x0020_", "_x0F00 ")]
        public void NameJobEncodesNamesSoThatTheyDecodeBackUnchanged(string mode, string name, string expected)
        {
            Assert.Equal(expected, Host.Run("xml-name", mode, name));
        }

        [Theory]
        [InlineData("1.0", "a\u0001b\tc", "a&#x01;b\tc", "ab\tc")]
        [InlineData("1.1", "a\u0001b\0c", "a\u0001b&#x00;c", "a\u0001bc")]
        public void CharsJobEncodesThenRemovesTheCharactersTheXmlVersionDoesNotAllow(string version, string text, string encoded, string removed)
        {
            Assert.Equal($"encoded: {encoded}{Environment.NewLine}removed: {removed}", Host.Run("xml-chars", version, text));
        }

        [Fact]
        public void CharsJobKeepsOnlySurrogatesThatFormAPair()
        {
            // Given in code: an attribute's strings can't hold an unpaired surrogate.
            Assert.Equal($"encoded: \ud83d\ude00 &#xDE00;&#xD83D; &#xFFFF;{Environment.NewLine}removed: \ud83d\ude00  ",
                Host.Run("xml-chars", "1.0", "\ud83d\ude00 \ude00\ud83d \uffff"));
        }
    }
}
