using System;
using System.IO;
using Siemens.Automation.CommonServices;
using Start;
using Xunit;

namespace Tests
{
    public class LangFldTests
    {
        static string Lines(params string[] lines) => string.Join("\n", lines);

        [Fact]
        public void TextJobReadsANetworksLabelOperandsAndWiresJoinedByName()
        {
            string text = Lines("{ S7_Language := LAD; }", "NETWORK", "Label(Start)", "RUNG wire#powerrail", "wire#w1", "END_RUNG",
                "RUNG \"Tank\".level[2]", "wire#w1", "END_RUNG", "END_NETWORK");

            Assert.Equal(string.Join(Environment.NewLine, "network", "  label Start", "  operand \"Tank\".level[2] (global)", "  wire powerrail - \"Tank\".level[2]"),
                Host.Run("fld-text", "LAD", text));
        }

        [Fact]
        public void TextJobRefusesAMalformedNetworkWithTheParsersMessageAndLine()
        {
            Assert.Equal("Parser in line 3: END_RUNG expected: 'END_NETWORK'", Host.Run("fld-text", "FBD", Lines("NETWORK", "RUNG", "END_NETWORK")));
            Assert.Equal("Parser in line 2: RUNG expected: 'wire#w1'", Host.Run("fld-text", "LAD", Lines("NETWORK", "wire#w1")));
            Assert.Equal("Parser in line 1: NETWORK expected: 'RUNG'", Host.Run("fld-text", "LAD", "RUNG"));
            Assert.Equal("Parser in line 3: END_NETWORK expected", Host.Run("fld-text", "LAD", Lines("NETWORK", "RUNG", "END_RUNG")));
        }

        [Fact]
        public void TextJobTellsLocalsConstantsAndNamedValuesApart()
        {
            string text = Lines("NETWORK", "RUNG #Start", "END_RUNG", "RUNG 16#FF", "END_RUNG", "RUNG Colors#Red", "END_RUNG", "END_NETWORK");

            Assert.Equal(string.Join(Environment.NewLine, "network", "  operand #Start (local)", "  operand 16#FF (constant)", "  operand Colors#Red (named value)"),
                Host.Run("fld-text", "LAD", text));
        }

        static string Document(string name, string source, string resource)
        {
            string dir = Path.Combine(Path.GetTempPath(), "LangFldTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name + ".scl");
            File.WriteAllText(path, source);
            if (resource != null)
            {
                File.WriteAllText(Path.ChangeExtension(path, ".s7res"), resource);
            }
            return path;
        }

        const string c_Source = "FUNCTION_BLOCK \"Motor\"\n{ S7_BlockTitle := \"Title_1\"; S7_BlockComment := \"Comment_1\" }\nBEGIN\nEND_FUNCTION_BLOCK\n";
        const string c_Resource = "MultiLingualTexts:\n- Id: Title_1\n  Map:\n    en-US: Motor control\n    de-DE: Motorsteuerung\n- Id: Comment_1\n  Map:\n    en-US: Starts the motor\n";

        [Fact]
        public void DocumentTextsJobReadsTheTranslationsOfTheDocumentsTextIds()
        {
            Assert.Equal(string.Join(Environment.NewLine, "Title_1: en-US=Motor control, de-DE=Motorsteuerung", "Comment_1: en-US=Starts the motor", "project cultures: en-US"),
                Host.Run("doc-texts", Document("Motor", c_Source, c_Resource)));
        }

        [Fact]
        public void DocumentTextsAreRefusedWhereTheResourceFileDoesNotFitTheSource()
        {
            Assert.Equal("ResourceFileNotFoundMessage", Assert.Throws<UserException>(() => Host.Run("doc-texts", Document("Motor", c_Source, null))).MessageId);
            Assert.Equal("InConsistencyBetweenResourceFileAndSourceFileMessage",
                Assert.Throws<UserException>(() => Host.Run("doc-texts", Document("Motor", c_Source.Replace("; S7_BlockComment := \"Comment_1\"", ""), c_Resource))).MessageId);
            Assert.Equal("InvalidCustomMlcId", Assert.Throws<UserException>(() => Host.Run("doc-texts", Document("Motor", c_Source.Replace("Title_1", "1-Title"), c_Resource))).MessageId);
            Assert.Equal("ResourceFileDataIsCorrupted", Assert.Throws<UserException>(() => Host.Run("doc-texts", Document("Motor", c_Source, "MultiLingualTexts: [ broken"))).MessageId);
            Assert.Equal("no multilingual texts", Host.Run("doc-texts", Document("Plain", "FUNCTION \"Plain\" : Void\nBEGIN\nEND_FUNCTION\n", null)));
        }

        [Fact]
        public void TranslationsInCulturesTheProjectDoesNotUseAreKeptOnUpdateAndRefusedWithoutAnUpdate()
        {
            string path = Document("Motor", c_Source, c_Resource);

            Assert.Contains("de-DE=Motorsteuerung", Host.Run("doc-texts", path, "Update", "en-US"));
            UserException refused = Assert.Throws<UserException>(() => Host.Run("doc-texts", path, "None", "en-US"));
            Assert.Equal("MultiLingualTextWithInvalidDocumentOption", refused.MessageId);
            Assert.StartsWith("MultiLingualTextWithInvalidDocumentOption (de-DE; ", refused.Message.Substring(refused.Message.IndexOf(':') + 2));
            Assert.Equal("Title_1: en-US=Motor control, de-DE=Motorsteuerung" + Environment.NewLine + "Comment_1: en-US=Starts the motor" + Environment.NewLine + "project cultures: de-DE, en-US",
                Host.Run("doc-texts", path, "Override", "de-DE,en-US"));
        }
    }
}
