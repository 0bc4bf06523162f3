/*
 * Checks how the FPlugin's menu description and development settings are read. The menu and
 * settings jobs run through Host.Run, which gives back a job's output as text. The description
 * reader is called directly on small zip packages that Package writes to the temp folder. The
 * settings job reads the enum below by name from this test assembly's own file, so its members,
 * values and categories decide the expected listing.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using Siemens.Welrator.Safety.FPlugin.XmlGenerator.Types;
using Start;
using Xunit;

namespace Tests
{
    public class FPluginTypesTests
    {
        /// <summary>The settings enum that the settings job reads from this assembly.</summary>
        public enum DevelopmentSettings : long
        {
            /// <summary>
            /// The values 5, 2, 3, 1 run against the declaration order, so the expected listing
            /// (Trace 1, FastCompile 2, NoDownload 3, NoCompile 5) shows the job ordering members
            /// by value, within the Compile category too: FastCompile before NoCompile.
            /// </summary>
            [Category("Compile")] NoCompile = 5,
            [Category("Compile")] FastCompile = 2,
            [Category("Download")] NoDownload = 3,
            Trace = 1
        }

        [Fact]
        public void MenuJobReadsTheShippedDescriptionBySubmenu()
        {
            string result = Host.Run("fplugin-menu");

            Assert.StartsWith("submenus: Library, Blocks", result);
            Assert.Contains("Sort constants of blocks -> Dlc:Siemens.Welrator.Safety.FPlugin.Integration.Invocation.MethodInvocation, "
                + "MethodName:SortConstantsOfBlocks, SubMenu:Blocks, Undo:NoUndoToBeDone, CommandObjects:True", result);
        }

        [Fact]
        public void DescriptionInTheRootsNamespaceIsReadAndAMissingFileOrElementFails()
        {
            // The {0} slot takes the RequiresCommandObjects element, so one template gives the
            // full description and, formatted with an empty string, one that lacks that element.
            const string method = "<MethodDescription><MenuDescription>M</MenuDescription><MethodName>Run</MethodName><DlcServiceId>D</DlcServiceId>"
                + "<UndoBehavior>U</UndoBehavior>{0}</MethodDescription>";
            string full = string.Format(method, "<RequiresCommandObjects>true</RequiresCommandObjects>");
            string mpk = Package("Welrator-Safety-FPlugin-MenuDescription.xml", $"<Menu xmlns='urn:m'><SubMenuItem name='S'>{full}</SubMenuItem></Menu>");

            // The result is keyed by the menu description text, M here, and subMenus gets the
            // SubMenuItem names, even with the root in its own xmlns.
            MethodDescription read = XmlDescriptionReader.GetXmlMenuDescription(mpk, out var subMenus)["M"];

            Assert.Equal(new[] { "S" }, subMenus);
            Assert.Equal("Dlc:D, MethodName:Run, SubMenu:S", read.ToString());
            Assert.True(read.RequiresCommandObjects);
            // A missing package throws FileNotFoundException, a package without the description
            // entry InvalidOperationException, a method lacking RequiresCommandObjects
            // NullReferenceException, and the same method twice in one submenu ArgumentException.
            Assert.Throws<FileNotFoundException>(() => XmlDescriptionReader.GetXmlMenuDescription(mpk + ".none", out _));
            Assert.Throws<InvalidOperationException>(() => XmlDescriptionReader.GetXmlMenuDescription(Package("other.xml", "<Menu/>"), out _));
            string partial = Package("Welrator-Safety-FPlugin-MenuDescription.xml", $"<Menu><SubMenuItem name='S'>{string.Format(method, "")}</SubMenuItem></Menu>");
            Assert.Throws<NullReferenceException>(() => XmlDescriptionReader.GetXmlMenuDescription(partial, out _));
            string twice = Package("Welrator-Safety-FPlugin-MenuDescription.xml", $"<Menu><SubMenuItem name='S'>{full}{full}</SubMenuItem></Menu>");
            Assert.Throws<ArgumentException>(() => XmlDescriptionReader.GetXmlMenuDescription(twice, out _));
        }

        [Fact]
        public void SettingsJobListsTheEnumByValueAndItsMembersByCategory()
        {
            string assembly = typeof(FPluginTypesTests).Assembly.Location;

            string result = Host.Run("fplugin-settings", assembly, EnumNames.DevelopmentSettings);

            Assert.Equal(string.Join(Environment.NewLine,
                "commands: DevelopmentSettings.Trace, DevelopmentSettings.FastCompile, DevelopmentSettings.NoDownload, DevelopmentSettings.NoCompile",
                "Compile: FastCompile, NoCompile",
                "Download: NoDownload",
                "without category: Trace"), result);
            // No enum of that name is in this assembly, so the job throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => Host.Run("fplugin-settings", assembly, EnumNames.CustomerSpecificSettings));
        }

        static string Package(string file, string xml)
        {
            // Each call makes a new zip under a fresh GUID name holding the one entry. The writer
            // is disposed before the archive, so its text is in the entry before the archive
            // writes itself out on disposal.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mpk");
            using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry(file).Open()))
            {
                writer.Write(xml);
            }
            return path;
        }
    }
}
