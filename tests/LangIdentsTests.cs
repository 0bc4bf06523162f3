using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Siemens.Welrator.Lang.IdentManager.DOL.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.Dlcs;
using Siemens.Welrator.Lang.CrossReference;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOL.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Start;
using Start.Entries;
using Xunit;

namespace Tests
{
    // Their jobs make controller targets in the start's one project, which the software target service lists whole.
    [Collection("Controller targets")]
    public class LangIdentsTests
    {
        [Fact]
        public void IdentManagersJobKeepsOneManagerPerBlockAndProviderUntilResetOrDisposed()
        {
            string result = Host.Run("ident-managers", "Block_1@Conveyor_9");

            Assert.Contains("Block_1: before a model instance: no manager", result);
            Assert.Contains("Block_1: model instance made: IdentManager of 'Block_1' (provider 256E1960-4E24-4683-B45C-42199F207B31, Default, block True)", result);
            Assert.Contains("Block_1: asked again: the same manager", result);
            Assert.Contains("Block_1: change broker IdentChangeBroker over this manager", result);
            Assert.Contains("Block_1: registered to read the stored idents: IdentManager of 'Block_1'", result);
            Assert.Contains("initialized True, 0 ident(s) stored", result);
            // Registering to write builds 021's restricted symbols scope over the block's class and its controller's software target.
            Assert.Contains("Block_1: registered: IdentManager of 'Block_1' (provider 256E1960-4E24-4683-B45C-42199F207B31, Default, block True), initialized True", result);
            // A global name that no tag table holds (nor any block another job leaves in the project) is looked up among the global constants (041's tag service: none), the blocks, and then
            // the library blocks, whose failsafe check reads the safety know-how's knowledge base (installation data, not here).
            Assert.Contains("Block_1: ident Conveyor_9: DirectoryNotFoundException: Could not find a part of the path", result);
            Assert.Contains("Data/S7FP/BusinessLogic/KnowledgeBase'.", result.Replace('\\', '/'));
            Assert.Contains("Block_1: model reset: the old manager disposed, a new manager: IdentManager of 'Block_1'", result);
            Assert.Contains("Block_1: disposed: the manager is disposed", result);
        }

        [Fact]
        public void IdentManagersJobMakesAGlobalIdentOfATagOfTheTargetsTagTableWithItsTypeAndAddress()
        {
            // 041's tag service reads the tag tables of the block's target; the tag's access takes its type and address from the table.
            // A tag at a location is stored with its access's section (NONE) and read back.
            string result = Host.Run("ident-managers", "tags=Pump:%Q0.0:Bool,Level:%IW2:Int", "Block_1@Pump/1/24,Level");

            Assert.Contains("Block_1: ident Pump/1/24: ref id 1, read back the same ident: Pump (DataBlock), display Pump, type Bool (1 bit), range OutputPab at bit 0", result);
            Assert.Contains("Block_1: ident Level: ref id -1, read back the same ident: Level (DataBlock), display Level, type Int (16 bit), range InputGarnovio at bit 16", result);
        }

        [Fact]
        public void IdentManagersJobMakesLabelsInTheManagersTransactionsAndTheirLocationsReachTheCrossReference()
        {
            // A label at a location is persistent (ref id 1), a second location keeps the ident; one without a location is temporary.
            // Each location is handed to 014's data source as the manager's transaction ends, except at a reserved uid (21, the lower bound):
            // the coordinator keeps those out. An access kind the cross-reference maps to no usage is refused.
            string result = Host.Run("ident-managers", "Block_1@label:Start/1/24,label:Start/2/30/CR_NORMALWRITE,label:Loop,label:Jump/3/21,label:Stop/2/40/AccessLabelJmpDestination,#Speed");

            Assert.Contains("Block_1: ident label:Start/1/24: ref id 1, read back the same ident: Start (LabelName), display Start", result);
            Assert.Contains("Block_1: ident label:Start/2/30/CR_NORMALWRITE: ref id 1, read back the same ident: Start (LabelName), display Start", result);
            Assert.Contains("Block_1: ident label:Loop: ref id -1, read back the same ident: Loop (LabelName), display Loop", result);
            Assert.Contains("Block_1: ident label:Stop/2/40/AccessLabelJmpDestination: ArgumentException: No internal mapping defined for accesskind: crsaLabelDefinition (in IecplXRefSupportUtil.GetUsageKindFromAccessKind)", result);
            // A local name is looked up in the block's interface, which declares no member.
            Assert.Contains("Block_1: ident #Speed: no ident made", result);
            Assert.Contains(string.Join(Environment.NewLine,
                "Block_1: cross-reference IecplCodeBlockFB network 1 uid 24 -> Label ref id 1: NormalRead (Iecpl)",
                "Block_1: cross-reference IecplCodeBlockFB network 2 uid 30 -> Label ref id 1: NormalWrite (Iecpl)",
                "Block_1: model reset"), result);
            Assert.DoesNotContain("uid 21", result);
        }

