/*
 * Exercises the F-CPU jobs through Host.Run: classifying controllers, default block names and
 * number ranges, runtime groups, F-communications, the safety password and the safety editor
 * window, and also calls three of the editor's type converters directly. Many expected texts end
 * at a service the Project context lacks, so each test fixes how far its job gets before it stops.
 * The protected-project test changes a shared service and sets it back afterwards.
 */
using System;
using System.Collections;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;
using Start;
using Xunit;

namespace Tests
{
    public class SafetyFCpuTests
    {
        /// <summary>
        /// This is the text the runtime-group and communication jobs print when they reach the
        /// block generation service, which is not in the Project context.
        /// </summary>
        const string BlockGeneration = "stops at InvalidOperationException: no DLC 'Siemens.Welrator.Safety.Common.BlockGeneration.BlockGenerationService' in the Project context";

        [Fact]
        public void ClassifyPutsAnFCapableControllerInTheDomainWhereTheFomMakesItsFCpuAndRefusesAControllerWithoutItsFCapability()
        {
            // A bare name without =on or =off is refused and is not taken as either.
            string result = Host.Run("safety-classify", "PLC_1=on", "PLC_2=off", "PLC_3");

            Assert.Equal(string.Join(Environment.NewLine, "PLC_1 (F-capable on) IsInDomain: IsFailsafe", "PLC_1 F-CPU: FCpu 'PLC_1'",
                "PLC_2 (F-capable off) IsInDomain: NotOk", "PLC_3: refused, give NAME=on or NAME=off"), result);
        }

        [Fact]
        public void BlocksGiveTheDefaultNamesAndStopAtTheRangesFacadeBehindTheSignatureCheckAndAnInvertedRangeIsRefusedByTheBlockRange()
        {
            string[] lines = Host.Run("safety-blocks", "FB=100-199", "DB=300-200", "XX=5-6").Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            Assert.Equal("main safety FB: MsgDefaultMainBlocknameWithAppendix", lines[0]);
            // The well-formed FB range gets through parsing and stops at the facade, which is not
            // in the Project context; the inverted DB range stops earlier, in the block range's
            // own bounds check.
            Assert.Equal("set FB=100-199: stops at InvalidOperationException: no DLC 'Siemens.Welrator.Safety.Facade.FEngineFacadeDlc' in the Project context", lines[6]);
            Assert.Equal("set DB=300-200: stops at ArgumentException: lowerBound is greater than upperBound", lines[7]);
            Assert.Equal("set XX=5-6: refused, KIND is FB, FC or DB", lines[8]);
        }

        [Fact]
        public void RuntimegroupsRunTheCommandTargetUntilTheBlockGenerationBehindTheSignatureCheckAndListNoGroups()
        {
            // frobnicate is not a step, so the job names the steps it knows; after each entry the
            // group list is still empty.
            string result = Host.Run("safety-runtimegroups", "create=RTG1", "frobnicate=RTG1");

            Assert.Equal(string.Join(Environment.NewLine, "create=RTG1: " + BlockGeneration + "; runtime groups: none",
                "frobnicate=RTG1: stops at ArgumentException: no step frobnicate: create, delete, maxcycletime; runtime groups: none"), result);
        }

        [Fact]
        public void CommunicationStopsAtTheBlockGenerationBehindTheSignatureCheck()
        {
            Assert.Equal("create=COMM1:UDT_1:200: " + BlockGeneration, Host.Run("safety-communication", "create=COMM1:UDT_1:200"));
        }

        [Fact]
        public void PasswordIsDefinedAndAWrongOldPasswordChangesNothing()
        {
            // After "define abc", the modify gives the wrong old password; it still answers Ok,
            // True, but the password stays unchanged.
            string result = Host.Run("safety-password", "define", "abc", "modify", "wrong", "def");

            Assert.Equal(string.Join(Environment.NewLine,
                "S7FP.DefinePassword: Ok, True; password: set, changed",
                "S7FP.ModifyPassword: Ok, True; password: set, unchanged"), result);
        }

