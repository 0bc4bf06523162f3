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
            Assert.Contains("Block_1: model instance made: IdentManager of 'Block_1' (provider 256E1960-4E24-4683-B45C-42199F207B31, Default, block True)", result);
            Assert.Contains("Block_1: asked again: the same manager", result);
            Assert.Contains("Block_1: change broker IdentChangeBroker over this manager", result);
            Assert.Contains("Block_1: registered to read the stored idents: IdentManager of 'Block_1'", result);
            Assert.Contains("initialized True, 0 ident(s) stored", result);
            // Registering to write builds 021's restricted symbols scope, which maps the block's class by its long names: a function reports FC.
            Assert.Contains("Block_1: registration failed: InvalidOperationException: FC not handled!", result);
            Assert.Contains("Block_1: model reset: the old manager disposed, a new manager: IdentManager of 'Block_1'", result);
            Assert.Contains("Block_1: disposed: the manager is disposed", result);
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
