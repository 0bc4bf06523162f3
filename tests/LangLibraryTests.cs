/*
 * Tests of the library code. Most run a job through Host.Run and compare its text output. The
 * device updater is made through reflection over proxies that answer set calls and log every call.
 * The system library factory is given the library service defined at the end of the file, which
 * counts its loads.
 */
using System;
using System.IO;
using System.Text;
using Siemens.Welrator.Lang.Library;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryModel;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;
using Siemens.Welrator.PlcLanguages.Utilities.XmlUtilities;
using Start;
using Xunit;

namespace Tests
{
    public class LangLibraryTests
    {
        /// <summary>
        /// An Int named value type with a public access and a default value. Its value bytes are
        /// read least significant first, so the expected output below shows it as 7.
        /// </summary>
        const string NamedValueType = "<Ident Name=\"Mode\" Scope=\"Global\" RefId=\"3\"><Access><NamedValueType Type=\"Int\" TypeRId=\"12\" AccessQualifier=\"Public\">"
            + "<DefaultValue Type=\"Int\" Format=\"DEC_SIGNED\" SourceDefaultValue=\"Mode#Run\" Value=\"0700000000000000\"/></NamedValueType></Access></Ident>";

        [Fact]
        public void NvtReadJobReadsTheTypeAndItsDefaultValue()
        {
            Assert.Equal(string.Join(Environment.NewLine, "Mode (ProgramGlobal, ref 3)", "type: Int, type id 12, access Public", "default value: Int 7 (Signed, source Mode#Run)"),
                Host.Run("nvt-read", NamedValueType));
        }

        [Fact]
        public void NvtReadJobShowsASignedDefaultValueSigned()
        {
            // Read least significant first, FB FF ... FF is the two's complement of 5, so a
            // DEC_SIGNED DInt shows -5.
            Assert.EndsWith(" -5 (Signed)", Host.Run("nvt-read", "<Ident Name=\"Offset\" Scope=\"Global\"><Access><NamedValueType Type=\"DInt\" TypeRId=\"6\">"
                + "<DefaultValue Type=\"DInt\" Format=\"DEC_SIGNED\" Value=\"FBFFFFFFFFFFFFFF\"/></NamedValueType></Access></Ident>"));
        }

        [Fact]
        public void NvtReadJobRefusesANamedValueTypeWithoutAKnownType()
        {
            // ThrowsAny accepts any exception type, so only the message is checked when the type
            // name matches no known type.
            Assert.Equal("Parsing NamedValueType failed", Assert.ThrowsAny<Exception>(() => Host.Run("nvt-read", NamedValueType.Replace("Type=\"Int\" TypeRId", "Type=\"Colour\" TypeRId"))).Message);
        }

        [Fact]
        public void NvtReadJobKeepsATypeWithoutDefaultValueAndWithoutAccessUnset()
        {
            // With no RefId the ref is 0, with no AccessQualifier the access is Unknown, with no
            // DefaultValue none is shown, and the type Word is printed as WORD.
            Assert.Equal(string.Join(Environment.NewLine, "Color (ProgramGlobal, ref 0)", "type: WORD, type id 4, access Unknown", "default value: none"), Host.Run("nvt-read", "<Ident Name=\"Color\" Scope=\"Global\"><Access><NamedValueType Type=\"Word\" TypeRId=\"4\"/></Access></Ident>"));
        }

        [Fact]
        public void LibraryXmlHashCheckRejectsAnUnsignedDocumentAndAcceptsASignedOne()
        {
            // Plain XML carries no hash and fails the check, while the output of HashXmlString
            // passes it; the second result is discarded in both.
            Assert.False(XmlHashing.VerifyXmlStreamHash(new MemoryStream(Encoding.UTF8.GetBytes("<a><b/></a>")), out _));
            Assert.True(XmlHashing.VerifyXmlStreamHash(new MemoryStream(Encoding.UTF8.GetBytes(XmlHashing.HashXmlString("<a><b/></a>"))), out _));
        }