        [Fact]
        public void PasswordCommandsOfAProtectedProjectDoNothing()
        {
            // This is the service the jobs consult, so setting its flag here changes what Host.Run
            // does.
            var protection = (Siemens.Automation.Umac.Impl.BL.ProjectProtection.ProjectProtectionService)Start.Entries.Dlc.Load(
                "Siemens.Automation.Umac.Impl.BL.ProjectProtection.ProjectProtectionService");
            protection.IsProjectProtected = true;
            // The finally block clears the flag so that later runs see an unprotected project
            // again.
            try
            {
                // In a protected project DefinePassword answers Unknown, and no password is set.
                Assert.Equal("S7FP.DefinePassword: Unknown; password: none, unchanged", Host.Run("safety-password", "define", "abc"));
            }
            finally
            {
                protection.IsProjectProtected = false;
            }
        }

        [Fact]
        public void SafetyEditorOpensOnTheGeneralLeafShowsItsViewsUpToTheRuntimeGroupsKnowledgeBaseAndCloses()
        {
            // The editor's view tree is printed one control per line with indentation; the
            // Contains checks match whole lines, so the leading spaces are part of each
            // expectation.
            string[] lines = Host.Run("safety-window", "SafetyEditor").Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal("S7FP.OpenSAE: Refuse", lines[0]);
            Assert.StartsWith("editor 'ShortCaption'", lines[1]);
            Assert.Contains("          FailsafeGeneralLeaf ", lines);
            // The AddRuntimeGroup leaf stops because the knowledge base directory is not found.
            Assert.Contains(lines, l => l.StartsWith("S7FP.OpenSAE FailsafeLeaf=AddRuntimeGroup: stops at DirectoryNotFoundException:") && l.Contains("S7FP/BusinessLogic/KnowledgeBase"));
            Assert.Contains("S7FP.OpenSAE FailsafeLeaf=FCommunications: Refuse", lines);
            Assert.Contains("          FailsafeCommunicationsLeaf ", lines);
            Assert.Contains("          FailsafeProtectionLeaf ProtectionLeaf", lines);
            Assert.Contains("              Button m_ButtonDefineChange 'HeadingButtonDefine'", lines);
            Assert.Equal("editor closed: True", lines[lines.Length - 1]);
        }

        [Fact]
        public void SafetyEditorsDateTimeConverterTakesAnEditedTextBackAsTheDateTime()
        {
            // ConvertFrom returns the parsed DateTime as an object, and Assert.Equal compares it
            // with the expected value.
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5),
                new FailsafeDateTimeConverter().ConvertFrom(null, CultureInfo.InvariantCulture, "2024-01-02 03:04:05"));
        }

        [Fact]
        public void SafetyEditorsBlockListConverterGivesAnEmptyListAsItsNoBlockText()
        {
            // null is passed to the constructor; converting an empty list does not need it here.
            var converter = new BlockCollectionConverter(null);
            Assert.True(converter.CanConvertTo(typeof(string)));
            Assert.Equal(new MultiLanguageString("MsgNoBlockAvailable", typeof(FProgramResources)).ToString(), converter.ConvertToString(new ArrayList()));
        }

        [Fact]
        public void SafetyEditorsExecutionTimeConverterGivesAMissingTimeAsItsNotAvailableText()
        {
            var converter = new Siemens.Welrator.Safety.UI.TypeConverters.ExecutionTimeConverter();
            Assert.Equal("5", converter.ConvertToString(5u));
            // null converts to the same text as the converter's MultiLanguageString for null,
            // which is its not-available text.
            Assert.Equal(converter.ConvertTo(null, typeof(MultiLanguageString)).ToString(), converter.ConvertToString(null));
        }

        [Fact]
        public void PasswordIsRemovedOnlyWithTheRightOldPassword()
        {
            // The three commands print three lines: the define, the remove with the wrong password
            // and the remove with the right one.
            string[] lines = Host.Run("safety-password", "define", "abc", "remove", "wrong", "remove", "abc").Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            // With the wrong old password the remove answers Ok, False and leaves the password
            // set.
            Assert.Equal("S7FP.RemovePassword: Ok, False; password: set, unchanged", lines[1]);
            Assert.Equal("S7FP.RemovePassword: Ok, True; password: none, changed", lines[2]);
        }
    }
}
