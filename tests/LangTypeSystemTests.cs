/*
 * Checks the ref-types job, which builds each given type and its reference type, writes the
 * reference and reads it back. An argument can carry a format prefix such as SPLT= followed by a
 * written number. Each output line shows the type, its reference, the written form and the
 * read-back reference. An unknown name such as Motor comes out as Undef with rid zero. The other
 * tests check that an unsupported format, and texts that are no written type, are refused with the
 * type system's messages.
 */
using System;
using Start;
using Xunit;

namespace Tests
{
    public class LangTypeSystemTests
    {
        [Fact]
        public void RefTypesJobMakesWritesAndReadsBackReferences()
        {
            // The array line shows the reference keeping its element type and its two dimensions
            // through the write and read.
            Assert.Equal(string.Join(Environment.NewLine,
                "Int: Int (Int, rid 0x02000006) -> REF_TO Int (Reference, rid 0x02200006), written SPLT 35651590:REF_TO Int, read back REF_TO Int (Reference, rid 0x02200006)",
                "Motor: Motor (Undef, rid 0x00000000) -> REF_TO Undef (Reference, rid 0x00000000), written SPLT 0:REF_TO Undef, read back REF_TO Undef (Reference, rid 0x00000000)",
                "SPLT=33619974:Array[0..3, 1..2] of Int: Array[0..3, 1..2] of Int (Array, rid 0x02010006) -> REF_TO Array[0..3, 1..2] of Int (Reference, rid 0x02210006, to an array of Int, 2 dimension(s)), written SPLT 35717126:REF_TO Array[0..3, 1..2] of Int, read back REF_TO Array[0..3, 1..2] of Int (Reference, rid 0x02210006, to an array of Int, 2 dimension(s))"),
                Host.Run("ref-types", "Int", "Motor", "SPLT=33619974:Array[0..3, 1..2] of Int"));
        }

        [Fact]
        public void RefTypesJobRefusesAFormatTheIdentManagerDoesNotRead()
        {
            // The exception type is checked by name, with no compile-time reference to it.
            Exception refused = Assert.ThrowsAny<Exception>(() => Host.Run("ref-types", "XML=Int"));
            Assert.Equal("IdentManagerException", refused.GetType().Name);
            // The double space is part of the message text as produced.
            Assert.Equal("DataTypeFormat: XML  not supported.", refused.Message);
        }

        [Fact]
        public void TypeSystemRefusesATextThatIsNoWrittenType()
        {
            // After SPLT= a written number is expected before the colon, so a bare name is
            // refused.
            Assert.Equal("Not a serialized type: 'Int'", Assert.ThrowsAny<Exception>(() => Host.Run("ref-types", "SPLT=Int")).Message);
            // A written array number paired with a name that gives no dimensions is refused.
            Assert.StartsWith("An array's name gives its dimensions", Assert.ThrowsAny<Exception>(() => Host.Run("ref-types", "SPLT=33619974:Int")).Message);
        }
    }
}
