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
            string result = Host.Run("ident-managers", "Block_1@Motor");

            Assert.Contains("Block_1: before a model instance: no manager", result);
            Assert.Contains("Block_1: model instance made: IdentManager of 'Block_1' (provider 256E1960-4E24-4683-B45C-42199F207B31, Default, block True)", result);
            Assert.Contains("Block_1: asked again: the same manager", result);
            Assert.Contains("Block_1: change broker IdentChangeBroker over this manager", result);
            Assert.Contains("Block_1: registered to read the stored idents: IdentManager of 'Block_1'", result);
            Assert.Contains("initialized True, 0 ident(s) stored", result);
            // Registering to write builds 021's restricted symbols scope over the block's class and its controller's software target.
            Assert.Contains("Block_1: registered: IdentManager of 'Block_1' (provider 256E1960-4E24-4683-B45C-42199F207B31, Default, block True), initialized True", result);
            // An ident is made in the manager's transaction, which loads the cross-reference data source: no class of the tree implements it.
            Assert.Contains("Block_1: ident Motor: InvalidOperationException: no DLC 'Simatic.Lang.CrossReference.IECPL_XRefDataSource' in the Project context", result);
            Assert.Contains("Block_1: model reset: the old manager disposed, a new manager: IdentManager of 'Block_1'", result);
            Assert.Contains("Block_1: disposed: the manager is disposed", result);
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
        public void IdentManagersJobRefusesAProviderGuidNoContextProviderServes()
        {
            Assert.Contains("Block_2: refused: IdentManagerException: Could not find IIdentManagerContextProvider Dlc for Guid 0BAD0000-0000-0000-0000-000000000000",
                Host.Run("ident-managers", "Block_2:0BAD0000-0000-0000-0000-000000000000"));
            Assert.Throws<ArgumentException>(() => Host.Run("ident-managers"));
        }
    }
}
