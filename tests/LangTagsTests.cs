/*
 * Checks the tag-filter job and the tag address, scope, visitor and filter types behind it. Most
 * tests pass a filter expression, a sort order and tag texts of the form name:address:type, with
 * an optional fourth field. The job prints each matching tag on its own line, or 'no tag matches'.
 * Names written with a leading asterisk are printed without it. Other tests read addresses
 * directly through TagAddress, compare the tag-scope job's equality and resolution lines, and
 * check that a custom filter is refused by a visitor of another element type.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.Tags.DOLExternal.Address;
using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation;
using Siemens.Welrator.Lang.Tags.DOLExternal.Navigation.Filters;
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
using Start;
using Xunit;

namespace Tests
{
    public class LangTagsTests
    {
        /// <summary>
        /// Seven tags over the input, memory and timer areas. The fourth field, where present, is
        /// printed last, as Tank on Level and Flag.
        /// </summary>
        static readonly string[] s_Tags = { "Start:%I0.0:Bool", "*Stop:%I0.1:Bool", "Speed:%IW2:Int", "*Level:%MW10:Int:Tank", "Flag:%M10.1:Bool:Tank", "Fill:%MB10:Byte", "*Run:%T5:S5Time" };

        /// <summary>
        /// Job arguments are the filter, then the order, then all seven tags; "-" is the order
        /// given when the test names none.
        /// </summary>
        static string Filter(string filter, string order = "-") => Host.Run("tag-filter", new[] { filter, order }.Concat(s_Tags).ToArray());

        [Fact]
        public void FilterJobKeepsTheTagsTheFilterPassesInTheCrossReferenceOrder()
        {
            // Level (MW10), Fill (MB10) and Flag (M10.1) all overlap byte 10 of the memory area.
            // The order 'byte,bit,width-' sorts by byte, then by bit, then by width descending.
            // That gives Level (bit 0, 16 bits), then Fill (bit 0, 8 bits), then Flag (bit 1, 1
            // bit).
            Assert.Equal(string.Join(Environment.NewLine, "Level %MW10 Int Tank", "Fill %MB10 Byte", "Flag %M10.1 Bool Tank"),
                Filter("area=Memory&address=%MW10", "byte,bit,width-"));
            // '|' separates alternatives and '&' joins conditions inside one. Stop is the input at
            // %I0.1. 'start=%M10.1' keeps Flag but not Level or Fill, which both start at bit 0 of
            // byte 10.
            Assert.Equal(string.Join(Environment.NewLine, "Stop %I0.1 Bool", "Flag %M10.1 Bool Tank"), Filter("area=Input&address=%I0.1|area=Memory&start=%M10.1"));
            // Run, timer 5, is the only tag that passes both conditions.
            Assert.Equal("Run %T5 S5Time", Filter("used&number=5"));
            // Neither timer 7 nor timer 9 is in the list, so both alternatives fail.
            Assert.Equal("no tag matches", Filter("address=%T7|start=%T9"));
            // No tag is named Nothing, and the Tank tags are Int and Bool, not Byte.
            Assert.Equal("no tag matches", Filter("name=Nothing|table=Tank&type=Byte"));
        }

        [Fact]
        public void FilterJobRefusesAddressesNumbersAndFiltersItCannotApply()
        {
            // The letter O in place of a zero makes the start address unreadable; the message
            // quotes the text as given.
            Assert.Contains("'%MW1O' is no valid address", Assert.Throws<ArgumentException>(() => Filter("start=%MW1O")).Message);
            // '%MX10' is refused with the same exception type as an unreadable address.
            Assert.Throws<ArgumentException>(() => Filter("address=%MX10"));
            // number takes a plain number, so 'T5' with its area letter is refused.
            Assert.Throws<ArgumentException>(() => Filter("number=T5"));
            // 'system' parses but cannot be applied to tags, so it is reported as not supported
            // rather than as a bad argument.
            Assert.Throws<NotSupportedException>(() => Filter("system"));
            // A tag line with an empty address field is refused before any filtering.
            Assert.Throws<ArgumentException>(() => Host.Run("tag-filter", "-", "-", "NoAddress::Bool"));
        }

        [Fact]
        public void ScopeJobMakesATargetScopeOverTheTargetAndItsUnitsThatResolvesToNoSingleObject()
        {
            // Object ids are the process's: the ones printed are those of the objects the job made, whatever was made before.
            string[] target = Host.Run("tag-scope", "target", "objects", "2").Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("scope: TargetScope over ObjectFrameObjects", target[0]);
            Assert.Matches(@"^objects: \d+, \d+, \d+$", target[1]);
            // The scope equals one made the same way, but not one over the cache or over another
            // object. Resolving it to one object throws, since it spans several objects.
            Assert.Equal(new[] { "equal to the same scope: True, to one over the cache: False, to one over another object: False",
                "resolved object: InvalidOperationException: The TargetScope may has multiple coreObjects" }, target.Skip(2));
            string[] unit = Host.Run("tag-scope", "unit", "cache").Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // For a unit scope over the cache, the last three lines are the objects line, the
            // equality line and the resolved-object line.
            Assert.Equal("equal to the same scope: True, to one over the objects: False, to one over another object: False", unit[unit.Length - 2]);
            // The resolved object is the single object the objects line lists, so only the label
            // differs.
            Assert.Equal(unit[unit.Length - 3].Replace("objects: ", "resolved object: "), unit[unit.Length - 1]);
        }

        /// <summary>
        /// Addresses are read without regard to case and with or without the percent sign, as
        /// 'qx3.2' shows. A counter has no byte address and reads as 16 bits. An invalid text reads
        /// as Undef with all zeros: bit 8 is past 7, a word address takes no bit, and 99999999999
        /// exceeds a uint byte address.
        /// </summary>
        [Theory]
        [InlineData("qx3.2", TagAddressArea.Output, 3u, 2u, 1)]
        [InlineData("%MD12", TagAddressArea.Memory, 12u, 0u, 32)]
        [InlineData("%C4", TagAddressArea.Counter, 0u, 0u, 16)]
        [InlineData("%I0.8", TagAddressArea.Undef, 0u, 0u, 0)]
        [InlineData("%IW2.0", TagAddressArea.Undef, 0u, 0u, 0)]
        [InlineData("%MB99999999999", TagAddressArea.Undef, 0u, 0u, 0)]
        public void AddressesAreReadWithAreaWidthByteAndBitOrAreInvalid(string text, TagAddressArea area, uint byteAddress, uint bit, int size)
        {
            var address = new TagAddress(text);
            // All five properties are compared as one tuple, so a failure shows every value.
            // IsValid is expected exactly when the size is above zero.
            Assert.Equal((area, byteAddress, bit, size, size > 0), (address.Area, address.ByteAddress, address.BitOffset, address.SizeInBits, address.IsValid));
        }

        [Fact]
        public void BitsOverlapOnlyTheSameBitWhileWiderAccessesOverlapEveryByteTheyCover()
        {
            // A bit tag overlaps only the same bit, so %M10.0 misses Flag at %M10.1.
            Assert.Equal("no tag matches", Host.Run("tag-filter", "address=%M10.0", "-", "Flag:%M10.1:Bool"));
            // %MB10 covers Flag's bit. %M9.7 lies in byte 9 of Word %MW8, which covers bytes 8 and
            // 9. Next at %MW11 covers bytes 11 and 12, which neither alternative touches.
            Assert.Equal("Flag %M10.1 Bool" + Environment.NewLine + "Word %MW8 Int", Host.Run("tag-filter", "address=%MB10|address=%M9.7", "-", "Flag:%M10.1:Bool", "Word:%MW8:Int", "Next:%MW11:Int"));
        }

        [Fact]
        public void CustomFiltersRunOnlyInAVisitorOfTheirElementType()
        {
            // OddLength filters strings while TagFilterVisitor visits tags, so accepting the
            // visitor is refused.
            Assert.Throws<ArgumentException>(() => new OddLength().Accept(new TagFilterVisitor()));
            // Combining a filter with null through & is refused.
            Assert.Throws<ArgumentNullException>(() => FilterFactory.NameFilter("a") & null);
        }

        /// <summary>
        /// A custom filter over strings, used only for the element type mismatch; its predicate
        /// keeps strings of odd length.
        /// </summary>
        sealed class OddLength : CustomFilter<string>
        {
            public override bool Predicate(string obj) => obj.Length % 2 == 1;
        }
    }
}
