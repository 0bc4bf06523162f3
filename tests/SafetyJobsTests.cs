/*
 * Exercises safety jobs that share the start's one project: the OPC UA safety data check, the
 * global settings, creating safety objects with initializers, the upgrade of F-CPUs, the password
 * windows, F-address assignment and the channel layout of a diverse module. Each job prints its
 * results line by line, and the tests compare that text or check its start or end.
 */
using System;
using Start;
using Xunit;

namespace Tests
{
    // Its upgrade job converts every controller of the start's one project, where the jobs of this collection make theirs.
    [Collection("Controller targets")]
    public class SafetyJobsTests
    {
        [Fact]
        public void OpcUaCheckTakesBuiltInTypeIdsAndRefusesArraysAsSafetyData()
        {
            // Each field is named in order, F1, F2, F3, and shows its built-in type's node id in
            // namespace 0.
            Assert.Equal(string.Join(Environment.NewLine, "F1: Boolean ns=0;i=1", "F2: Int16 ns=0;i=4", "F3: Int32 ns=0;i=6", "valid as safety data: True"),
                Host.Run("safety-opcua-check", "safety", "Boolean,Int16,Int32"));
            // An Int16 array is refused as safety data, and so is Float, while the nonsafety check
            // accepts types such as UInt64, Double, String and DateTime.
            Assert.EndsWith("valid as safety data: False", Host.Run("safety-opcua-check", "safety", "Boolean,Int16[2]"));
            Assert.EndsWith("valid as safety data: False", Host.Run("safety-opcua-check", "safety", "Boolean,Float"));
            Assert.EndsWith("valid as nonsafety data: True", Host.Run("safety-opcua-check", "nonsafety", "SByte,UInt64,Double,String,DateTime"));
        }

        [Fact]
        public void SettingsJobWritesAndReadsTheGlobalSettingsAndCutsTheUserNameTo256Characters()
        {
            // The sequence writes and reads back each setting, and its last entry writes
            // SafetyModificationsPossible=true again, undoing the first write.
            string result = Host.Run("safety-settings", "SafetyModificationsPossible=false", "AreSafetyModificationsPossible",
                "UsernameForFChangeHistory=" + new string('u', 300), "GetUsernameForFChangeHistory",
                "GenerationOfDefaultFailsafeProgram=true", "GetGenerationOfDefaultFailsafeProgram", "SafetyModificationsPossible=true");

            // The 300-character user name reads back as its first 256 characters.
            Assert.Equal(string.Join(Environment.NewLine, "SafetyModificationsPossible: Executed", "AreSafetyModificationsPossible: Executed False",
                "UsernameForFChangeHistory: Executed", $"GetUsernameForFChangeHistory: Executed \"{new string('u', 256)}\" (256 characters)",
                "GenerationOfDefaultFailsafeProgram: Executed", "GetGenerationOfDefaultFailsafeProgram: Executed True", "SafetyModificationsPossible: Executed"), result);
            // "maybe" is not a Boolean, so the conversion fails with InvalidCastException.
            Assert.Throws<InvalidCastException>(() => Host.Run("safety-settings", "SafetyModificationsPossible=maybe"));
        }

        [Fact]
        public void CreateJobMakesAnFBlockInfoUnderThePlcWithItsInitializerAndNothingOfAnUnknownType()
        {
            // Only the IFBlockInfo.<attribute> initializers are echoed after the creation line;
            // Comment=skipped does not appear.
            Assert.Equal(string.Join(Environment.NewLine, "Common.Create: Success, FBlockInfo under PLC_1", "IFBlockInfo.BlockNumber=5", "IFBlockInfo.IsHiddenFromUser=True"),
                Host.Run("safety-create", "FBlockInfo", "IFBlockInfo.BlockNumber=5", "IFBlockInfo.IsHiddenFromUser=true", "Comment=skipped"));
            // FBlock is not a type the job creates, so the job reports success with nothing
            // created.
            Assert.Equal("Common.Create: Success, nothing created", Host.Run("safety-create", "FBlock", "IFBlockInfo.BlockNumber=5"));
        }

        [Fact]
        public void CreateJobOfAFailsafeInfoPrintsItsStopAtTheLibraryServiceBehindTheSignatureCheck()
        {
            Assert.Equal("Common.Create: stops at InvalidOperationException: no DLC 'Siemens.Welrator.Safety.Runtime.Library.FailsafeLibraryService' in the Project context",
                Host.Run("safety-create", "FailsafeInfo"));
        }

        [Fact]
        public void UpgradeJobConvertsFromTheVersionTheResolverGivesThroughTheHookCycles()
        {
            // Whether the shared project holds a controller or not, the upgrade of its F-CPUs runs through.
            string result = Host.Run("safety-upgrade", "5.0.0.14", "4");
            Assert.StartsWith(string.Join(Environment.NewLine, "converts from: V19", "  hook cycles passed: 4", "  old version of FailsafeInfo: 5.0.0.14"), result);
            Assert.EndsWith("Convert: False", result);
            Assert.StartsWith("converts from: Undefined", Host.Run("safety-upgrade", "21.0.0.1", "3"));
        }

        [Fact]
        public void WindowJobShowsAPasswordViewWithItsControlsAndListsTheViewsForAnUnknownName()
        {
            Assert.StartsWith("no window nothing; the windows: change-password, define-password", Host.Run("safety-window", "nothing"));
            string output = Host.Run("safety-window", "define-password");
            Assert.StartsWith("Siemens.Welrator.Safety.UI.DefinePasswordView: 'DefinePasswordView'", output);
            Assert.Contains("  SecureTextBox m_textBoxConfirmPassword", output);
            Assert.Contains("  GraphicsContainer m_graphicContainerLock", output);
        }

        [Fact]
        public void FAddressAssignmentIsEnabledForAStationWithFModulesAndForAHeadModuleOnlyWhenAssignedToACpu()
        {
            // Assignment is enabled for a CPU with an F-module and for a head module given with
            // >1. A head module without it stays disabled, and so does a CPU with standard modules
            // only.
            Assert.Equal(string.Join(Environment.NewLine, "PLC_1 (F-DI_1, DQ_2): assign F-addresses enabled", "IM_2 (F-DI_3, F-DQ_4): assign F-addresses enabled",
                "IM_3 (F-DI_5): assign F-addresses disabled", "PLC_4 (DI_6): assign F-addresses disabled"),
                Host.Run("safety-faa", "cpu:F-DI_1,DQ_2", "head>1:F-DI_3,F-DQ_4", "head:F-DI_5", "cpu:DI_6"));
            // When a head module given with >1 is the only station, the job fails with
            // FormatException.
            Assert.Throws<FormatException>(() => Host.Run("safety-faa", "head>1:F-DI_1"));
        }

        [Fact]
        public void ARealChannelOfADiverseModuleTakesFourBytesOfItsInputData()
        {
            // The data structure by which the diverse module determiner lays out an F-module's channels: one Real input channel.
            Type type = typeof(Siemens.Welrator.Safety.Interface.FOM.ProfisafeDataType).Assembly.GetType(
                "Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.SafetyDiversity.DiverseModuleDataStructure", true);
            // The type's constructor is not public, so CreateInstance is told to accept a
            // non-public one.
            object structure = Activator.CreateInstance(type, true);
            type.GetProperty("RealInputChannels").SetValue(structure, 1u);
            // One Real input channel takes four bytes, so the input value length is 1 × 32 = 32
            // bits.
            Assert.Equal(32u, type.GetProperty("InputValueBitLength").GetValue(structure));
        }
    }
}
