/*
 * Runs the restricted-symbols job, which takes a library content XML, a scope and names. For each
 * name it reports whether it is valid under the name constraints and whether it is a restricted
 * instruction name. Library holds two UILibElement entries whose NameLists carry the LDT names TON
 * and CTU and one SFB name.
 */
using Start;
using Xunit;

namespace Tests
{
    public class LangSymbolsTests
    {
        const string Library = "<Library><UILibElement><Version/><NameList><SpecificName NameKind=\"LDT\" Name=\"TON\"/></NameList></UILibElement>"
            + "<UILibElement><Version/><NameList><SpecificName NameKind=\"SFB\" Name=\"4\"/><SpecificName NameKind=\"LDT\" Name=\"CTU\"/></NameList></UILibElement></Library>";

        [Fact]
        public void RestrictedSymbolsJobChecksEachNameAgainstTheNameConstraintsAndTheLibrarysInstructionNames()
        {
            // Bad"Name contains a double quote, which the name constraints reject as an illegal
            // character.
            string result = Host.Run("restricted-symbols", Library, "SystemLibraryType", "TON", "Motor", "Bad\"Name");

            Assert.StartsWith("scope: SystemLibraryType", result);
            Assert.Contains("TON: valid; restricted symbol", result);
            Assert.Contains("Motor: valid; not restricted", result);
            Assert.Contains("Bad\"Name: InvalidCharacterInEntityName (IllegalCharacterInName)", result);
            // The library's folders go with it.
            Assert.False(System.IO.Directory.Exists(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Lib")));
        }

        [Fact]
        public void InstructionNamesAreTheLdtNamesOfTheNameListsAndMatchInAnyCase()
        {
            // ctu matches CTU despite the case. 4 appears only as an SFB name and so is not
            // restricted.
            string result = Host.Run("restricted-symbols", Library, "SystemLibraryType", "ctu", "4");

            Assert.Contains("ctu: valid; restricted symbol", result);
            Assert.Contains("4: valid; not restricted", result);
        }

        [Fact]
        public void OnlyAScopeThatAsksForTheSystemLibraryTypeCheckSeesInstructionNames()
        {
            // The scope Global,Local does not ask for the SystemLibraryType check, so TON is not
            // reported as restricted.
            Assert.Contains("TON: valid; not restricted", Host.Run("restricted-symbols", Library, "Global,Local", "TON"));
        }

        [Fact]
        public void LibraryWithoutInstructionsIsRefused()
        {
            // An empty Library element has no UILibElement. The name still passes the constraints,
            // and only the restriction lookup is refused.
            Assert.Contains("TON: valid; refused (InvalidOperationException: content.xml file has unknown format - UILibElement node not found)",
                Host.Run("restricted-symbols", "<Library/>", "SystemLibraryType", "TON"));
        }
    }
}
