using System;
using Start;
using Xunit;

namespace Tests
{
    public class SafetyOpennessTests
    {
        [Fact]
        public void OpennessStopsAtTheKnowledgeBaseBeforeTheAdministrationAndRefusesAWrongCommandObjectAndAnUnknownCommand()
        {
            string[] lines = Host.Run("safety-openness", "SafetyAdministration.LoginToSafetyOfflineProgram=abc", "SafetyAdministration.LoginToSafetyOfflineProgram@plc=abc", "Common.Frobnicate")
                .Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            // 068's loader asks the F-CPU whether its failsafe functionality is active, which 073 reads through the safety know-how's signed knowledge base.
            Assert.StartsWith("PLC_1 safety administration: stops at DirectoryNotFoundException: ", lines[0]);
            Assert.Contains("S7FP/BusinessLogic/KnowledgeBase", lines[0].Replace('\\', '/'));
            Assert.Equal("SafetyAdministration.LoginToSafetyOfflineProgram: stops at InvalidOperationException: not sent, PLC_1 has no safety administration", lines[1]);
            Assert.Equal("SafetyAdministration.LoginToSafetyOfflineProgram@plc: stops at InvalidOperationException: Wrong commandObject, expected type: 'safetyAdministration'", lines[2]);
            Assert.Equal("Common.Frobnicate: no target", lines[3]);
        }
    }
}
