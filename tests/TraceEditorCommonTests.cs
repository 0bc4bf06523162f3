using System;
using Start;
using Xunit;

namespace Tests
{
    public class TraceEditorCommonTests
    {
        [Theory]
        [InlineData("Hex", "Int16", "-255", "HexFormatter: -16#00FF")]
        [InlineData("Default", "Int16", "-255", "DecimalSignedFormatter: -255")]
        [InlineData("Default", "Byte", "200", "DecimalUnsignedFormatter: 200")]
        [InlineData("Oct", "Word", "8", "OctFormatter: 8#00_0010")]
        [InlineData("Hex", "FLOAT", "1", "HexFormatter: 16#3F80_0000")]
        [InlineData("LTime", "Int64", "1500", "LTimeFormatter: LT#1us_500ns")]
        [InlineData("LDateAndTime", "Lword", "1700000000000000000", "LDTFormatter: LDT#2023-11-14-22:13:20")]
        [InlineData("Date", "Word", "70000", "DateFormatter: 16#0000_0000_0001_1170")]
        public void FormatJobShowsAValueInTheFormatOfItsType(string format, string type, string value, string expected)
        {
            Assert.Equal(expected, Host.Run("trace-format", format, type, value));
        }

        [Fact]
        public void DefaultFormatFollowsTheDateTimeTypeBeforeThePlainType()
        {
            Assert.Equal("TimeFormatter: T#1h_2m_3s_4ms", Host.Run("trace-format", "Default", "Int32", "3723004", "Time"));
            Assert.Equal("TimeOfDayFormatter: TOD#01:02:03.004", Host.Run("trace-format", "Default", "Int32", "3723004", "Tod"));
            Assert.Equal("LTODFormatter: LTOD#01:02:03.000000123", Host.Run("trace-format", "Default", "ULInt", "3723000000123", "Todl"));
            Assert.Equal("LDTFormatter: LDT#2024-02-29-12:00:00.500", Host.Run("trace-format", "Default", "ULInt", "1709208000500000000", "Dt"));
        }

        [Fact]
        public void FormattersRefuseTypesTheyCannotShow()
        {
            Assert.Throws<ArgumentException>(() => Host.Run("trace-format", "DecimalFloat", "Int16", "1"));
            Assert.Throws<ArgumentException>(() => Host.Run("trace-format", "Bool", "Int16", "1"));
            Assert.Throws<ArgumentException>(() => Host.Run("trace-format", "DecimalSigned", "FLOAT", "1"));
            Assert.Throws<ArgumentException>(() => Host.Run("trace-format", "Default", "Undefined", "1"));
        }

        [Fact]
        public void NamedJobNamesOnlyMatchingValues()
        {
            Assert.Equal("On (16#0001)", Host.Run("trace-named", "Hex", "Int", "1", "On=1", "Off=0"));
            Assert.Equal("2", Host.Run("trace-named", "Default", "Int", "2", "On=1", "Off=0"));
            Assert.Equal("Neg (-1)", Host.Run("trace-named", "Default", "Int", "-1", "Neg=-1"));
            Assert.Equal("On (1)", Host.Run("trace-named", "Bool", "Int", "1", "On=1", "Off=0"));
        }

        [Theory]
        [InlineData("hex", "16#00_FF", "255")]
        [InlineData("hex", "16#GG", "refused: '16#GG' is no hex value")]
        [InlineData("hex", "16#1_0000_0000_0000_0000", "refused: '16#1_0000_0000_0000_0000' is no hex value")]
        [InlineData("bin", "2#1012", "refused: '2#1012' is no bin value")]
        [InlineData("date", "D#2022-12-31", "12052 days: D#2022-12-31")]
        [InlineData("date", "D#1989-12-31", "refused: 'D#1989-12-31' is no date value")]
        [InlineData("time", "T#-1h", "-3600000 ms: T#-1h")]
        [InlineData("time", "T#25d", "refused: 'T#25d' is no time value")]
        [InlineData("tod", "TOD#24:00:00", "refused: 'TOD#24:00:00' is no time of day value")]
        [InlineData("ltod", "LTOD#10:00:00.000000001", "36000000000001 ns: LTOD#10:00:00.000000001")]
        [InlineData("ldt", "LDT#2024-02-29-12:00:00.5", "1709208000500000000 ns: LDT#2024-02-29-12:00:00.500")]
        [InlineData("ltime", "LT#1s5ns", "1000000005 ns: LT#1s_5ns")]
        public void ParseJobReadsOrRefusesTheText(string kind, string text, string expected)
        {
            Assert.Equal(expected, Host.Run("trace-parse", kind, text));
        }

