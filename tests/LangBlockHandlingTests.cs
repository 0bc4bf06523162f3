/*
 * Drives the host's compile-result job and checks the text it reports back: whether there were
 * errors, each error message, and the hex blobs for each kind of block. A db reports its error
 * list, omsp, classic, retain and volatile lines; a udt reports only up to its omsp line; a code
 * block reports only the error lines. The last test checks that a missing error message and a hex
 * blob of odd length are rejected.
 */
using System;
using Start;
using Xunit;

namespace Tests
{
    public class LangBlockHandlingTests
    {
        [Fact]
        public void CompileResultJobReadsBackWhatThePlugInSet()
        {
            // Several errors and omsp blobs are joined with " | ", and a kind with no blob prints
            // "-".
            Assert.Equal(string.Join(Environment.NewLine, "has errors: True", "errors: Type not found | Bad offset", "omsp: 0102 | 03",
                    "classic: -", "retain: 00FF", "volatile: -"),
                Host.Run("compile-result", "db", "error:Type not found", "error:Bad offset", "omsp:0102", "omsp:03", "retain:00FF"));
        }

        [Fact]
        public void CompileResultWithoutErrorsOrBlobsReadsBackEmptyLists()
        {
            Assert.Equal(string.Join(Environment.NewLine, "has errors: False", "errors: -", "omsp: -"), Host.Run("compile-result", "udt"));
            Assert.Equal(string.Join(Environment.NewLine, "has errors: False", "errors: -"), Host.Run("compile-result", "code"));
        }

        [Fact]
        public void CompileResultRefusesAMissingErrorMessageAndAnOddHexBlob()
        {
            Assert.Throws<ArgumentNullException>(() => Host.Run("compile-result", "code", "error"));
            Assert.Throws<ArgumentNullException>(() => Host.Run("compile-result", "db", "error"));
            // "00F" has three hex digits and cannot make whole bytes, so it is refused.
            Assert.Throws<ArgumentException>(() => Host.Run("compile-result", "db", "retain:00F"));
        }
    }
}
