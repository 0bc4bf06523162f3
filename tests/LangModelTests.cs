/*
 * Tests the block model layer in two ways: through Host.Run jobs that build objects and print them
 * back as text, and directly against CodeBlockData instances made in a fresh CoreContext. The
 * direct tests call Host.Load before creating anything. They then check three things: which
 * accesses may create objects, how compiler flags are kept apart, and how versions are packed into
 * a long.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ModelAccess;
using Siemens.Welrator.Lang.Model.ModelAccess.Blocks;
using Siemens.Welrator.Lang.ModelAccess;
using Siemens.Welrator.Lang.ModelAccess.Blocks;
using Start;
using Xunit;

namespace Tests
{
    public class LangModelTests
    {
        [Fact]
        public void LangModelJobCreatesABlockAndReadsItsAttributesAndArraysBackThroughANewSet()
        {
            // The template parameter value holds two entries separated by ';', each with six
            // comma-separated fields. The read-back prints the last field in .NET Boolean casing,
            // so the expected text differs from the input only in True and False.
            string result = Host.Run("lang-model", "CodeBlockData", "IGenericInterfaceData", "InstanceType=FB_Motor", "TemplateParameter=4,1,IN,source,type,true;2,0,OUT,undef,type,false");

            Assert.Equal(string.Join(Environment.NewLine, "InstanceType=FB_Motor", "TemplateParameter=4,1,IN,source,type,True;2,0,OUT,undef,type,False"), result);
        }

        [Fact]
        public void LangAccessJobCreatesThePlcLoadableOnceAndANewAccessFindsItThroughItsRelation()
        {
            // The first argument names the access to create the loadable through. The key=value
            // pairs after it come back in the order they were given.
            string result = Host.Run("lang-access", "LoadableDependentDataAccess.PlcLoadableFromCodeBlock", "PlcFamily=PLC_FAMILY_A", "LanguageLevel=3", "FamilyKey=0a0b");

            Assert.Equal(string.Join(Environment.NewLine, "PlcFamily=PLC_FAMILY_A", "LanguageLevel=3", "FamilyKey=0a0b"), result);
        }

        [Fact]
        public void AccessesToLoadableBinariesNeverCreateThemAndLoadablesNeedThem()
        {
            Host.Load();
            ICoreObject block = CodeBlockData.CreateInstance(new CoreContext());

            // A fresh block has no binaries object, so the access reports none. Reading
            // ModelAccess and calling CreateIfNecessary both throw instead of producing one.
            IModelAccess<ILoadablePlusCodeBlockDataAccess> binaries = LoadablePlusCodeBlockDataAccess.FromCodeBlock(block);
            Assert.False(binaries.InstanceExists);
            Assert.Throws<InvalidOperationException>(() => binaries.ModelAccess);
            Assert.Throws<InvalidOperationException>(() => binaries.CreateIfNecessary());
            // A simulation loadable cannot be created either while the binaries it needs are
            // absent.
            Assert.Throws<InvalidOperationException>(() => LoadableDependentDataAccess.SimulationLoadableFromCodeBlock(block).CreateIfNecessary());
        }

        [Fact]
        public void CompilerFlagsChangeOnlyTheirOwnBit()
        {
            Host.Load();
            ICodeBlockDataAccess access = CodeBlockDataAccess.FromCodeBlock(CodeBlockData.CreateInstance(new CoreContext())).ModelAccess;

            // Setting IecCheck, then another flag, then clearing IecCheck shows that a write to
            // one flag leaves the others as they were.
            access.IecCheck = true;
            access.BlockLocalErrorHandling = true;
            access.IecCheck = false;

            Assert.False(access.IecCheck);
            Assert.True(access.BlockLocalErrorHandling);
            Assert.False(access.PotentialParameterPassingInRegister);
            // The flags are not kept in CompilerSettings, which is still empty after the three
            // writes.
            Assert.Equal(0, access.CompilerSettings.Length);
        }

        [Fact]
        public void VersionsAreCodedInFourSixteenBitSlices()
        {
            Assert.Equal(0x0001000200030004L, VersionEncoding.EncodeVersion(new Version(1, 2, 3, 4)));
            // new Version(1, 2) leaves Build and Revision at -1. These are encoded as 0, so
            // decoding yields 1.2.0.0.
            Assert.Equal(new Version(1, 2, 0, 0), VersionEncoding.DecodeVersion(VersionEncoding.EncodeVersion(new Version(1, 2))));
            Assert.Equal(new Version(65535, 0, 0, 65535), VersionEncoding.DecodeVersion(VersionEncoding.EncodeVersion(new Version(65535, 0, 0, 65535))));
            // 65536 does not fit in a 16-bit slice, so encoding throws ArgumentException.
            Assert.Throws<ArgumentException>(() => VersionEncoding.EncodeVersion(new Version(1, 65536)));
            Assert.Throws<ArgumentNullException>(() => VersionEncoding.EncodeVersion(null));
        }
    }
}