        [Fact]
        public void ModifyRightJobDeniesTheModificationForAProjectOpenedAndAUserSignedInWithoutTheRight()
        {
            const string Denied = "denied DenyIfModifyPlcFRNotSet (Automation-Openness-ServerAdapter: UmacAccessControlException 'SPL_MODIFY_PLC_PROGRAM')";
            // Each argument is one step and gives one line, and the job adds a last "unloaded"
            // line. Only opening a library denies nothing; the denial appears once a project is
            // open, holds through signing out and signing in a user, and is gone once unloaded.
            Assert.Equal(string.Join(Environment.NewLine, "open-library:Lib: nothing denied", "open:Plant: " + Denied, "signout: " + Denied, "user:Ann: " + Denied, "unloaded: nothing denied"),
                Host.Run("plc-modify-right", "open-library:Lib", "open:Plant", "signout", "user:Ann"));
        }

        [Fact]
        public void LibraryTypeInformationReadsAdditionalPartsThatDirectlyFollowTheDependencies()
        {
            var information = new Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes.LibraryTypeInformationContainer();
            const string Xml = "<IsUserLibraryElement TypeGuid=\"5d1b2c3e-0a4f-4b6c-9d8e-7f6a5b4c3d2e\" VersionGuid=\"8e7d6c5b-4a39-4281-b0c9-d8e7f6a5b4c3\" DisplayVersion=\"1.0.0\">"
                + "<IecplLibTypeDependencies><Dependency Name=\"Motor\" ReferenceVGuid=\"1f2e3d4c-5b6a-4978-8695-a4b3c2d1e0f9\" ReferenceName=\"Motor\"/></IecplLibTypeDependencies>"
                + "<AdditionalParts><Part Data=\"Tags\" ReferenceName=\"Plc\"/></AdditionalParts></IsUserLibraryElement>";
            using (var reader = System.Xml.XmlReader.Create(new StringReader(Xml)))
            {
                // The reader starts before the root element; the call returns true once the
                // element with its dependencies and parts is read.
                Assert.True(information.ReadLibraryTypeInformation(reader, "Valve"));
            }
            // Parts are keyed by their Data attribute and dependencies by their Name.
            Assert.Equal("Plc", information.AdditionalPartsData["Tags"].ReferenceName);
            Assert.True(information.DependencyInformation.ContainsKey("Motor"));
        }

        [Fact]
        public void DeviceUpdaterWalksADependencyReachedTwiceOnlyOnce()
        {
            // The updated version A depends on B and C, and B on C too.
            var versions = new System.Collections.Generic.Dictionary<string, Siemens.Automation.CommonServices.Library.IVersionObject>();
            var logs = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
            // Makes a logging proxy for one version and enters it in versions and logs under its
            // name. The dependencies are looked up only when GetDependencies is called. Equals
            // holds only for the proxy itself and GetHashCode is fixed per name, so C reached
            // through A and through B is the same key to any set or dictionary the updater keeps.
            Siemens.Automation.CommonServices.Library.IVersionObject Version(string name, params string[] dependencies)
            {
                logs[name] = new System.Collections.Generic.List<string>();
                return versions[name] = (Siemens.Automation.CommonServices.Library.IVersionObject)new Recorder(typeof(Siemens.Automation.CommonServices.Library.IVersionObject), logs[name],
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        ["get_CoreObject"] = (Func<object[], object>)(args => versions[name]),
                        ["GetDependencies"] = (Func<object[], object>)(args => System.Array.ConvertAll(dependencies, dependency => versions[dependency])),
                        ["Equals"] = (Func<object[], object>)(args => ReferenceEquals(args[0], versions[name])),
                        ["GetHashCode"] = name.GetHashCode(),
                    }).GetTransparentProxy();
            }
            Version("C");
            Version("B", "C");
            // DeviceUpdater and its constructor are not public, so both are reached through
            // reflection; its three services are proxies given no answers.
            var updaterType = typeof(Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes.LibraryTypeInformationContainer).Assembly.GetType("Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes.DeviceUpdater", true);
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            object updater = Activator.CreateInstance(updaterType, flags, null, new[] { Recorder.Of(typeof(Siemens.Automation.Basics.Browsing.IBrowsable), new System.Collections.Hashtable()),
                Recorder.Of(typeof(Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.ICoreExtensionServiceFacade), new System.Collections.Hashtable()),
                Recorder.Of(typeof(Siemens.Welrator.PlcLanguages.BlockLogic.ILibraryTypeHelperFacade), new System.Collections.Hashtable()) }, null);