        [Fact]
        public void NamedValuesParseByNameOrByNameAndNumber()
        {
            Assert.Equal("1", Host.Run("trace-parse", "named", "On", "1=On", "0=Off"));
            Assert.Equal("0", Host.Run("trace-parse", "named", "Off (0)", "1=On", "0=Off"));
            Assert.Equal("refused: 'Off (1)' is no named value", Host.Run("trace-parse", "named", "Off (1)", "1=On", "0=Off"));
        }

        [Fact]
        public void FoldersJobFindsTheFoldersOfTheFirstTraceRoot()
        {
            string[] found = Host.Run("trace-folders", "TraceFolderData/TraceRecordFolderData/TraceRecordFolderData.Subfolder", "TraceFolderData/LttFolderData", "Other/TraceMeasurementFolderData")
                .Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            Assert.Equal(new[]
            {
                "root folder: TraceFolderData",
                "measurement folder: none",
                "record folder: TraceFolderData/TraceRecordFolderData",
                "combined record folder: none",
                "distributed trace folder: none",
                "long-term trace folder: TraceFolderData/LttFolderData",
                "up from TraceFolderData/TraceRecordFolderData/TraceRecordFolderData.Subfolder to the root: TraceFolderData",
            }, found);
            Assert.StartsWith("root folder: none", Host.Run("trace-folders", "Other/TraceRecordFolderData"));
        }

        [Fact]
        public void ProjectJobGivesTheFoldersOfAnOpenProjectOnly()
        {
            string folder = System.IO.Path.Combine("home", "P1");
            Assert.Equal($"project folder: '{folder}'{Environment.NewLine}user files: '{System.IO.Path.Combine(folder, "UserFiles")}'",
                Host.Run("trace-project", "P1", "P0=other", "P1=" + folder));
            Assert.Equal($"project folder: ''{Environment.NewLine}user files: ''", Host.Run("trace-project", "P2", "P1=" + folder));
        }

        [Fact]
        public void EventBlockerHoldsChangesBackAndMergesThemPerProperty()
        {
            string nl = Environment.NewLine;
            Assert.Equal($"set A=1{nl}  changed A{nl}  object changed{nl}set A=1{nl}A = 1", Host.Run("trace-events", "A=1", "A=1"));
            Assert.Equal($"blocked{nl}set A=1{nl}set B=2{nl}set A=3{nl}resumed{nl}  changed A{nl}  changed B{nl}  object changed{nl}A = 3{nl}B = 2",
                Host.Run("trace-events", "--block", "A=1", "B=2", "A=3"));
        }

        [Fact]
        public void NotificationsReachTheNotifiersOfTheTypesTheyWatch()
        {
            string[] log = Host.Run("trace-notify", "create:TraceConfigurationData:C", "name:C=T1", "create:TraceCombinedRecordData:R", "link:R>C", "delete:C")
                .Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            Assert.Equal(new[]
            {
                // Creations are watched as updates (at the commit), the rest as writes (at once) and updates.
                "create:TraceConfigurationData:C", "  notifier of C: created", "  notifications: created C",
                "name:C=T1", "  notifier of C: changed Name", "  notifications: attribute changed C", "  notifier of C: changed Name", "  notifications: attribute changed C",
                "create:TraceCombinedRecordData:R",
                "link:R>C", "  notifier of R: link added", "  notifications: link changed R", "  notifier of R: link added", "  notifications: link changed R",
                "delete:C", "  notifier of R: link removed", "  notifications: link changed R", "  notifier of C: deleting", "  notifications: deleted C",
                "  notifier of R: link removed", "  notifications: link changed R", "  notifier of C: deleting", "  notifications: deleted C",
            }, log);
            Assert.Throws<ArgumentException>(() => Host.Run("trace-notify", "name:X=1"));
        }

        [Fact]
        public void ControlJobShowsTheDpiAwareControl()
        {
            Assert.EndsWith("DpiAwareUserControl: visible True, auto scale mode Dpi, dimensions 96x96", Host.Run("trace-control", "200"));
        }
    }
}
