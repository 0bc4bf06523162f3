using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.FingerprintService;
using Siemens.Welrator.PlcLanguages.FingerprintService.Serialization;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Start;
using Xunit;

namespace Tests
{
    public class LangFingerprintsTests
    {
        [Fact]
        public void BlockFingerprintJobFindsTheGeneralFingerprintChangedOnlyForTheRenamedBlock()
        {
            // The general fingerprint of a PLC data type: its name and a tab, hashed by the default sink (SHA-256); a type
            // without supervisions has the hash of no data as its Supervision.
            Assert.Equal(string.Join(Environment.NewLine,
                    "Point: General FD3AD80586786B074505881CDA77F989343417FC5E3B2C7D1BF8B10AEEF48869, Supervision E3B0C44298FC1C149AFBF4C8996FB92427AE41E4649B934CA495991B7852B855",
                    "Line: General 10C525B708DB54A6411FD74F251FDCD62043F84B703C534AE08B38B21316CDD7, Supervision E3B0C44298FC1C149AFBF4C8996FB92427AE41E4649B934CA495991B7852B855",
                    "renamed Point to Vector",
                    "Vector: General changed, Supervision unchanged",
                    "Line: General unchanged, Supervision unchanged"),
                Host.Run("block-fingerprint", "UDT1=Point,UDT2=Line", "rename:Point=Vector"));
        }

        [Fact]
        public void BlockFingerprintJobFindsAFingerprintTheConfigurationNamesNoSourceForNotSupported()
        {
            Assert.Equal(string.Join(Environment.NewLine,
                    "Point: General FD3AD80586786B074505881CDA77F989343417FC5E3B2C7D1BF8B10AEEF48869, Interface not supported",
                    "Point: General unchanged, Supervision changed"),
                Host.Run("block-fingerprint", "UDT1=Point", "fingerprints:General+Interface"));
        }

        [Fact]
        public void BlockFingerprintJobRunsTheCreateHookSoACodeBlocksDataSourceFindsItsIdentManager()
        {
            // The block logic's create hook registers the code block's ident manager, which its general and code data sources use
            // (no compile unit: the code's hash is the hash of no data); a data block's general data source reads its block's
            // properties through the business logic's property container.
            Assert.Equal(string.Join(Environment.NewLine,
                    "Calc: General 2811A774BD12EBAF8B4C1A44D2F874DB92C910CFB35EA432E1FC04DF4370AC49, Code E3B0C44298FC1C149AFBF4C8996FB92427AE41E4649B934CA495991B7852B855",
                    "Data: General B6E9E6E26947E3C6C80F81F1BD40CBB492DE162FFB1370F86039AD789F3DC9B2, Code not supported"),
                string.Join(Environment.NewLine, Host.Run("block-fingerprint", "FC5=Calc,DB2=Data", "fingerprints:General+Code").Split(new[] { Environment.NewLine }, StringSplitOptions.None).Take(2)));
        }

        [Fact]
        public void BlockFingerprintJobHashesACodeBlocksNumberInItsGeneralFingerprint()
        {
            string[] lines = Host.Run("block-fingerprint", "FC1=F,FC2=F", "fingerprints:General").Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.NotEqual(lines[0], lines[1]);
        }

        [Fact]
        public void BlockFingerprintJobTakesEachFingerprintFromTheFactoryTheConfigurationNamesForTheBlocksType()
        {
            // Code blocks: CodeBlock's factory and its comments factory, whose texts go to the sink of the project's cultures
            // (no compile unit: the hash of no data); an FB without supervisions: the hash of no data.
            Assert.StartsWith("Motor: ProgramCodeWithOutComments E3B0C44298FC1C149AFBF4C8996FB92427AE41E4649B934CA495991B7852B855, Comments E3B0C44298FC1C149AFBF4C8996FB92427AE41E4649B934CA495991B7852B855, Supervision E3B0C44298FC1C149AFBF4C8996FB92427AE41E4649B934CA495991B7852B855",
                Host.Run("block-fingerprint", "FB1=Motor", "fingerprints:ProgramCodeWithOutComments+Comments+Supervision"));
        }

