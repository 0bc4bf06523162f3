using System;
using Start;
using Xunit;

namespace Tests
{
    public class SafetyCompareTests
    {
        const string NotResponsible = "stops at InvalidOperationException: Client is not responsible for this object. Please ask IsResponsible before!";

        static string[] Lines(string job, params string[] args) => Host.Run(job, args).Split(new[] { Environment.NewLine }, StringSplitOptions.None);

        [Fact]
        public void CompareOfTwoFCpusGoesThroughTheHookToTheCompareServiceWhoseProgramCompareStaysBehindTheSignatureCheck()
        {
            string[] lines = Lines("safety-compare", "F-FB1=Main,FC2=Calc", "F-FB1=Main,FC2=Calc");

            Assert.Equal("responsible for PLC_1's program blocks: True", lines[0]);
            Assert.Equal("right match: Program blocks", lines[1]);
            Assert.StartsWith("compare: refused, the safety signature service does not attach: its assemblies' signature check stays in force (DllNotFoundException", lines[2]);
            // The F-block's interface is made and initialized, so its sections reach the compare as the standard block's do.
            Assert.Equal("compare block Main: Equal, details: MsgCheckSumDifferent", lines[3]);
            Assert.Equal("compare block Calc: Equal, details: MsgCheckSumDifferent", lines[4]);
        }

        [Fact]
        public void CompareOfAStandardDbAnnouncesItAsCreatedToTheStructureHandlerAndIsEqual()
        {
            // The created DB is announced through 024's forwarder to the handler the start subscribes, as the framework's structure provider.
            Assert.Equal("compare block Data: Equal, details: MsgCheckSumDifferent", Lines("safety-compare", "FB7=Motor,DB4=Data", "F-FB8=Guard,FB7=Motor,DB4=Data")[4]);
        }

        [Fact]
        public void CompareOfAnFDbMakesItsInterfaceByItsBlockTypeFamilyAndFindsItEqualToItself()
        {
            // 010's part factory takes the data block by the class its logic reports (InstanceDataBlock) and its family, DB, as Global,
            // which survives the Idb mask; its sections' members are told apart by the type flags each type data holds.
            Assert.Equal("compare block D: Equal, details: MsgCheckSumDifferent", Lines("safety-compare", "F-DB1=D", "F-DB1=D")[3]);
        }

        [Fact]
        public void HookAnswersOnlyForTheProgramBlocksOfAControllerInTheSafetyDomain()
        {
            Assert.Equal("responsible for PLC_1's program blocks: False", Lines("safety-compare", "FB1=Main", "F-FB1=Main", "off")[0]);
        }

        [Fact]
        public void SearchFiltersTheFBlocksItAnswersForAndRefusesTheOthersThenBuildsTheFCpusSearchDocuments()
        {
            string[] lines = Lines("safety-search", "F-FB1=Main,FC2=Calc", "FC1=Std", "FilterFailsafeBlocks");

            Assert.Equal(new[]
            {
                "PLC_1 Main responsible: True", "PLC_1 Main filtered (FilterFailsafeBlocks): True",
                "PLC_1 Calc responsible: False", "PLC_1 Calc filtered (FilterFailsafeBlocks): " + NotResponsible,
                "PLC_2 Std responsible: False", "PLC_2 Std filtered (FilterFailsafeBlocks): " + NotResponsible,
                "search types: Siemens.Welrator.Safety.Model.FailsafeInfo, Siemens.Welrator.Safety.Model.RuntimegroupInfo",
                "documents: : Name=, Name=MsgGlobalSearchSaeInfoText; Main: Name=Main, Name=MsgGlobalSearchSaeInfoText; Calc: Name=Calc, Name=MsgGlobalSearchSaeInfoText",
                "field Name: Name=MsgGlobalSearchSaeInfoText",
            }, lines);
            Assert.Equal("field Other: Other=Safety:NotYetImplemented", Lines("safety-search", "F-FB1=Main", "FC1=Std", "AllBlocks", "Other")[6]);
        }

        [Theory]
        [InlineData("AllBlocks", "True")]
        [InlineData("FilterStandardBlocks", "False")]
        [InlineData("FilterStandardBlocks,FilterFailsafeBlocks", "False")]
        public void BlockFilterFiltersAnFBlockOnlyWithoutAFilterFlagOrWithTheFailsafeFlagAlone(string filter, string filtered)
        {
            Assert.Equal($"PLC_1 Main filtered ({filter}): {filtered}", Lines("safety-search", "F-FB1=Main", "FC1=Std", filter)[1]);
        }
    }
}