        [Fact]
        public void TheCrossReferenceDataSourceHandsItsLocationsOnWhenTheOutermostTransactionEndsAndMovesTheBlocksChangeCounter()
        {
            var source = (IIECPL_XRefDataSourceService)Dlc.Load("Simatic.Lang.CrossReference.IECPL_XRefDataSource");
            var collector = (XRefDataManagementDlc)Dlc.Load(typeof(XRefDataManagementDlc).FullName);
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject block = context.CreateObject(CodeBlockData.TypeId, null, new CreateParams());
            var data = (IGeneralBlockSourceData)block.GetAttributeSet(typeof(IGeneralBlockSourceData));
            long counter = data.XRefChangeCounter;
            XrefSourceObjectDescription At(int net, int uid) => new XrefSourceObjectDescription((XRefObjectType)SPLXRefObjectType.IecplCodeBlockFB, block, new CrossRefLocation(CrossRefAccessKind.CR_NORMALREAD, 0, null, net, 0, uid));
            var label = new XrefObjectDescription((XRefObjectType)SPLXRefObjectType.Label, block, 1);
            try
            {
                using (source.GetTransaction())
                {
                    using (source.GetTransaction())
                    {
                        source.AddLocation(At(1, 24), label, XRefRelationType.Iecpl, UsageKind.NormalRead, XRefUpdateContext.Edit);
                    }
                    source.AddLocation(At(2, 30), label, XRefRelationType.Iecpl, UsageKind.NormalRead, XRefUpdateContext.Edit);
                    source.DeleteLocation(At(1, 24), label, XRefRelationType.Iecpl, UsageKind.NormalRead, XRefUpdateContext.Edit);

                    // Nothing reaches the collector, nor the counter, before the outermost transaction ends.
                    Assert.DoesNotContain(collector.References, r => ReferenceEquals(r.Source.GetPrimaryObject(), block));
                    Assert.Equal(counter, data.XRefChangeCounter);
                }

                // Then the changes in their order (the first location added and deleted again), and the counter moved once a change.
                var (reference, _, info) = Assert.Single(collector.References, r => ReferenceEquals(r.Source.GetPrimaryObject(), block));
                LocationConverter.BinaryToNetIdUId(reference.GetLocation(), out int net, out int uid);
                Assert.Equal((2, 30, UsageKind.NormalRead), (net, uid, info.Usage));
                Assert.Equal(counter + 3, data.XRefChangeCounter);

                // A location on its own is a transaction of its own.
                source.DeleteLocation(At(2, 30), label, XRefRelationType.Iecpl, UsageKind.NormalRead, XRefUpdateContext.Edit);
                Assert.DoesNotContain(collector.References, r => ReferenceEquals(r.Source.GetPrimaryObject(), block));
            }
            finally
            {
                context.DeleteObjects(new[] { block });
            }
        }

