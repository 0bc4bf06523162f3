using System;
using System.IO;
using System.Text;
using Siemens.Welrator.PlcLanguages.Utilities.XmlUtilities;
using Start;
using Xunit;

namespace Tests
{
    public class LangLibraryTests
    {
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
            Assert.EndsWith(" -5 (Signed)", Host.Run("nvt-read", "<Ident Name=\"Offset\" Scope=\"Global\"><Access><NamedValueType Type=\"DInt\" TypeRId=\"6\">"
                + "<DefaultValue Type=\"DInt\" Format=\"DEC_SIGNED\" Value=\"FBFFFFFFFFFFFFFF\"/></NamedValueType></Access></Ident>"));
        }

        [Fact]
        public void NvtReadJobRefusesANamedValueTypeWithoutAKnownType()
        {
            Assert.Equal("Parsing NamedValueType failed", Assert.ThrowsAny<Exception>(() => Host.Run("nvt-read", NamedValueType.Replace("Type=\"Int\" TypeRId", "Type=\"Colour\" TypeRId"))).Message);
        }

        [Fact]
        public void NvtReadJobKeepsATypeWithoutDefaultValueAndWithoutAccessUnset()
        {
            Assert.Equal(string.Join(Environment.NewLine, "Color (ProgramGlobal, ref 0)", "type: WORD, type id 4, access Unknown", "default value: none"), Host.Run("nvt-read", "<Ident Name=\"Color\" Scope=\"Global\"><Access><NamedValueType Type=\"Word\" TypeRId=\"4\"/></Access></Ident>"));
        }

        [Fact]
        public void LibraryXmlHashCheckRejectsAnUnsignedDocumentAndAcceptsASignedOne()
        {
            Assert.False(XmlHashing.VerifyXmlStreamHash(new MemoryStream(Encoding.UTF8.GetBytes("<a><b/></a>")), out _));
            Assert.True(XmlHashing.VerifyXmlStreamHash(new MemoryStream(Encoding.UTF8.GetBytes(XmlHashing.HashXmlString("<a><b/></a>"))), out _));
        }

        [Fact]
        public void ModifyRightJobDeniesTheModificationForAProjectOpenedAndAUserSignedInWithoutTheRight()
        {
            const string Denied = "denied DenyIfModifyPlcFRNotSet (Automation-Openness-ServerAdapter: UmacAccessControlException 'SPL_MODIFY_PLC_PROGRAM')";
            Assert.Equal(string.Join(Environment.NewLine, "open-library:Lib: nothing denied", "open:Plant: " + Denied, "signout: " + Denied, "user:Ann: " + Denied, "unloaded: nothing denied"),
                Host.Run("plc-modify-right", "open-library:Lib", "open:Plant", "signout", "user:Ann"));
        }
    }
}
