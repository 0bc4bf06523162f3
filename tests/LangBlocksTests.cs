using System;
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
            string result = Host.Run("block-find", "OB1=Main,FB2=Motor,DB4=Data,UDT5=Point,FC3=Ns.Calc", "Motor", "Point", "Calc@Ns", "main", "Calc");

            Assert.Contains("Motor: 'Motor' FB 2 (ClassicCodeBlock)", result);
            Assert.Contains("Point: 'Point' Datatype 5 (UserDatatype)", result);
            Assert.Contains("Calc@Ns: 'Ns.Calc' FC 3 (ClassicCodeBlock)", result);
            // The folder's lookup compares names as they are written; a name without its namespace is another name.
            Assert.Contains("main: none", result);
            Assert.Contains("Calc: none", result);
        }

        [Fact]
        public void BlockFindJobRefusesAFindWithoutANamespaceAttribute()
        {
            Assert.Contains("Main@-: refused: InvalidOperationException", Host.Run("block-find", "OB1=Main", "Main@-"));
            Assert.Throws<ArgumentException>(() => Host.Run("block-find", "XY1=Main", "Main"));
        }
    }
}
