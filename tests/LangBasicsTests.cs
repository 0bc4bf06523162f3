/*
 * Exercises assorted language services. Some tests drive the Start host's text jobs through
 * Host.Run and compare the strings it returns; others call the library types directly and check
 * their results. The two private classes at the end give the reaching-definitions analyzer
 * definitions keyed by an area name and statements keyed by a uid, so its kill rule can be traced
 * by hand. Each test builds its own manager, table, parser or context and checks only what that
 * object returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.SharedServices.Transactions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework.Analyzer.ReachingDefinitions;
using Siemens.Welrator.PlcLanguages.FwData;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using Start;
using Start.Entries;
using Xunit;

namespace Tests
{
    public class LangBasicsTests
    {
        [Fact]
        public void ContractsJobCountsThePublicUseTypesOfEachPart()
        {
            // The contracts job returns one text report; the test looks only for two parts' lines,
            // so other parts can change without breaking it.
            string result = Host.Run("contracts");

            // Each line gives a part's name with its count of public and internal types; both
            // checked parts expose only public types.
            Assert.Contains("015_SiemensWelratorLangCrossReferenc: 2 public, 0 internal", result);
            Assert.Contains("022_SiemensWelratorLangIdentManagerD: 9 public, 0 internal", result);
        }

        [Fact]
        public void CrossReferenceLocationsAreSameOnlyWithTheSameFieldsAndOrdinalName()
        {
            // A first field differing only in case still compares same, so the comparison does not
            // hinge on how that field is spelled.
            Assert.Equal("same", Host.Run("crossref-same", "Read,3,Tag,1,2,7,false", "read,3,Tag,1,2,7,false"));
            // The name field is compared ordinally: "Tag" and "tag" are different locations.
            Assert.Equal("different", Host.Run("crossref-same", "Read,3,Tag,1,2,7,false", "Read,3,tag,1,2,7,false"));
            // Only the trailing flag differs here, and that alone is enough to make the locations
            // different.
            Assert.Equal("different", Host.Run("crossref-same", "Read,3,Tag,1,2,7,false", "Read,3,Tag,1,2,7,true"));
        }

        [Fact]
        public void CrossReferenceLocationNameIsLimitedTo16384Characters()
        {
            // A name of exactly 16384 characters is accepted by the constructor, so the limit is
            // inclusive.
            var location = new CrossRefLocation(CrossRefAccessKind.Write, 1, new string('a', 16384), 0, 0, 0, false);

            // One character over the limit makes the setter throw.
            Assert.Throws<ArgumentOutOfRangeException>(() => location.Name = new string('a', 16385));
            // The failed assignment leaves the earlier 16384-character name in place.
            Assert.Equal(16384, location.Name.Length);
        }

        [Fact]
        public void TemplateParametersAreSameOnlyWithTheSameFields()
        {
            // The name fields "Source"/"source" and "Type"/"type" differ only in case and still
            // compare same.
            Assert.Equal("same", Host.Run("template-same", "4,1,IN,Source,Type,true", "4,1,IN,source,type,true"));
            // Changing the name from Source to Dest gives different parameters, so that field
            // takes part in the comparison.
            Assert.Equal("different", Host.Run("template-same", "4,1,IN,Source,Type,true", "4,1,IN,Dest,Type,true"));
        }

        [Fact]
        public void TemplateParameterNameIsLimitedTo128Characters()
        {
            // A 129-character name throws in the constructor itself, so no parameter with an
            // over-long name is ever created.
            Assert.Throws<ArgumentOutOfRangeException>(() =>
                new TemplateParameter(1, 0, new string('n', 129), TemplatePos.Source, TemplateType.Type, true));
        }

        [Fact]
        public void ACommitAfterACallbackThrewStillRunsItsCallbacks()
        {
            var manager = new SplTransactionManager();
            ISplTransaction failing = manager.OpenTransaction();
            // The first callback throws while the first transaction commits, and the exception
            // reaches the caller of Commit.
            manager.NotifyAtEndOfTransaction(_ => throw new InvalidOperationException(), null);
            Assert.Throws<InvalidOperationException>(() => failing.Commit());

            bool heard = false;
            // A second transaction on the same manager must still run its own end-of-transaction
            // callback, so the failure above must not leave the manager stuck.
            ISplTransaction next = manager.OpenTransaction();
            manager.NotifyAtEndOfTransaction(_ => heard = true, null);
            next.Commit();
            Assert.True(heard);
        }

        [Fact]
        public void PipListOfASynchronousCycleOBComesBackWholeFromItsBlob()
        {
            // 65535 is included to show that the largest 16-bit value survives the round trip.
            CoreBlob blob = OBEventUtilities.InitializeBinaryBlobFromPipList(new List<uint> { 1, 65535 });

            Assert.Equal(new uint[] { 1, 65535 }, OBEventUtilities.GetPipListFromBinaryBlob(blob));
            // A new, empty blob yields an empty list rather than an exception.
            Assert.Empty(OBEventUtilities.GetPipListFromBinaryBlob(new CoreBlob()));
        }

        [Fact]
        public void ReplacingIgnoringCaseWhereTheTextNoLongerMatchesKeepsTheText()
        {
            // "Start " is six characters long, so index 6 points at "MOTOR"; it matches "motor"
            // when case is ignored and is replaced.
            Assert.Equal("Start Pump end", FindReplaceStringHelper.Replace(6, "Start MOTOR end", "motor", "Pump", false));
            // At index 6 the text reads "Valve", which does not match, so the input comes back
            // unchanged.
            Assert.Equal("Start Valve end", FindReplaceStringHelper.Replace(6, "Start Valve end", "motor", "Pump", false));
        }

        [Fact]
        public void ArrayDimIndexGivesTheBoundsOfThatDimension()
        {
            // Dimensions form a linked chain through Next; index 0 is this dimension and index 1
            // is the next one.
            var dims = new S7ArrayDim { Begin = 1, End = 3, Next = new S7ArrayDim { Begin = 0, End = 5 } };

            // dims[1] reaches the second dimension, so its bounds are 0 and 5, not the 1 and 3 of
            // the first.
            Assert.Equal(new[] { 0, 5 }, new[] { dims[1].First, dims[1].Second });
        }

        [Fact]
        public void PointerConstantKeepsItsDataBlockNumber()
        {
            // The international mnemonic set decides how the constant is spelled.
            var strings = StringUtilities.GetMnemonicDependentUtilities(Siemens.Automation.DomainModel.Mnemonic.International);

            // The upper 32 bits of the value hold 10, and the expected text names DB10, so the
            // data block number must survive formatting.
            Assert.Equal("P#DB10.DBX2.0", strings.GetSimpleConstantString((10UL << 32) | 0x84000010,
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TYPE_POINTER,
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.DWORD,
                Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format.AUTO));
        }

        [Fact]
        public void AStatementWritingAnotherAreaKeepsTheLastDefinitionOfTheFirstArea()
        {
            // first and second both define area "A", so each one counts as a redefinition of the
            // other; other defines area "B".
            var first = new AreaDefinition(1, "A");
            var second = new AreaDefinition(2, "A");
            var other = new AreaDefinition(3, "B");
            // Each statement's uid matches the uid of exactly one definition, so statement n
            // creates definition n.
            var statements = new[] { new UidStatement(1), new UidStatement(2), new UidStatement(3) };

            // The analysis starts from an empty set and yields one result per statement, in
            // statement order.
            var results = new ReachingDefinitonsTfcWithKillSet<AreaDefinition>(new[] { first, second, other })
                .YieldResults(statements, new HashSet<AreaDefinition>()).Select(r => r.Result).ToList();

            // After statement 2, second has killed first because both share area "A".
            Assert.Equal(new[] { second }, results[1]);
            // Statement 3 adds the B definition and kills nothing, so second survives; ordering by
            // uid makes the check independent of the set's order.
            Assert.Equal(new[] { second, other }, results[2].OrderBy(d => d.Uid));
        }

        /// <summary>
        /// Definitions are equal by area alone; this equality is what makes one definition kill
        /// another.
        /// </summary>
        private sealed class AreaDefinition : IDefinition
        {
            public AreaDefinition(int uid, string area)
            {
                Uid = uid;
                Area = area;
            }

            public int Uid { get; }

            public string Area { get; }

            /// <summary>
            /// Only the area is compared, so two definitions with different uids still count as the
            /// same variable.
            /// </summary>
            public bool IsSematicEqual(IDefinition other) => other is AreaDefinition definition && definition.Area == Area;

            /// <summary>
            /// Ties a definition to the one statement with its own uid.
            /// </summary>
            public bool IsStatementOfDefinition(IAnalyzerStatement statement) => statement.Uid == Uid;
        }

        /// <summary>
        /// Minimal statement that is identified by its uid only; every other member returns a fixed
        /// value.
        /// </summary>
        private sealed class UidStatement : IAnalyzerStatement
        {
            public UidStatement(int uid)
            {
                Uid = uid;
            }

            public int Uid { get; }

            public int CompileUnitId => 1;

            public string DisplayString => Uid.ToString();

            public bool IsCodeRelevant => true;

            public SectionLanguage Language => SectionLanguage.Stl;

            public TStatement GetLanguageSpecificRepresentation<TStatement>() where TStatement : class => null;
        }

        [Fact]
        public void AFourByteStringFromHex80ReadsAsItsUnsignedValue()
        {
            // The four bytes after the two leading 4s, read most significant first, give
            // 0x80000001.
            var value = new ParserInitInfo { DataType = TypeClass.String, StringVal = new byte[] { 4, 4, 0x80, 0, 0, 1 } };

            // With the top bit set, the test expects the plain unsigned value and no sign
            // extension.
            Assert.Equal(0x80000001UL, value.ULIntVal);
        }

        [Fact]
        public void ANegativeSIntIsNoTimeOfDay()
        {
            // Read as an 8-bit signed value, 0xFE is -2.
            ulong value = 0xFE;
            TypeClass type = TypeClass.SInt;
            // value is passed by ref and may be rewritten, so it is reset before each call.
            Assert.False(ParserUtilities.CastToExpectedType(ref value, ref type, TypeClass.TimeOfDay));
            value = 0xFE;
            Assert.False(ParserUtilities.CastToExpectedType(ref value, ref type, TypeClass.LTimeOfDay));
            // 0x7F is 127, the largest positive SInt, and it may be cast to a time of day.
            value = 0x7F;
            Assert.True(ParserUtilities.CastToExpectedType(ref value, ref type, TypeClass.TimeOfDay));
        }

        [Fact]
        public void ASecondModifiedHandlerOfABlockKindHearsTheChangeToo()
        {
            // The handler collection needs a real code block object, so one is created in the
            // project context of the loaded persistence.
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            var handlers = new BlockCollectionHandler(context.CreateObject(Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.TypeId, null, new CreateParams()));
            var heard = new List<string>();
            // Both handlers register for the same block class, FB.
            handlers.AddBlockModifiedHandler(BlockClass.FB, (sender, set, name) => heard.Add("first " + name), null);
            handlers.AddBlockModifiedHandler(BlockClass.FB, (sender, set, name) => heard.Add("second " + name), null);

            // The test expects the last argument, "Name", to be what each handler receives.
            handlers.InvokeBlockModifiedEvent(null, BlockClass.FB, "Block", "Name");

            // Both handlers run, in the order they were added; a second registration must not
            // replace the first.
            Assert.Equal(new[] { "first Name", "second Name" }, heard);
        }

        [Fact]
        public void AMixedCaseKeywordOfAnInsensitiveTableIsFoundAsInstalled()
        {
            var table = new yy_lol.yy_symtab_dflt_obj();
            // Switches the table to case-insensitive keywords before anything is installed.
            table.yy_symtab_insensitive_kws(true);
            table.yy_symtab_install_kw("Call", 4, 7, false);
            // The second keyword is installed through the overload with one more argument; both
            // forms must end up findable.
            table.yy_symtab_install_kw("Jump", 4, 8, false, 0);

            // Each lookup must return the token type given at installation, 7 for Call and 8 for
            // Jump.
            Assert.Equal(7, table.yy_symtab_lookup_only_kw("Call", 4, 1)?.yy_sym_tkn_type());
            Assert.Equal(8, table.yy_symtab_lookup_only_kw("Jump", 4, 1)?.yy_sym_tkn_type());
        }

        [Fact]
        public void AssigningAParserValueWritesItIntoTheTarget()
        {
            var parser = new yy_lol.yy_psr_tiaawl_obj(null, 0, 0);
            var target = new yy_lol.yy_ref_obj(1, 2);

            // The assignment copies the source's type, integer and string into the existing target
            // object.
            parser.yy_ref_factory_assign(target, new yy_lol.yy_ref_obj(5, 7) { as_string = "Motor" });
            Assert.Equal(new object[] { 5, 7, "Motor" }, new object[] { target.yy_type(), target.yy_int(), target.as_string });

            // Assigning null resets the target to type 0, integer 0 and an empty string.
            parser.yy_ref_factory_assign(target, null);
            Assert.Equal(new object[] { 0, 0, "" }, new object[] { target.yy_type(), target.yy_int(), target.as_string });
        }
    }
}
