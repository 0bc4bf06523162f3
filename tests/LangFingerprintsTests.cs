using System;
using System.Linq;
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
    }
}