        [Fact]
        public void RestrictedSymbolsScopeTakesEachCodeAndDataBlockClassTheBlockLogicReportsAndRefusesADataType()
        {
            // 009's blocks report FC, OB (from their source data) and InstanceDataBlock (a data block's class), which the scope maps as Function, OrganizationBlock and DataBlock.
            string result = Host.Run("ident-managers", "FC3=Calc", "OB1=Main", "DB2=Data", "UDT4=Point");

            Assert.Contains("Calc: registered: IdentManager of 'Calc'", result);
            Assert.Contains("Main: registered: IdentManager of 'Main'", result);
            Assert.Contains("Data: registered: IdentManager of 'Data'", result);
            Assert.Contains("Point: registration failed: InvalidOperationException: Datatype not handled!", result);
        }

        [Fact]
        public void ReferenceOperandValidatorTakesAnArrayOfIntAndRefusesAnArrayOfArrays()
        {
            // A plain array is no refused type class of its own: its element type decides, so an array of Int may be referenced and an array of arrays may not.
            var factory = new SplTypeFactory();
            var dimensions = new[] { new SplArrayDimension(0, 9) };
            var arrayOfInt = factory.CreateArrayType(dimensions, new SplType(TypeClass.Int, 0u, "Int"));
            var validator = new ReferenceOperandValidator();

            Assert.True(validator.CheckType(arrayOfInt));
            Assert.False(validator.CheckType(factory.CreateArrayType(dimensions, arrayOfInt)));
        }

        [Fact]
        public void IdentXmlConverterClosesAnIdentWhoseLastChildIsItsSimpleTypeOnce()
        {
            // The SimpleType is dropped; the Ident's end tag after it ends the walk, so the Ident is closed once.
            string xml = new IdentXmlConverterV13ToV13_0_1().Convert("<Ident Name=\"Speed\" Scope=\"Global\" RefId=\"3\" Version=\"13.0\" FailSafe=\"false\">"
                + "<Access><SimpleAccess Type=\"Int\" Range=\"Memory\" AbsOffset=\"16\" /></Access><SimpleType Type=\"Int\" /></Ident>");

            Assert.Equal("<Ident Name=\"Speed\" Scope=\"Global\" RefId=\"3\" Version=\"13.0.1\" FailSafe=\"false\"><Access><SimpleAccess Type=\"Int\" Range=\"Memory\" AbsOffset=\"16\" /></Access></Ident>",
                Regex.Replace(xml, @">\s+<", "><"));
        }

        [Fact]
        public void TheGlobalNotificationServiceReachesEverySubscriberWhenAHandlerUnsubscribesItselfWhileNotified()
        {
            var events = (IGlobalIdentManagerEvents)Dlc.Load("PlcLanguages.IdentManager.GlobalNotificationService");
            var notified = new List<string>();
            IIdentManagerNotificationCookie once = null;
            once = events.SubscribeForIdents(NotificationType.Updates, ExtendedIdentChangeTypes.NameChanged, (type, changes, identChanges) =>
            {
                notified.Add("once");
                once.Dispose();
            });
            IIdentManagerNotificationCookie always = events.SubscribeForIdents(NotificationType.Updates, ExtendedIdentChangeTypes.NameChanged, (type, changes, identChanges) => notified.Add("always"));
            try
            {
                ((IGlobalIdentManagerEventsInternal)events).PropagateNotification(NotificationType.Updates, ExtendedIdentChangeTypes.NameChanged, null, null);
                ((IGlobalIdentManagerEventsInternal)events).PropagateNotification(NotificationType.Updates, ExtendedIdentChangeTypes.NameChanged, null, null);

                // The first handler is called once and leaves; the second one hears both notifications.
                Assert.Equal(new[] { "once", "always", "always" }, notified);
            }
            finally
            {
                always.Dispose();
            }
        }

        [Fact]
        public void IdentManagersJobRefusesAProviderGuidNoContextProviderServes()
        {
            Assert.Contains("Block_2: refused: IdentManagerException: Could not find IIdentManagerContextProvider Dlc for Guid 0BAD0000-0000-0000-0000-000000000000",
                Host.Run("ident-managers", "Block_2:0BAD0000-0000-0000-0000-000000000000"));
            Assert.Throws<ArgumentException>(() => Host.Run("ident-managers"));
        }
    }
}
