using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying.RestoreEnvironment;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Start;
using Xunit;

namespace Tests
{
    // Their jobs make controller targets in the start's one project, which the software target service lists whole.
    [Collection("Controller targets")]
    public class LangBlocksTests
    {
        [Fact]
        public void BlockFindJobFindsABlockOfTheFolderByItsNameAndNamespaceWithItsBlockLogic()
        {
            string result = Host.Run("block-find", "OB1=Main,FB2=Motor,DB4=Data,UDT5=Point,FC3=Ns.Calc", "Motor", "Data", "Point", "Calc@Ns", "main", "Calc");

            // A new block (target group none) takes its controller's block logic: the S7-1500's Plus logic.
            Assert.Contains("Motor: 'Motor' FB2 (PlusCodeBlock)", result);
            // A data block's class reads InstanceDataBlock, a type's Datatype: the absolute name gives the model's code of either.
            Assert.Contains("Data: 'Data' DB4 (PlusDataBlock)", result);
            Assert.Contains("Point: 'Point' UDT5 (UserDatatype)", result);
            Assert.Contains("Calc@Ns: 'Ns.Calc' FC3 (PlusCodeBlock)", result);
            // The folder's lookup compares names as they are written; a name without its namespace is another name.
            Assert.Contains("main: none", result);
            Assert.Contains("Calc: none", result);
        }

        [Fact]
        public void BlockFindJobGivesABlockWithoutANumberTheFirstFreeOneOfTheDescribedRange()
        {
            // The block factory's query of the target's blocks finds those of the kind: a number another kind holds is free, one the kind holds is not.
            Assert.Equal(string.Join(Environment.NewLine, "Calc: 'Calc' FC1 (PlusCodeBlock)", "Motor: 'Motor' FB1 (PlusCodeBlock)", "Pump: 'Pump' FB2 (PlusCodeBlock)"),
                Host.Run("block-find", "FC=Calc,FB=Motor,FB=Pump", "Calc", "Motor", "Pump"));
            // A DB's range is the device description's DB numbers (as 009's BlockUtilitiesProvider asks it, BlockClass.DB); it describes
            // none for a UDT, whose range is the numbers the block service gives it (1 to 65535).
            Assert.Equal("Bin: 'Bin' DB2 (PlusDataBlock)", Host.Run("block-find", "DB=Store,DB=Bin", "Bin"));
            Assert.Equal("Gear: 'Gear' UDT1 (UserDatatype)", Host.Run("block-find", "UDT=Gear", "Gear"));
            // An OB's free number is the first free one of its OB type's numbers, a program cycle OB's (1, then 123 to 32767).
            Assert.Equal(string.Join(Environment.NewLine, "Main: 'Main' OB1 (PlusCodeBlock)", "Cyc: 'Cyc' OB123 (PlusCodeBlock)"),
                Host.Run("block-find", "OB=Main,OB=Cyc", "Main", "Cyc"));
        }

        [Fact]
        public void BlockFindJobRefusesAFindWithoutANamespaceAttribute()
        {
            Assert.Contains("Main@-: refused: InvalidOperationException", Host.Run("block-find", "OB1=Main", "Main@-"));
            Assert.Throws<ArgumentException>(() => Host.Run("block-find", "XY1=Main", "Main"));
        }

        [Fact]
        public void BlockCommandsJobRoutesTheKnowHowProtectionCommandToItsHandlerWhichChecksItsBlocksFirst()
        {
            string result = Host.Run("block-commands", "OB1=Main,FB2=Motor", "Application.ManageKnowHowProtection@Motor", "IECPL.Openness.WriteProtection.Protect@Motor:pw", "Other.Command");

            // Without a password the check step refuses before any block changes.
            Assert.Contains("Application.ManageKnowHowProtection@Motor: UI claimed, enabled; undo DeleteTargetStack; executed: ErrorRollback (RecoverableException: No password was specified.); Motor not protected", result);
            Assert.Contains("IECPL.Openness.WriteProtection.Protect@Motor:pw: UI not claimed, disabled; undo UndoPreventsCommitAndSave; not responsible", result);
            Assert.Contains("Other.Command: UI claimed, disabled; undo Ignore; not responsible", result);
        }

        [Fact]
        public void BlockCommandsJobProtectsABlockWithAPasswordThroughTheKnowHowProtectionServiceAndUnprotectsItWithTheSameOne()
        {
            string[] lines = Host.Run("block-commands", "FB3=Mixer,FC4=Heat", "Application.ManageKnowHowProtection@Mixer:secret7",
                "Application.ManageKnowHowProtection@Mixer:wrong", "Application.ManageKnowHowProtection@Mixer:secret7").Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            Assert.EndsWith("executed: Handled; Mixer protected", lines[0]);
            Assert.EndsWith("executed: ErrorRollback; Mixer protected", lines[1]);
            Assert.EndsWith("executed: Handled; Mixer not protected", lines[2]);
        }