            // Ends an update from version Old to A, whose walk reaches C directly and again
            // through B.
            updaterType.GetMethod("EndUpdate", flags).Invoke(updater, new object[] { Version("Old"), Version("A", "B", "C"), Recorder.Of(typeof(Siemens.Automation.CommonServices.Library.IBatchLogger), new System.Collections.Hashtable()) });

            // The instances of a version are looked up once for each time it is walked.
            Assert.Single(logs["C"], entry => entry == "GetLinkedObjects");
        }

        [Fact]
        public void SystemLibraryFactoryLoadsAServiceGivenAfterAFailedLoadOnce()
        {
            // The factory takes the library state and the freeze checker below.
            var factory = new SystemLibraryFactoryDlc(new SystemLibraryState(), new FreezeChecker());
            factory.Overwrite(new LibraryService(false));
            // A failed load makes Create throw InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => factory.Create());

            var working = new LibraryService(true);
            factory.Overwrite(working);
            // After a failed load, a newly given service still loads. The working service returns
            // itself as the system library, so Create hands back the same object.
            Assert.Same(working, factory.Create());
            Assert.Same(working, factory.Create());
            // The second Create reuses the loaded library rather than loading again.
            Assert.Equal(1, working.Loads);
        }

        /// <summary>
        /// Always reports alive, and Sleep and the reset do nothing.
        /// </summary>
        sealed class FreezeChecker : IThreadFreezeChecker
        {
            public bool IsAlive() => true;
            public void Sleep() { }
            public void ResetIncrementTicks() { }
        }

        /// <summary>
        /// Both the library service the factory loads from and the system library that the load
        /// returns.
        /// </summary>
        sealed class LibraryService : IDocumentLibraryService, ISystemLibrary
        {
            readonly bool m_Works;
            public LibraryService(bool works) { m_Works = works; }
            public int Loads { get; private set; }

            /// <summary>
            /// Each call counts as a load. A working service returns an empty result and itself;
            /// otherwise it returns an error result and no library.
            /// </summary>
            public (Result Result, ISystemLibrary SystemLibrary) GetSystemLibrary()
            {
                Loads++;
                return m_Works ? (Result.CreateEmpty(), this) : (Result.CreateError("no library files"), null);
            }

            /// <summary>
            /// Members the tests do not need throw NotSupportedException, so a call to any of them
            /// fails the test.
            /// </summary>
            public Result Import(ILibraryFile libraryFile) => throw new NotSupportedException();
            public Result ImportAndValidateConsistency(ILibraryDirectory directory, IHashValidator hashValidator) => throw new NotSupportedException();
            public Result Export(ILibraryDirectory directory, IHashStore hashStore) => throw new NotSupportedException();
            public Result ValidateElementNameAlreadyUsed(ILibraryElementNameCheck nameCheck) => throw new NotSupportedException();
            /// <summary>
            /// Finds no element and lists no library.
            /// </summary>
            public ISystemLibraryElement TryGetElement(LibraryIdentifier identifier) => null;
            public System.Collections.Generic.IEnumerable<ILibrary> Libraries => new ILibrary[0];
        }
    }
}
