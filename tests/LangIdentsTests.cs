using System;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Blocks;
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
            string result = Host.Run("ident-managers", "Block_1");

            Assert.Contains("Block_1: before a model instance: no manager", result);
            Assert.Contains("Block_1: model instance made: IdentManager of 'Block_1' (provider 256E1960-4E24-4683-B45C-42199F207B31, Default,", result);
            Assert.Contains("Block_1: asked again: the same manager", result);
            Assert.Contains("Block_1: change broker IdentChangeBroker over this manager", result);
            Assert.Contains("Block_1: registered to read the stored idents: IdentManager of 'Block_1'", result);
            Assert.Contains("initialized True, 0 ident(s) stored", result);
            Assert.Contains("Block_1: registered: IdentManager of 'Block_1'", result);
            Assert.Contains("Block_1: model reset: the old manager disposed, a new manager: IdentManager of 'Block_1'", result);
            Assert.Contains("Block_1: disposed: the manager is disposed", result);
        }

        [Fact]
        public void IdentsMadeUnderTheWriteRegistrationStopAtTheCrossReferenceDataSource()
        {
            string result = Host.Run("ident-managers", "Block_1@Motor");

            Assert.Contains("Block_1: ident Motor: InvalidOperationException: no DLC 'Simatic.Lang.CrossReference.IECPL_XRefDataSource' in the Project context", result);
        }

        [Fact]
        public void DisplayStrategiesGiveTheFormsTheIdentsAskFor()
        {
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            var factory = (IIdentManagerFactory)Dlc.Load("PlcLanguages.BlockLogic.IdentManager");
            ICoreObject target = context.CreateObject(ControllerTargetData.TypeId, null, null);
            try
            {
                ICoreObject block = CodeBlockData.CreateInstance(context, target);
                factory.CreateIdentManagerModelInstance(block, BodyIdents);
                var manager = (BaseIdentManager)factory.GetBusinessLogicIdentManager(block, BodyIdents);
                using (manager.Register(IdentManagerRegisterMode.EventingEnabled))
                {
                    string Form(IdentDisplayStringStrategies strategy, OperandScope scope) =>
                        ((IIdentDisplayStringProviderPrivate)manager.GetIdentDisplayStringProvider(strategy)).ComputeSymbolOfFirstAccessObject("Motor speed", scope, false);

                    // The symbol keys, the legacy display without quotes and the fully qualified name without identifier: the name as stored.
                    Assert.Equal("Motor speed", Form(IdentDisplayStringStrategies.Verbatim, OperandScope.LocalSymbol));
                    Assert.Equal("Motor speed", Form(IdentDisplayStringStrategies.ClassicWithAttributesNoQuotes, OperandScope.Local));
                    Assert.Equal("Motor speed", Form(IdentDisplayStringStrategies.FullyQualifiedClassic, OperandScope.LocalSymbol));
                    // Cross-references: the legacy form; the display in code: relative; with the global identifier and writable: fully qualified.
                    Assert.Equal("\"Motor speed\"", Form(IdentDisplayStringStrategies.XRef, OperandScope.Local));
                    Assert.Equal("#\"Motor speed\"", Form(IdentDisplayStringStrategies.Simple, OperandScope.Local));
                    Assert.Equal("#\"Motor speed\"", Form(IdentDisplayStringStrategies.FullQualifiedLegacyWithGlobalIdentifier, OperandScope.LocalSymbol));
                    Assert.Equal("#\"Motor speed\"", Form(IdentDisplayStringStrategies.Writable, OperandScope.LocalSymbol));
                    // The value forms and the recursive one take the default dispatcher.
                    Assert.Equal("\"Motor speed\"", Form(IdentDisplayStringStrategies.Recursive, OperandScope.Local));
                }
                factory.DisposeBusinessLogicIdentManager(block, BodyIdents);
            }
            finally
            {
                context.DeleteObjects(new[] { target });
            }
        }

        const string BodyIdents = "256E1960-4E24-4683-B45C-42199F207B31";

        [Fact]
        public void IdentManagersJobRefusesAProviderGuidNoContextProviderServes()
        {
            Assert.Contains("Block_2: refused: IdentManagerException: Could not find IIdentManagerContextProvider Dlc for Guid 0BAD0000-0000-0000-0000-000000000000",
                Host.Run("ident-managers", "Block_2:0BAD0000-0000-0000-0000-000000000000"));
            Assert.Throws<ArgumentException>(() => Host.Run("ident-managers"));
        }
    }
}
