/*
 * Tests of the HMI jobs: each test runs a job through Host.Run with its arguments and compares the
 * text lines it returns. The tag arguments read as name, address, type, id and optional letters
 * for the HMI flags.
 */
using System;
using Start;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Sharing the collection with the other classes whose jobs make controller targets makes xUnit
    /// run these tests one after another, not in parallel with them.
    /// </summary>
    [Collection("Controller targets")]
    public class LangIecplPluginTests
    {
        [Fact]
        public void HmiTagsJobHandsTheHmiTheTagsWithTheirNamesAddressesIdsAndAccess()
        {
            // The trailing letters set the HMI flags: "va" comes out writable and "var" does not.
            Assert.Equal(string.Join(Environment.NewLine, "table Motor: 2 of 2 tags",
                "Start \"Start\" %I0.0 Bool lid=3 path=3 hmi: visible=True accessible=True writable=True",
                "Speed \"Speed\" %IW2 Int lid=4 path=4 hmi: visible=True accessible=True writable=False"),
                Host.Run("hmi-tags", "Motor", "Start:%I0.0:Bool:3:va", "Speed:%IW2:Int:4:var"));
        }

        [Fact]
        public void ATagWithoutValidTypeSafeAddressIsLeftOutAndOneTheHmiCannotReachIsNotWritable()
        {
            // Old, with id 0, is left out and named in the header; Hidden, given no letters, has
            // every HMI flag false.
            Assert.Equal(string.Join(Environment.NewLine, "table T: 1 of 2 tags (left out: Old)",
                "Hidden \"Hidden\" %Q0.1 Bool lid=7 path=7 hmi: visible=False accessible=False writable=False"),
                Host.Run("hmi-tags", "T", "Old:%M1.0:Bool:0:va", "Hidden:%Q0.1:Bool:7"));
        }

        [Fact]
        public void HmiDbJobHandsTheDataBlocksRecordWithItsNameAndItsControllersScope()
        {
            Assert.Equal("Recipe: record 'Recipe': scope S71500, block type InstanceDataBlock, generic addressing True, 0 member(s)", Host.Run("hmi-db", "DB2=Recipe", "children"));
            // A block argument without "=NAME" is refused with the usage text.
            Assert.StartsWith("a block is KIND[NUMBER]=NAME", Assert.Throws<ArgumentException>(() => Host.Run("hmi-db", "DB2")).Message);
        }
    }
}
