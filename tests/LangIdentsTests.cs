using System;
using Start;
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
