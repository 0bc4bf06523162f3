/*
 * Drives the to-proxies job, which creates a block, attaches technology object proxies to it, runs
 * the block and proxy checks and prints each step. The first argument is the block, as Name or
 * Name:Subtype. Each further Name=Subtype[@version] adds a proxy, and a leading '-' adds one that
 * is not linked to a block member. delete:Name removes a proxy and lists the rest again.
 */
using System;
using Start;
using Xunit;

namespace Tests
{
    public class LangMultiInstanceTests
    {
        [Fact]
        public void ToProxiesJobListsAndChecksTheBlocksProxiesAndStopsWhereTheHardwareConfigurationIsNeeded()
        {
            // Axis_1 is reported as a member the block does not have, and Old as not the last
            // version (0.1). Lost was made without a link, so its member lookup fails and its
            // check reports it as not aggregated by a block. Deleting Axis_1 raises a
            // deleted-member event before the list drops from 2 proxies to 1.
            Assert.Equal(string.Join(Environment.NewLine,
                    "service: MultiInstanceService attached",
                    "  under ConstantStrings.MultiInstanceServiceId: DLC manager MultiInstanceService, resolver MultiInstanceService",
                    "project opened: the service made its proxy creator",
                    "create hooks of Motor: registered hook applied False, TO proxies 0",
                    "TO proxies of Motor: 2",
                    "  Axis_1: subtype FB.TO.SpeedAxis, version: Last (0.2), access path: Axis_1, member: none",
                    "  Old: subtype FB.TO.SpeedAxis, version: Outdated (0.1), access path: Old, member: none",
                    "  Lost (not linked): subtype FB.TO.SpeedAxis, version: Last (0.2), access path: Lost, member: refused: NullReferenceException: Object reference not set to an instance of an object (in Extensions.GetMember)",
                    "check MultiInstanceCheckBlock of Motor: 2 findings",
                    "    error C0030:0205 member Axis_1 not found in block .PLC_1.Program blocks.Motor",
                    "    error C0030:0209 TOProxy .PLC_1.Program blocks.Motor.Old is not the last version. Version is 0.1",
                    "check MultiInstanceCheckTOProxy of Axis_1: 1 findings",
                    "    error C0030:0205 member Axis_1 not found in block .PLC_1.Program blocks.Motor",
                    "check MultiInstanceCheckTOProxy of Old: 1 findings",
                    "    error C0030:0209 TOProxy .PLC_1.Program blocks.Motor.Old is not the last version. Version is 0.1",
                    "check MultiInstanceCheckTOProxy of Lost: 1 findings",
                    "    error C0030:0203 TOProxy .PLC_1.Program blocks.Motor.Lost is not aggregated by a block",
                    "  deleted-member event: Motor, member 1",
                    "delete Axis_1: reported",
                    "TO proxies of Motor: 1",
                    "  Old: subtype FB.TO.SpeedAxis, version: Outdated (0.1), access path: Old, member: none",
                    "  Lost (not linked): subtype FB.TO.SpeedAxis, version: Last (0.2), access path: Lost, member: refused: NullReferenceException: Object reference not set to an instance of an object (in Extensions.GetMember)"),
                Host.Run("to-proxies", "Motor:FB", "Axis_1=FB.TO.SpeedAxis", "Old=FB.TO.SpeedAxis@0.1", "-Lost=FB.TO.SpeedAxis", "delete:Axis_1"));
        }

        [Fact]
        public void ToProxiesJobKeepsTheCurrentFormatOfAProxyOfTheCurrentVersion()
        {
            // A proxy given the current version 0.2 is listed as Last and keeps its dotted name as
            // its access path.
            Assert.Contains("  Axes.Axis_2: subtype FB.TO.SpeedAxis, version: Last (0.2), access path: Axes.Axis_2, member: none",
                Host.Run("to-proxies", "Motor", "Axes.Axis_2=FB.TO.SpeedAxis@0.2"));
        }

        [Fact]
        public void ToProxiesJobReadsANameWithALetterBeyondAsciiFromAProxyOfTheOlderVersionUnchanged()
        {
            // Ģ lies outside ASCII, and a proxy stored in version 0.1 still reads the name back
            // unchanged.
            Assert.Contains("  Ģirts: subtype FB.TO.SpeedAxis, version: Outdated (0.1), access path: Ģirts, member: none",
                Host.Run("to-proxies", "Motor", "Ģirts=FB.TO.SpeedAxis@0.1"));
        }

        [Fact]
        public void ToProxiesJobMakesAFunctionBlockOfTheSubtypeFBWhereNoneIsGiven()
        {
            // With no ':Subtype' the block is made with subtype FB. No proxy is listed because
            // none was given.
            Assert.Contains("create hooks of Motor: registered hook applied False, TO proxies 0", Host.Run("to-proxies", "Motor"));
        }

        [Fact]
        public void ToProxiesJobsCreateHookOfATechnologyObjectsBlockNeedsTheTechnologyObjectsMetaData()
        {
            // A block of a technology object subtype needs metadata read from a directory the test
            // run lacks, so its create hook is refused with DirectoryNotFoundException. The
            // pattern accepts either line ending before the empty proxy list.
            Assert.Matches(@"create hooks of Axis: refused: DirectoryNotFoundException: .*Data\\IECPL\\PLTOSupport\\TechnologicalService \(in TechnologicalServiceMeta.ReadMeta\)\r?\nTO proxies of Axis: 0",
                Host.Run("to-proxies", "Axis:FB.TO.SpeedAxis"));
        }
    }
}
