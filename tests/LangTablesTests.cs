/*
 * Checks two table jobs. tagtable-fingerprint prints one line per tag followed by fingerprint
 * lines keyed by id; vat-table stores watch table lines and reads them back. One test also drives
 * the watch table layout class directly. Lines runs the fingerprint job and splits its output, and
 * Print picks out one fingerprint from it.
 */
using System;
using System.Linq;
using Start;
using Xunit;

namespace Tests
{
    public class LangTablesTests
    {
        static string[] Lines(params string[] tags) => Host.Run("tagtable-fingerprint", tags).Split(new[] { Environment.NewLine }, StringSplitOptions.None);

        /// <summary>
        /// Single throws if the id starts no line or more than one; the +2 skips the ': ' after the
        /// id.
        /// </summary>
        static string Print(string[] lines, string id) => lines.Single(l => l.StartsWith(id + ": ", StringComparison.Ordinal)).Substring(id.Length + 2);

        [Fact]
        public void TagTableFingerprintJobListsTheTagsAndLeavesTheFaultyOnesOutOfTheValidContent()
        {
            // Tags are Name:Address:Type with an optional fourth field. With 100 there, Motor is
            // listed as invalid.
            string[] lines = Lines("Start:%I0.0:Bool", "Speed:%IW2:Int", "Motor:%Q0.1:Bool:100");

            Assert.Equal(new[] { "Start Bool %I0.0 rid/lid 00-00-00-00 valid", "Speed Int %IW2 rid/lid 00-00-00-00 valid", "Motor Bool %Q0.1 rid/lid 00-00-00-00 invalid" },
                lines.Take(3));
            string[] valid = Lines("Start:%I0.0:Bool", "Speed:%IW2:Int");
            // Dropping the faulty Motor leaves the valid-content fingerprint unchanged, while the
            // complete-content fingerprint includes it and so differs.
            Assert.Equal(Print(valid, "TagTableValidContent"), Print(lines, "TagTableValidContent"));
            Assert.NotEqual(Print(valid, "TagTableCompleteContent"), Print(lines, "TagTableCompleteContent"));
            Assert.Matches("^[0-9A-F]{64}$", Print(lines, "TagTableInvalidContent"));
        }

        [Fact]
        public void TagTableFingerprintsFollowNamesNotTheTableOrderAndIgnoreHintsInTheErrorState()
        {
            // b lists the same tags in the other order and gives Start FF as a fourth field.
            string[] a = Lines("Start:%I0.0:Bool", "Speed:%IW2:Int"), b = Lines("Speed:%IW2:Int", "Start:%I0.0:Bool:FF");

            Assert.Equal(Print(a, "TagTableValidContent"), Print(b, "TagTableValidContent"));
            Assert.Equal(Print(a, "TagTableCompleteContent"), Print(b, "TagTableCompleteContent"));
            // Moving Speed from %IW2 to %IW4 changes the valid-content fingerprint, so addresses
            // are part of it.
            Assert.NotEqual(Print(a, "TagTableValidContent"), Print(Lines("Start:%I0.0:Bool", "Speed:%IW4:Int"), "TagTableValidContent"));
        }
        [Fact]
        public void WatchTableJobStoresTheLinesAndReadsThemBackAsWritten()
        {
            // Lines are Address:Format[:value], or =Name:Type:value for a symbolic entry. They
            // come back prefixed 23, 25 and 27, with DecSigned shown as Signed, Hex as HEX, and
            // '-' for an empty part.
            Assert.Equal(string.Join(Environment.NewLine, "23: %MW10 - Signed modify 42 (UserJob)", "25: - Motor Bool modify true (UserJob)", "27: %IB0 - HEX modify - (UserJob)"),
                Host.Run("vat-table", "%MW10:DecSigned:42", "=Motor:Bool:true", "%IB0:Hex"));
        }

        [Fact]
        public void WatchTableOfAnotherStorageVersionIsRefused()
        {
            // ThrowsAny lets the exception be matched by its type name.
            Exception e = Assert.ThrowsAny<Exception>(() => Host.Run("vat-table", "version=13.0", "%MW10"));

            Assert.Equal("VatServiceException", e.GetType().Name);
            Assert.Equal("Unknown storage version : 13.0", e.Message);
            // Version 14.0 is accepted, so only the storage version separates this run from the
            // refused one.
            Assert.StartsWith("23: %MW10", Host.Run("vat-table", "version=14.0", "%MW10"));
        }

        [Fact]
        public void WatchTableLayoutReadBackKeepsTheLeftColumnAndNumbersANewColumnAfterTheStoredOnes()
        {
            var layout = new Siemens.Welrator.PlcLanguages.VatService.Layout.VarTableLayout();
            layout.SetColumnWidth("TagName", 80);
            layout.SetColumnWidth("Address", 90);
            layout.LeftColumnNumber = 1;
            // The layout is written to its XML blob and read into a new instance.
            var read = new Siemens.Welrator.PlcLanguages.VatService.Layout.VarTableLayout(layout.GetCoreXmlBlobFromLayout());
            read.SetColumnWidth("Comment", 100);

            Assert.Equal(1, read.LeftColumnNumber);
            // Comment is set only on the read-back layout and gets number 2, after the two stored
            // columns, so numbering starts at 0.
            Assert.Equal(2, read.GetColumnNumber("Comment"));
        }
    }
}
