/*
 * Tests the naming and constant-parsing helpers: the name-check and parser-result jobs, a
 * background task job, and NamespaceUtilities called directly. The jobs print one line per
 * argument, so each expectation is built with Lines.
 */
using System;
using Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Start;
using Xunit;

namespace Tests
{
    public class LangPlatformDOLInternalTests
    {
        static string Lines(params string[] lines) => string.Join(Environment.NewLine, lines);

        [Fact]
        public void NameCheckJobSplitsAtTheLastDotAndRefusesDoubleOrTrailingUnderscoresLeadingDigitsAndEmptyNames()
        {
            // Each name is split at its last dot into an entity and a namespace (shown in
            // brackets). Validation quotes the offending part: a__b and 1a in the namespace, or
            // Name_ itself. An empty name is refused outright.
            Assert.Equal(Lines("A.B.X: X [A.B], valid", "X.X: X [X], valid", "_a: _a, valid", "a__b.X: X [a__b], invalid 'a__b'",
                    "Name_: Name_, invalid 'Name_'", "1a.b: b [1a], invalid '1a'", ": refused, parameter fullyQualifiedName must not be empty string"),
                Host.Run("name-check", "A.B.X", "X.X", "_a", "a__b.X", "Name_", "1a.b", ""));
        }

        [Fact]
        public void ParserResultJobCountsOnlyNoneAsSuccessAndRefusesUnknownErrors()
        {
            // A result can be given by name in any case or by number, and only None counts as
            // success. Unknown names and numbers throw.
            Assert.Equal(Lines("None (0): successful", "WrongFormatOfValue (2): failed"), Host.Run("parser-result", "none", "2"));
            Assert.Throws<ArgumentException>(() => Host.Run("parser-result", "Bogus"));
            Assert.Throws<ArgumentException>(() => Host.Run("parser-result", "99"));
            // The default, zero value of the result type is None, so it is successful.
            Assert.True(default(ConstantValueParserResult).IsSuccessful);
        }

        [Fact]
        public void BackgroundTaskJobPreparesRunsAndFinishesEachTriggerAndHandsErrorsToTheHandler()
        {
            // The leading words prepare, finish and handle switch those steps on. The next
            // argument is the namespace and the rest are triggers. An invalid or empty name is
            // passed to the handler between prepare and finish.
            Assert.Equal(Lines("prepare X", "run X: A.B.X", "finish X", "prepare a__b", "handled a__b: invalid name 'a__b'", "finish a__b",
                    "prepare ", "handled : parameter entityName must not be empty string", "finish "),
                Host.Run("background-task", "prepare", "finish", "handle", "A.B", "X", "a__b", ""));
            // Without SetPrepare the task skips Prepare, without SetFinish it has no finish step.
            Assert.Equal("run X: X", Host.Run("background-task", "", "X"));
            // Without a handler the error of the worker thread is rethrown to the caller.
            var error = Assert.Throws<ArgumentException>(() => Host.Run("background-task", "finish", "A", "X", "bad__name"));
            // The worker thread's exception reaches the caller with its type and message intact.
            Assert.Equal("invalid name 'bad__name'", error.Message);
        }

        [Fact]
        public void NamespaceUtilitiesTellNullFromEmptyAndJoinAnEmptyNamespaceToTheBareName()
        {
            Assert.Throws<ArgumentNullException>(() => NamespaceUtilities.GetFullyQualifiedName(null, "A"));
            Assert.Throws<ArgumentNullException>(() => NamespaceUtilities.GetFullyQualifiedName("X", null));
            Assert.Throws<ArgumentNullException>(() => NamespaceUtilities.SplitNamespaceToParts(null));
            var empty = Assert.Throws<ArgumentException>(() => NamespaceUtilities.SplitNamespaceToParts(""));
            // An empty namespace throws ArgumentException but not ArgumentNullException, so null
            // and empty can be told apart.
            Assert.IsNotType<ArgumentNullException>(empty);
            Assert.Equal("X", NamespaceUtilities.GetFullyQualifiedName("X", ""));
            // Consecutive dots yield an empty part; they are neither merged nor refused.
            Assert.Equal(new[] { "A", "", "B" }, NamespaceUtilities.SplitNamespaceToParts("A..B"));
        }
    }
}