        [Fact]
        public void SavedFingerprintsComeBackWithTheirProductAndProviderVersions()
        {
            var stream = new System.IO.MemoryStream();
            DatabaseXmlSerializer.SerializeToStream(stream, new[]
            {
                new FingerprintData(new FingerprintId("General"), "V17", "2.1") { DataVersion = 3 },
                new FingerprintData(new FingerprintId("Interface"), "V17") { DataVersion = 3 },
                new FingerprintData(new FingerprintId("Code")) { DataVersion = 3 },
            });
            stream.Position = 0;

            Assert.Equal(new[] { "V17|2.1", "V17|", "|" },
                DatabaseXmlSerializer.DeserializeFromStream(stream).Select(data => data.ProductVersion + "|" + data.ProviderVersion));
        }

        [Fact]
        public void CallSignatureTakesTheParametersAndNotTheLocalData()
        {
            // The caller memory layout (it stands for the time the parameters were modified) walks the members of the parameter
            // sections, and none of the static, temp or constant ones.
            Assert.NotEqual(CallSignature("Start", "t"), CallSignature("Stop", "t"));
            Assert.Equal(CallSignature("Start", "t"), CallSignature("Start", "u"));
        }

        /// <summary>The data 010's call signature source gives an FC with one input and one temp of a valid type (a line without a name is
        /// a section).</summary>
        private static string CallSignature(string input, string temp)
        {
            System.Reflection.Assembly part = typeof(Section).Assembly;
            Type lineType = part.GetType("Siemens.Welrator.Lang.BlockInterface.ILine");
            var declaration = new Dictionary<string, Func<object[], object>> { ["get_BlockType"] = _ => Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC };
            object decl = Recorder.Of(part.GetType("Siemens.Welrator.Lang.BlockInterface.IDeclaration"), declaration);
            object validType = Recorder.Of(part.GetType("Siemens.Welrator.Lang.BlockInterface.Common.ITypeDataPrivate"), new Dictionary<string, Func<object[], object>> { ["get_IsValid"] = _ => true });
            object Line(Section section, string name, params object[] lines) => Container(lineType, section, name, lines);
            object Container(Type type, Section section, string name, object[] lines)
            {
                Array children = Array.CreateInstance(lineType, lines.Length);
                lines.CopyTo(children, 0);
                object collection = Recorder.Of(part.GetType("Siemens.Welrator.Lang.BlockInterface.ILineCollection"), new Dictionary<string, Func<object[], object>>
                    { ["GetEnumerator"] = _ => typeof(IEnumerable<>).MakeGenericType(lineType).GetMethod("GetEnumerator").Invoke(children, null) });
                return Recorder.Of(type, new Dictionary<string, Func<object[], object>> { ["get_IsSection"] = _ => name == null, ["get_Section"] = _ => section,
                    ["get_Name"] = _ => name, ["get_Declaration"] = _ => decl, ["get_TypeData"] = _ => validType, ["get_Lines"] = _ => collection });
            }
            object root = Container(part.GetType("Siemens.Welrator.Lang.BlockInterface.Core.Storage.IXmlPartRoot"), Section.None, "root",
                new[] { Line(Section.Input, null, Line(Section.Input, input)), Line(Section.Temp, null, Line(Section.Temp, temp)) });
            declaration["get_RootPart"] = _ => root;
            var data = new List<byte>();
            var sink = (Siemens.Welrator.PlcLanguages.Fingerprints.IFingerprintDataSink)Recorder.Of(typeof(Siemens.Welrator.PlcLanguages.Fingerprints.IFingerprintDataSink),
                new Dictionary<string, Func<object[], object>> { ["AddData"] = args => { data.AddRange((byte[])args[0]); return null; } });
            var source = (Siemens.Welrator.PlcLanguages.Fingerprints.IFingerprintDataSource)Activator.CreateInstance(
                part.GetType("Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints.MemoryLayoutCallSignatureDataSource"), decl);
            source.ProvideData(sink);
            return BitConverter.ToString(data.ToArray());
        }
    }
}