        [Fact]
        public void KnowHowProtectionServiceKeepsTheCipherTextOfABlobThatAnotherKeyCannotDecrypt()
        {
            var service = (Siemens.Welrator.PlcLanguages.KnowHowProtection.IProtectionService)Start.Entries.Dlc.Load("Siemens.Simatic.Lang.Blocks.DOLInternal.KnowHowProtectionService");
            var mode = Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection.EncryptionModes.V1;
            var blob = service.EncryptCoreBlob(service.CreateNewKey(mode, "secret7"), new Siemens.Automation.ObjectFrame.CoreBlob(new byte[] { 1, 2, 3 }));
            byte[] cipherText = blob.ReadToArray();

            var error = Record.Exception(() => service.DecryptCoreBlob(service.CreateNewKey(mode, "wrong"), blob));
            Assert.Equal(cipherText, blob.ReadToArray());
            Assert.IsType<System.Security.Cryptography.CryptographicException>(error);
        }

        [Fact]
        public void MakeStatesJobSetsResetsAndForcesABlocksMakeLevelThroughItsMakeState()
        {
            string result = Host.Run("make-states", "OB1=Main,FB2=Motor", "Main+Body|Interface", "Main-Interface", "Main=DeepCheck", "Main:offsets", "Motor", "delete:Motor", "Motor");

            Assert.Contains("Main+Body|Interface: make level Body, Interface, offsets not valid", result);
            Assert.Contains("Main-Interface: make level Body, offsets not valid", result);
            Assert.Contains("Main=DeepCheck: make level DeepCheck, offsets not valid", result);
            Assert.Contains("Main:offsets: make level DeepCheck, offsets valid", result);
            Assert.Contains("Motor: make level None, offsets not valid", result);
            // The id of a deleted block maps to no object, so the repository gives no make state.
            Assert.EndsWith("delete:Motor: deleted" + Environment.NewLine + "Motor: no make state", result);
        }

        [Fact]
        public void CompileScopeJobGivesTheMakeTheScopeOfASelection()
        {
            string result = Host.Run("compile-scope", "OB1=Main,FB2=Motor", "PLC", "Main+Motor", "blocks+units", "rebuild:Main", "units");

            Assert.Contains("PLC: scope CompletePLC; compiles PLC_1", result);
            Assert.Contains("Main+Motor: scope ProgramBlocksFolder; compiles PLC_1", result);
            Assert.Contains("blocks+units: scope CompletePLC; compiles PLC_1", result);
            Assert.Contains("rebuild:Main: scope CompletePLC; compiles PLC_1", result);
            // The target's unit manager (036's unit service factory serves one to a target with a program units folder) holds the
            // default unit alone, the target's program, which the complete PLC compiles and all software units leave out.
            Assert.Contains("units: scope AllSoftwareUnits; compiles nothing", result);
        }

        [Fact]
        public void MakeNotificationsTellTheFinishInReverseOrderAndKeepTheObserversOrder()
        {
            var heard = new List<string>();
            INotifyOnCompile Observer(string name, ClientCompileOrder order) => Recorder.Of<INotifyOnCompile>(new Hashtable
            {
                ["get_Ordering"] = order,
                ["OnPreparationDone"] = (Func<object[], object>)(a => { heard.Add(name + " prepared"); return null; }),
                ["OnCompileFinished"] = (Func<object[], object>)(a => { heard.Add(name + " finished"); return null; }),
            });
            var notify = new NotifyOnMake(new[] { Observer("B", ClientCompileOrder.Step7Compiler), Observer("A", ClientCompileOrder.DefaultClient) },
                Recorder.Of<VELVOTROInfo>(new Hashtable()), Recorder.Of<IParallelMakeSelection>(new Hashtable()), Recorder.Of<IParallelMakeLogger>(new Hashtable()));

            notify.OnCompileFinished(true, new IBlockInfo[0], false);
            notify.OnPreparationDone(false);
            notify.OnCompileFinished(true, new IBlockInfo[0], true);

            Assert.Equal(new[] { "B finished", "A finished", "A prepared", "B prepared", "B finished", "A finished" }, heard);
        }

        [Fact]
        public void LibraryBlocksUpdaterDeletesABlockOnlyOnceItsCopyFromTheLibraryIsMade()
        {
            foreach (bool copied in new[] { false, true })
            {
                var log = new List<string>();
                var block = (ICoreObject)new Recorder(typeof(ICoreObject), log, new Hashtable()).GetTransparentProxy();
                var library = Recorder.Of<VelvoTroLibTargetAccess>(new Hashtable { ["CopyToPlc"] = copied ? Recorder.Of<VelvoTroLibElement>(new Hashtable()) : null });
                var task = new LibraryBlocksUpdaterTask(TaskPriority.Early, Recorder.Of<IBlockInfoFactory>(new Hashtable()), library,
                    Recorder.Of<IProgramInformationSourceData>(new Hashtable()), Recorder.Of<IGenericAttributeSet>(new Hashtable()), Recorder.Of<ICoreObject>(new Hashtable()),
                    Recorder.Of<ICoreObject>(new Hashtable()), Recorder.Of<IIdentManagerProgramXRef>(new Hashtable()), Recorder.Of<VELVOTROLibraryServiceInternal>(new Hashtable()));

                // A block whose library version is gone is replaced by its copy; where the library gives none, it stays.
                typeof(LibraryBlocksUpdaterTask).GetMethod("UpdateLibElement", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(task, new object[] { block, new PlcLibElementVersionId(Guid.NewGuid()), "Motor" });

                Assert.Equal(copied, log.Contains("Delete"));
            }
        }
    }
}
