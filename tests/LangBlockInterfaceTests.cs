using System;
using Start;
using Xunit;

namespace Tests
{
    public class LangBlockInterfaceTests
    {
        [Fact]
        public void IfaceXmlJobGoesPastTheProjectVersionToTheRootPartOfTheInterface()
        {
            // The interface reads the MDD's data type bits (256) by the type class UInt8, maps the project's version (V21) to its parts'
            // version and makes its root; the root's kind (FB) is none its part reader knows, and export and import read that root.
            Assert.Equal(string.Join(Environment.NewLine,
                    "initialize interface of Motor: refused: ArgumentException: Part with unknown InterfacePartKind (in XmlPartBase.CreateInstance)",
                    "export: refused: ArgumentException: Part with unknown InterfacePartKind (in XmlPartBase.CreateInstance)",
                    "import <Sections: refused: ArgumentException: Part with unknown InterfacePartKind (in XmlPartBase.CreateInstance)"),
                Host.Run("iface-xml", "Motor", "<Sections"));
        }
    }
}
