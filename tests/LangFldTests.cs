/*
 * Checks the ladder and function-diagram language services in two ways: through Host.Run jobs that
 * take text arguments and return a text report, and by reaching internal and non-public members
 * directly through reflection. Recorder objects built from hashtables supply the interfaces those
 * members need; each hashtable maps member names, with getters written as get_X, to answers. Small
 * helpers build the inputs: Lines for network text, Network for an empty network XML, Document for
 * source and resource files in a temp folder, TimerSon for timer nodes, and IdentFactoryDependency
 * for ident factories. The tests share no state, except that the job tests run in the named xUnit
 * collection with the other controller-target tests, so they are never run in parallel with them.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Siemens.Automation.CommonServices;
using Start;
using Xunit;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Tests
{
    // Its jobs make controller targets in the start's one project.
    [Collection("Controller targets")]
    public class LangFldTests
    {
        static string Lines(params string[] lines) => string.Join("\n", lines);

        [Fact]
        public void TextJobReadsANetworksLabelOperandsAndWiresJoinedByName()
        {
            string text = Lines("{ S7_Language := LAD; }", "NETWORK", "Label(Start)", "RUNG wire#powerrail", "wire#w1", "END_RUNG",
                "RUNG \"Tank\".level[2]", "wire#w1", "END_RUNG", "END_NETWORK");

            // The report is one line per item joined with Environment.NewLine: "network" first,
            // then each label, operand and wire indented by two spaces. Each operand is tagged
            // with the kind the job found.
            Assert.Equal(string.Join(Environment.NewLine, "network", "  label Start", "  operand \"Tank\".level[2] (global)", "  wire powerrail - \"Tank\".level[2]"),
                Host.Run("fld-text", "LAD", text));
        }

        [Fact]
        public void TextJobReadsAPartIntoTheBlocksCompileUnitUpToTheSystemLibrarysContent()
        {
            // The part's instruction is looked up in the system library, whose content (its resource files) is not here.
            Assert.Throws<NullReferenceException>(() => Host.Run("fld-text", "LAD", Lines("NETWORK", "RUNG wire#powerrail", "Contact(%I0.0)", "END_RUNG", "END_NETWORK")));
        }

        [Fact]
        public void TextJobRefusesAMalformedNetworkWithTheParsersMessageAndLine()
        {
            Assert.Equal("Parser in line 3: END_RUNG expected: 'END_NETWORK'", Host.Run("fld-text", "FBD", Lines("NETWORK", "RUNG", "END_NETWORK")));
            Assert.Equal("Parser in line 2: RUNG expected: 'wire#w1'", Host.Run("fld-text", "LAD", Lines("NETWORK", "wire#w1")));
            Assert.Equal("Parser in line 1: NETWORK expected: 'RUNG'", Host.Run("fld-text", "LAD", "RUNG"));
            Assert.Equal("Parser in line 3: END_NETWORK expected", Host.Run("fld-text", "LAD", Lines("NETWORK", "RUNG", "END_RUNG")));
        }

        [Fact]
        public void TextJobTellsLocalsConstantsAndNamedValuesApart()
        {
            // The three operands differ only in what stands before '#': nothing (a local), a
            // number base (16#FF, a constant), or a type name (Colors#Red, a named value).
            string text = Lines("NETWORK", "RUNG #Start", "END_RUNG", "RUNG 16#FF", "END_RUNG", "RUNG Colors#Red", "END_RUNG", "END_NETWORK");

            // Each operand in an otherwise empty rung is still reported with its kind in
            // parentheses.
            Assert.Equal(string.Join(Environment.NewLine, "network", "  operand #Start (local)", "  operand 16#FF (constant)", "  operand Colors#Red (named value)"),
                Host.Run("fld-text", "LAD", text));
        }

        [Fact]
        public void EquationJobChecksACalculateBoxsEquationAndRenumbersItsInputs()
        {
            // Arguments are the job, the box's data type, its input count, the equation and an
            // optional "delete:n" step. An equation that uses all three inputs is echoed back as
            // valid.
            Assert.Equal("valid: (IN1 + IN2) * IN3, inputs: 3", Host.Run("fld-equation", "REAL", "3", "(IN1 + IN2) * IN3"));
            // IN2 is unused, so deleting it renumbers IN3 to IN2 and the equation reads "IN1 +
            // IN2" afterwards.
            Assert.Equal(string.Join(Environment.NewLine, "valid: IN1 + IN3, inputs: 3", "after deleting IN2: IN1 + IN2"), Host.Run("fld-equation", "INT", "3", "IN1 + IN3", "delete:2"));
            // IN2 is used, so deleting it leaves the numbering alone and the job says so instead
            // of printing a new equation. WORD allows AND and OR.
            Assert.Equal(string.Join(Environment.NewLine, "valid: (IN1 AND IN2) OR IN3, inputs: 3", "IN2 is used: no renumbering"), Host.Run("fld-equation", "WORD", "3", "(IN1 AND IN2) OR IN3", "delete:2"));
        }

        [Fact]
        public void EquationsWithUnknownInputsOperatorsOutsideTheTypeOrOpenParenthesesAreRefused()
        {
            // Refusals read "kind at offset+length: token, type, name". IN4 starts at offset 6 of
            // "IN1 + IN4" and is 3 characters long, and it is beyond the 2 inputs.
            Assert.Equal("CalcInputNumberOutOfBounds at 6+3: IN4, INT, IN3", Host.Run("fld-equation", "INT", "2", "IN1 + IN4"));
            // MOD at offset 4 is refused for REAL; the next line refuses AND for INT the same way,
            // so which operators are allowed depends on the type.
            Assert.Equal("OperatorOrOperandOutsideAllowedTypeRange at 4+3: MOD, REAL, IN3", Host.Run("fld-equation", "REAL", "2", "IN1 MOD IN2"));
            Assert.Equal("OperatorOrOperandOutsideAllowedTypeRange at 4+3: AND, INT, IN3", Host.Run("fld-equation", "INT", "2", "IN1 AND IN2"));
            // The unclosed "(" is reported at its own position, offset 0, length 1.
            Assert.Equal("NotAllParenthesesCanBeClosed at 0+1: (, INT, IN3", Host.Run("fld-equation", "INT", "2", "(IN1 + IN2"));
            // The second operator "*" at offset 6 has no operand between it and "+".
            Assert.Equal("OperandMissing_BetweenOperators at 6+1: *, INT, IN3", Host.Run("fld-equation", "INT", "2", "IN1 + * IN2"));
            // An empty equation gives offset 0, length 0 and nothing after the colon.
            Assert.Equal("NoExpressionSpecified at 0+0: ", Host.Run("fld-equation", "INT", "2", ""));
        }

        [Fact]
        public void AnEquationWrittenOverTwoLinesIsReadPastItsLineBreak()
        {
            // Runs on a task and waits at most 60 seconds, so a lexer that loops at the line break
            // fails this test instead of hanging the run.
            Task<string> check = Task.Run(() => Host.Run("fld-equation", "INT", "2", "IN1 +\nIN2"));
            Assert.True(check.Wait(TimeSpan.FromSeconds(60)), "the equation's lexer stays at the line break");
            // The echoed equation keeps its "\n", so the line break is part of the text that is
            // read, not a separator.
            Assert.Equal("valid: IN1 +\nIN2, inputs: 2", check.Result);
        }

        /// <summary>
        /// Builds an empty network root carrying only the given Version attribute and the diagram
        /// namespace. It is enough for the version check, which reads nothing else.
        /// </summary>
        static string Network(string version) => $"<FlgNet Version=\"{version}\" xmlns=\"http://www.siemens.com/automation/2015/FunctionLadderDiagram\"/>";

        [Fact]
        public void CheckJobPassesABlocksNetworkOfTheCurrentXmlVersion()
        {
            Assert.Equal("xml-version (FLD Xml Version Check And Repair (C0022:FLD:0012)): passed (0 errors, 0 warnings)", Host.Run("fld-check", "LAD", Network("14.0.0.2"), "xml-version"));
        }

        [Fact]
        public void XmlVersionCheckLogsAnotherMajorVersionAsErrorAndAMinorOneAsWarningThroughTheMessageCatalogue()
        {
            // The logger looks its message up by local id (INVALID_FLD_VERSION_NETWORK, _WARNING) in 020's catalogue FLD.xml: the network's id and version.
            Assert.Equal(string.Join(Environment.NewLine, "xml-version (FLD Xml Version Check And Repair (C0022:FLD:0012)): failed (1 errors, 0 warnings)", "  Error: INVALID_FLD_VERSION_NETWORK: 1, 13.0"),
                Host.Run("fld-check", "FBD", "repair", Network("13.0"), "xml-version"));
            // 13.0 differs in the major part and gives an error; 14.1 differs in a lower part and
            // gives only a warning. Both log the network's id, 1, and its version. The first run
            // passes an extra "repair" argument before the network.
            Assert.Equal(string.Join(Environment.NewLine, "xml-version (FLD Xml Version Check And Repair (C0022:FLD:0012)): failed (0 errors, 1 warnings)", "  Warning: INVALID_FLD_VERSION_NETWORK_WARNING: 1, 14.1"),
                Host.Run("fld-check", "LAD", Network("14.1"), "xml-version"));
        }

        [Fact]
        public void TemplateAndUIdChecksReadTheNetworkInAnIdentTransactionOfTheBlocksIdentManager()
        {
            // The block's ident manager registers past 021's restricted symbols scope (the function block reports FB, its controller's software target is found);
            // a block made here stores no instruction idents, so no network holds a template to check. The uid, template-variables and xref-details checks
            // read the network in an ident transaction, which opens one of 014's cross-reference data source.
            string network = "<FlgNet Version=\"14.0.0.2\" Lang=\"LAD\" Routed=\"true\" xmlns=\"http://www.siemens.com/automation/2015/FunctionLadderDiagram\"><Parts/><Wires/></FlgNet>";
            // An empty network with language and routed flag passes all five checks, and one
            // report line comes back per check in the order asked. Removing the Routed attribute
            // makes the uid check refuse the network while reading it, before any check result.
            Assert.Equal(string.Join(Environment.NewLine,
                    "template-values (FLD Check all template values for IInstruction locations have values. (C0022:FLD:0038)): passed (0 errors, 0 warnings)",
                    "template-cardinality (FLD Networks (C0022:FLD:0001)): passed (0 errors, 0 warnings)",
                    "uid (FLD UId Check (C0022:FLD:003A)): passed (0 errors, 0 warnings)",
                    "template-variables (FLD Check Template Variables of Part (not LREF) in FLG XML (C0022:FLD:003D)): passed (0 errors, 0 warnings)",
                    "xref-details (FLD Detailed IIdentXRefLocations Check (C0022:FLD:0020 / C0022:FLD:0021)): passed (0 errors, 0 warnings)"),
                Host.Run("fld-check", "LAD", network, "template-values", "template-cardinality", "uid", "template-variables", "xref-details"));
            // A network is read with its language and routed flag.
            Assert.Equal("uid (FLD UId Check (C0022:FLD:003A)): refused: NetException: missing routed flag",
                Host.Run("fld-check", "LAD", network.Replace(" Routed=\"true\"", ""), "uid"));
        }

        /// <summary>
        /// Each call writes into its own folder, named by a new GUID in "N" form (32 hex digits),
        /// so tests never read each other's files. The files are not deleted afterwards.
        /// </summary>
        static string Document(string name, string source, string resource)
        {
            string dir = Path.Combine(Path.GetTempPath(), "LangFldTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The source is stored as name.scl. The resource file takes the same base name with
            // the .s7res extension, which is where the document-texts job looks for it.
            string path = Path.Combine(dir, name + ".scl");
            File.WriteAllText(path, source);
            // A null resource writes no resource file, so the missing-file case can be tested.
            if (resource != null)
            {
                File.WriteAllText(Path.ChangeExtension(path, ".s7res"), resource);
            }
            return path;
        }

        const string c_Source = "FUNCTION_BLOCK \"Motor\"\n{ S7_BlockTitle := \"Title_1\"; S7_BlockComment := \"Comment_1\" }\nBEGIN\nEND_FUNCTION_BLOCK\n";
        /// <summary>
        /// Title_1 has en-US and de-DE translations, Comment_1 only en-US; the uneven cultures
        /// matter for the culture-option test.
        /// </summary>
        const string c_Resource = "MultiLingualTexts:\n- Id: Title_1\n  Map:\n    en-US: Motor control\n    de-DE: Motorsteuerung\n- Id: Comment_1\n  Map:\n    en-US: Starts the motor\n";

        [Fact]
        public void DocumentTextsJobReadsTheTranslationsOfTheDocumentsTextIds()
        {
            // Without option arguments each text id is listed with its translations in file order,
            // followed by the project's cultures, here only en-US.
            Assert.Equal(string.Join(Environment.NewLine, "Title_1: en-US=Motor control, de-DE=Motorsteuerung", "Comment_1: en-US=Starts the motor", "project cultures: en-US"),
                Host.Run("doc-texts", Document("Motor", c_Source, c_Resource)));
        }

        [Fact]
        public void DocumentTextsAreRefusedWhereTheResourceFileDoesNotFitTheSource()
        {
            // Each refusal is a UserException, and the test checks only its MessageId. Here no
            // resource file was written beside the source.
            Assert.Equal("ResourceFileNotFoundMessage", Assert.Throws<UserException>(() => Host.Run("doc-texts", Document("Motor", c_Source, null))).MessageId);
            // The source no longer refers to Comment_1 while the resource still defines it, so the
            // two files disagree.
            Assert.Equal("InConsistencyBetweenResourceFileAndSourceFileMessage",
                Assert.Throws<UserException>(() => Host.Run("doc-texts", Document("Motor", c_Source.Replace("; S7_BlockComment := \"Comment_1\"", ""), c_Resource))).MessageId);
            // The source's title id becomes "1-Title"; this id is refused as a custom id.
            Assert.Equal("InvalidCustomMlcId", Assert.Throws<UserException>(() => Host.Run("doc-texts", Document("Motor", c_Source.Replace("Title_1", "1-Title"), c_Resource))).MessageId);
            // Resource text that cannot be parsed is reported as corrupted data, not as a missing
            // file.
            Assert.Equal("ResourceFileDataIsCorrupted", Assert.Throws<UserException>(() => Host.Run("doc-texts", Document("Motor", c_Source, "MultiLingualTexts: [ broken"))).MessageId);
            Assert.Equal("no multilingual texts", Host.Run("doc-texts", Document("Plain", "FUNCTION \"Plain\" : Void\nBEGIN\nEND_FUNCTION\n", null)));
        }

        [Fact]
        public void DocumentImportTakesAFunctionBlockIntoTheProgramBlocksFolderButNoDataType()
        {
            // The folder reports the folder data type id and the subtype ProgramBlocksFolder,
            // which is what the import's target check reads.
            var folder = Recorder.Of<Siemens.Automation.ObjectFrame.ICoreObject>(new System.Collections.Hashtable
            {
                ["GetObjectType"] = Recorder.Of<Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo>(new System.Collections.Hashtable { ["get_Id"] = Siemens.Automation.DomainModel.FolderData.TypeId }),
                ["get_Subtype"] = "ProgramBlocksFolder",
            });
            // ValidateTargetFolderForImport is non-public and declared on
            // IECPLObjectImportStrategy, so it is looked up there by reflection and called on a
            // code-block strategy whose block information reports the given block class.
            void Validate(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass type) =>
                typeof(Siemens.Welrator.Lang.Documents.DOL.ImportStrategy.IECPLObjectImportStrategy).GetMethod("ValidateTargetFolderForImport", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(new Siemens.Welrator.Lang.Documents.DOL.ImportStrategy.CodeBlockImportStrategy(folder, Recorder.Of<Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport.IBlockInformation>(
                        new System.Collections.Hashtable { ["get_BlockType"] = type }), null, null, "Motor.scl"), new object[] { folder });

            // A function block is accepted, so the call returns without an exception.
            Validate(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FunctionBlock);
            // Reflection wraps the thrown exception in TargetInvocationException; the inner
            // NotSupportedException is what refuses a user data type.
            Assert.IsType<NotSupportedException>(Assert.Throws<System.Reflection.TargetInvocationException>(
                () => Validate(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UserDataType)).InnerException);
        }

        [Fact]
        public void TranslationsInCulturesTheProjectDoesNotUseAreKeptOnUpdateAndRefusedWithoutAnUpdate()
        {
            // One document serves all three runs; the last argument is the list of cultures the
            // project uses.
            string path = Document("Motor", c_Source, c_Resource);

            // With Update, the de-DE translation is kept even though the project uses only en-US.
            Assert.Contains("de-DE=Motorsteuerung", Host.Run("doc-texts", path, "Update", "en-US"));
            // With None, the same unused culture makes the job throw instead.
            UserException refused = Assert.Throws<UserException>(() => Host.Run("doc-texts", path, "None", "en-US"));
            Assert.Equal("MultiLingualTextWithInvalidDocumentOption", refused.MessageId);
            // The text after the first ": " starts with the message id and names the unused
            // culture, de-DE, in parentheses.
            Assert.StartsWith("MultiLingualTextWithInvalidDocumentOption (de-DE; ", refused.Message.Substring(refused.Message.IndexOf(':') + 2));
            // With Override and both cultures listed, all translations are reported and the
            // project cultures come out as given.
            Assert.Equal("Title_1: en-US=Motor control, de-DE=Motorsteuerung" + Environment.NewLine + "Comment_1: en-US=Starts the motor" + Environment.NewLine + "project cultures: de-DE, en-US",
                Host.Run("doc-texts", path, "Override", "de-DE,en-US"));
        }

        [Fact]
        public void WeakTypeCheckTakesAnIntOperandAtAUIntPinOnPlusTargetsAsOnClassicOnes()
        {
            // An Int operand may stand at a UInt pin without conversion, on a classic and on a plus controller alike.
            Assert.True(Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.IdentInfoForSyntaxCheck.IsTypesToWeakCheckPossible(
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Int, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Uint, true, Siemens.Welrator.Lang.FLDiagram.PinDirection.Input, null));
            // Only the third argument differs from the call above; both calls must accept Int at a
            // UInt input pin.
            Assert.True(Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.IdentInfoForSyntaxCheck.IsTypesToWeakCheckPossible(
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Int, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Uint, false, Siemens.Welrator.Lang.FLDiagram.PinDirection.Input, null));
        }

        [Fact]
        public void AFamilyLibraryWithAParametersElementIsReadPastIt()
        {
            // The root's Parameters element, content and all, is passed over; the reader must not stay on it.
            string library = "<FLDInternalFamilies Version=\"1\"><Parameters><Parameter/></Parameters></FLDInternalFamilies>";
            // Reading runs on a task and waits 60 seconds, so a reader stuck on the Parameters
            // element fails the test instead of hanging it. The library holds no family, so the
            // count is 0.
            Task<int> read = Task.Run(() => new Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.FamilyLib.FamilyLibXmlReader(
                System.Xml.XmlReader.Create(new StringReader(library))).ReadFamilies().Count);
            Assert.True(read.Wait(TimeSpan.FromSeconds(60)), "the reader stays on the Parameters element");
            Assert.Equal(0, read.Result);
        }

        [Fact]
        public void TextExportsInstructionNamesReadBackAsTheNamesTheyWereExportedFrom()
        {
            // The export writes the new spelling of an instruction's name; reading it back gives the old one again.
            foreach (string oldName in new[] { "TComp", "TConv", "TCombine", "SMove", "SConv", "NORM_X", "UMoveBlock" })
            {
                // For each old name, the new name given by the mapper must map back to the same
                // old name.
                string newName = Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl.InstructionNamesMapper.GetInstructionNewName(oldName);
                Assert.Equal(oldName, Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl.InstructionNamesMapper.GetInstructionOldName(newName));
            }
        }

        [Fact]
        public void ACallParametersDebugInfoWithOnlyAReferenceAddressIsReadBackAsSaved()
        {
            // A parameter without copy addresses is saved with its reference address alone.
            var saved = new Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation.DebugInformationCallParameterClassicV12_0(2)
                { ParamRefAddress = new Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation.CallParameterClassicRefAddressV12_0(17) };
            // The XML is written into a StringBuilder without a declaration, so the string starts
            // at the element that SetXML reads.
            var xml = new System.Text.StringBuilder();
            using (var writer = System.Xml.XmlWriter.Create(xml, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
                saved.GetXML(writer);

            // The parameterless constructor gives an empty object, so every value compared below
            // comes from the XML.
            var read = new Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation.DebugInformationCallParameterClassicV12_0();
            using (var reader = System.Xml.XmlReader.Create(new StringReader(xml.ToString())))
            {
                // MoveToContent puts the reader on the root element before SetXML reads it.
                reader.MoveToContent();
                read.SetXML(reader);
            }

            // The object read back must match the saved one in content, including the lone
            // reference address, 17.
            Assert.True(read.IsContentEqual(saved));
        }

        [Fact]
        public void AnImportedSwitchBoxPassesWithComparisonSymbolsAndReportsOnlyTheOldComparisonTextsAsDeprecated()
        {
            // The import's switch-box step (FLDFromEOM's FLDCompareTextToSymbolCurrent) reads each operation of a Switch part: "==" is today's form, "Eq" the old text.
            var feedback = new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Implementation.ErrorFeedback(null);
            // The net is given an exchange factory that returns null, an error feedback that
            // collects logged errors, and the Openness scenario.
            var net = new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareTextToSymbol.Current.Impl.NetCompareTextToSymbolCurrent(() => null, feedback,
                new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareTextToSymbol.Current.Impl.FactoryCompareTextToSymbolCurrent(),
                Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface.SerializationSzenario.Openness);
            // A Switch part with uid 21 whose Case1 operation uses "==" updates with success and
            // logs nothing.
            var part = net.AddPart();
            part.AddUId(21);
            part.AddGate("Switch");
            part.AddTemplateOperation("Case1", "==");
            Assert.True(((Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface.IUpdateDataCurrent)net).UpdateData());
            Assert.Empty(feedback.GetLoggedErrors());

            // Adding Case2 with the old text "Eq" makes the update fail. Exactly one error is
            // logged, for Case2 alone, because Case1's "==" is still accepted.
            part.AddTemplateOperation("Case2", "Eq");
            Assert.False(((Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Interface.IUpdateDataCurrent)net).UpdateData());
            Assert.Equal(Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface.ErrorKind.CompareTextDeprecated, Assert.Single(feedback.GetLoggedErrors()).ErrorKind);
        }

        [Fact]
        public void AConnectionWiredOtherwiseThanItsPinAllowsIsReportedAsAnInvalidConnectionKind()
        {
            // A part's connection wired part to part where its pin allows no wiring, in a net without other errors.
            var errors = new System.Collections.Generic.List<object>();
            // The part answers uid 3 and an access helper reporting one connection.
            var partAnswers = new System.Collections.Hashtable { { "get_UId", 3 },
                { "get_AccessHelper", Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartAccessHelper>(new System.Collections.Hashtable { { "get_ConnectionsCount", 1 } }) } };
            var part = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart>(partAnswers);
            // The wire, uid 7, reports no part connections of its own.
            var wire = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDWire>(new System.Collections.Hashtable { { "get_UId", 7 },
                { "GetPartConnections", new Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection[0] } });
            // The connection is pin "in" of that part, on that wire, wired part to part.
            var con = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection>(new System.Collections.Hashtable { { "get_Part", part }, { "get_Wire", wire },
                { "get_XMLKey", "in" }, { "get_ConnectedWiringKind", Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.PartConnectedWiringKind.ThisPartToPart } });
            // The part's connection list is added to partAnswers only now, because it contains
            // con, and con already refers to the part.
            partAnswers["get_Connections"] = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists.IFLDDictionary<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnectionInternalUId,
                Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection>>(new System.Collections.Hashtable { { "get_Values", new[] { con } } });
            // The net's only part is that part.
            var net = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNet>(new System.Collections.Hashtable {
                { "get_Parts", Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists.IFLDDictionary<int, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart>>(new System.Collections.Hashtable { { "get_Values", new[] { part } } }) } });

            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // GetUninitializedObject creates the check without running its constructor. Its Net
            // backing field and its error logger field are then set by reflection, so
            // CheckConnectionKindInNet sees only this net.
            var check = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FldNetCheck));
            typeof(Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FldNetCheck).GetField("<Net>k__BackingField", flags).SetValue(check, net);
            // The logger's GenerateError answer stores its second argument, the error kind, in
            // errors.
            typeof(Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.NetCheckBase).GetField("m_NetCheckErrorLogger", flags).SetValue(check,
                Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.ErrorLogger.INetCheckErrorLogger>(new System.Collections.Hashtable {
                    { "GenerateError", new Func<object[], object>(a => { errors.Add(a[1]); return null; }) } }));
            // CheckConnectionKindInNet is non-public and takes no arguments.
            typeof(Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.FldNetCheck).GetMethod("CheckConnectionKindInNet", flags).Invoke(check, null);

            // Exactly one error is raised, and it is the invalid-connection-kind error.
            Assert.Equal(Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.FLD_INVALID_CONNECTION_KIND, Assert.Single(errors));
        }

        [Fact]
        public void AnAbcBoxCalculatesTheRloOfEachOperationItSaysItCan()
        {
            // A box whose ENO is neither disabled nor wired asks for the RLO of each operation that CanCalculateRlo accepts.
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            // CanCalculateRlo and CalculateRlo are non-public static members of the gate type.
            var gate = typeof(Siemens.Welrator.Lang.FLDiagram.DOL.Gates.ABCOutGate);
            // The calculator and operand are built from empty tables, so CalculateRlo gets no
            // prepared answers from them.
            var calculator = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IPartStatusCalculator>(new System.Collections.Hashtable());
            var operand = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo.IConvertibleOperand>(new System.Collections.Hashtable());
            // Every operator value is tried, and CalculateRlo is called only for those that
            // CanCalculateRlo accepts.
            foreach (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator op in Enum.GetValues(typeof(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator)))
            {
                if ((bool)gate.GetMethod("CanCalculateRlo", flags).Invoke(null, new object[] { op }))
                {
                    // Record.Exception returns null when nothing is thrown. Any throw arrives
                    // wrapped in TargetInvocationException and fails the assert. The same operand
                    // is passed for all four operand arguments.
                    Assert.Null(Record.Exception(() => gate.GetMethod("CalculateRlo", flags).Invoke(null, new object[] { calculator, op, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.String,
                        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.String, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Int, operand, operand, operand, operand })));
                }
            }
        }

        [Fact]
        public void SwappingACompareOperandsTurnsLessIntoGreaterAndKeepsEqualAndNotEqual()
        {
            // Each pair is the relation before and after swapping the operands: less-than becomes
            // greater-than, and equal and not-equal stay as they are.
            foreach (var pair in new[] { new[] { Siemens.Welrator.PlcLanguages.PLInterface.Condition.CC_LT, Siemens.Welrator.PlcLanguages.PLInterface.Condition.CC_GT },
                new[] { Siemens.Welrator.PlcLanguages.PLInterface.Condition.CC_EQ, Siemens.Welrator.PlcLanguages.PLInterface.Condition.CC_EQ },
                new[] { Siemens.Welrator.PlcLanguages.PLInterface.Condition.CC_NE, Siemens.Welrator.PlcLanguages.PLInterface.Condition.CC_NE } })
            {
                // The second argument is false in each case.
                Assert.Equal(pair[1], Siemens.Welrator.Lang.FLDiagram.DOL.Gates.PreGates.CompareBaseGate.GetOppositeRelation(pair[0], false));
            }
        }

        /// <summary>
        /// Builds a timer son that answers its gate type, its family and the next son to its right.
        /// A null right ends the chain.
        /// </summary>
        static Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNode TimerSon(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal gateType,
            Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType family, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNode right) =>
            Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNode>(new System.Collections.Hashtable { ["get_GateType"] = gateType, ["get_FamilyType"] = family, ["get_Right"] = right });

        [Fact]
        public void ATimersResetInputThatIsNoSignalIsRefused()
        {
            // A timer box's sons: IN, PT, then R; R of a TONR takes a signal, R of a TON must stay open (Nop). A move box at R is neither.
            var gt = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Move;
            // The chain is built from its end: R is a move box with nothing to its right, PT is a
            // contact before it, and IN is a contact before PT.
            var reset = TimerSon(gt, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.Move, null);
            var pt = TimerSon(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Contact, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.Contact, reset);
            // The timer node answers only its first son, IN; CheckSons reaches PT and R through
            // each son's right.
            var timer = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNode>(new System.Collections.Hashtable
                { ["get_First"] = TimerSon(Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.Contact, Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType.Contact, pt) });
            var family = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDFamily>(new System.Collections.Hashtable());
            foreach (var gate in new Siemens.Welrator.Lang.FLDiagram.DOL.Gates.TimerGates.IECTimerGate[] { new Siemens.Welrator.Lang.FLDiagram.DOL.Gates.TimerGates.TONRTimerGate(family, gt),
                new Siemens.Welrator.Lang.FLDiagram.DOL.Gates.TimerGates.TONTimerGate(family, gt) })
            {
                // The arguments are the timer node, a null, the move gate type and another null.
                object[] args = { timer, null, gt, null };
                var error = (Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator.ErrorMessage)typeof(Siemens.Welrator.Lang.FLDiagram.DOL.Gates.TimerGates.IECTimerGate)
                    .GetMethod("CheckSons", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(gate, args);
                // TONR and TON are expected to give different error numbers for the same move box
                // at R. A null result gives null through ?. and fails the assert.
                Assert.Equal(gate is Siemens.Welrator.Lang.FLDiagram.DOL.Gates.TimerGates.TONRTimerGate ? 33 : 53, error?.ErrorNumber);
            }
        }

        /// <summary>
        /// Every dependency is built from the one answers table, so a single key such as "Operand"
        /// sets the answer for any of them. Two arguments are left at their default values, and the
        /// delegates return either null or a proxy over the same answers.
        /// </summary>
        static Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.FactoryForIdentsEOMDependency IdentFactoryDependency(System.Collections.IDictionary answers) =>
            new Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.FactoryForIdentsEOMDependency(
                Recorder.Of<Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager>(answers),
                Recorder.Of<Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IBlockInterfaceInfoContainerCreation>(answers),
                Recorder.Of<Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal>(answers), default,
                Recorder.Of<Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock>(answers), () => null,
                type => Recorder.Of<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType>(answers),
                Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.IFactoryForIdentDataEOM>(answers),
                () => Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Parser.IParserAccess>(answers), default,
                () => Recorder.Of<Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IIdentInfo>(answers));

        [Fact]
        public void AnIndexedIdentWhoseTextIsNoOperandIsDeletedWithTheError()
        {
            // An ident with index idents is read again from its display text as a plain operand; where that fails, the ident leaves the result.
            var log = new System.Collections.Generic.List<string>();
            // The ident reports that it contains index idents, along with a display text and RefId
            // -1. Its Recorder writes each member call into log, so the DeleteReference call can
            // be checked afterwards.
            var result = new Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.IdentFactoryResult
            {
                Ident = (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent)new Recorder(typeof(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent), log, new System.Collections.Hashtable
                    { ["get_IdentState"] = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.ContainsIndexIdents, ["Display"] = "\"Data\".values[#i]", ["get_RefId"] = -1 }).GetTransparentProxy()
            };
            // The "Operand" answer is false, so reading the display text again as a plain operand
            // fails.
            var factory = new Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl.FactoryForIdentEOMBase(IdentFactoryDependency(new System.Collections.Hashtable { ["Operand"] = false }), (data, location) => null);
            // CheckIndexIdentsCanBeUsedAsIndex is non-public; the second argument, the location,
            // is null.
            typeof(Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl.FactoryForIdentEOMBase).GetMethod("CheckIndexIdentsCanBeUsedAsIndex",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(factory, new object[] { result, null });

            // A failed re-read sets the index-type error kind, clears Ident and releases the
            // ident's reference.
            Assert.Equal(Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory.ErrorKindIdentData.IndexIdentTypeCanNotBeUsed, result.ErrorKind);
            Assert.Null(result.Ident);
            Assert.Contains("DeleteReference", log);
        }

        [Fact]
        public void AnAbsoluteLocalVariableIsAccessedInTheLocalArea()
        {
            // A local given by bit offset and type alone lies in the block's local data: the area the ident manager's interface factory reads as local (PMA).
            object area = null;
            // CreateInterfaceAccess stores its fourth argument, the parameter area, in area. Int
            // with a Word width is what the type lookups report.
            var answers = new System.Collections.Hashtable { ["CreateInterfaceAccess"] = new Func<object[], object>(args => { area = args[3]; return null; }),
                ["get_TypeClass"] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Int, ["WidthFromType"] = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth.Word };
            // The local has an empty symbol path, so it is given only by bit offset 16 and type
            // "Int".
            var local = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.ILocalDataEOM>(new System.Collections.Hashtable
                { ["get_SymbolPath"] = new Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.ISymbolPathData[0], ["get_BitOffset"] = (uint?)16, ["get_Type"] = "Int" });
            var result = new Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.IdentFactoryResult
                { IdentDataSource = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM>(new System.Collections.Hashtable { ["get_LocalVariable"] = local }) };

            // TryCreateLocalVariable fills result in place. The location argument is null.
            new Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl.FactoryForLocalIdentEOM(IdentFactoryDependency(answers), (data, location) => null).TryCreateLocalVariable(result, null);

            Assert.True(result.Success);
            // The area passed when the interface access is created is the local area PMA.
            Assert.Equal(Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea.PMA, area);
        }

        [Fact]
        public void LadToFbdFeedsTheInputsOfALongOperandWireThroughAOneArmAndWhoseInputTakesTheOperand()
        {
            // The wire's three connections are the operand reference first, then two part inputs,
            // so one operand feeds two inputs.
            var reference = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDReference>(new System.Collections.Hashtable());
            var connections = new System.Collections.Generic.List<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDWireConnection> { reference,
                Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection>(new System.Collections.Hashtable()),
                Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection>(new System.Collections.Hashtable()) };
            // Item reads and writes on the wire's list go to connections, so a replaced slot shows
            // up there.
            var wire = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDWire>(new System.Collections.Hashtable { ["get_ConnectionCount"] = connections.Count,
                ["get_Connections"] = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists.IFLDList<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDWireConnection>>(new System.Collections.Hashtable
                    { ["get_Count"] = connections.Count, ["get_Item"] = new Func<object[], object>(args => connections[(int)args[0]]),
                      ["set_Item"] = new Func<object[], object>(args => { connections[(int)args[0]] = (Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDWireConnection)args[1]; return null; }) }) });
            var andOut = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection>(new System.Collections.Hashtable());
            var andIn = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnection>(new System.Collections.Hashtable());
            // The created AND part hands back andOut for its Out pin and andIn for any other pin,
            // so the asserts can tell which pin ended up where.
            var and = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPart>(new System.Collections.Hashtable { ["SetConnection"] = new Func<object[], object>(args =>
                ((Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnectionInternalUId)args[0]).Name == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.Out ? andOut : andIn) });
            var added = new System.Collections.Generic.List<object>();
            // The newly created wire records each connection added to it.
            var newWire = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDWire>(new System.Collections.Hashtable { ["AddConnection"] = new Func<object[], object>(args => { added.Add(args[0]); return null; }) });
            var net = Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNet>(new System.Collections.Hashtable { ["get_CompileUnit"] = null,
                ["get_Values"] = new[] { wire }, ["CreatePartForBooleanLogic"] = and, ["CreateWire"] = newWire });

            var convert = new Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.LADClassicToFBDClassic.LADClassicToFBDClassicLanguageConvert(net);
            // AddMissingOneArmANDForLongOperandWires is non-public and takes no arguments.
            convert.GetType().GetMethod("AddMissingOneArmANDForLongOperandWires", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(convert, null);

            // The reference's slot on the old wire now holds the AND output, so the AND output
            // feeds both inputs. The new wire runs from the operand reference to the AND input, in
            // that order.
            Assert.Same(andOut, connections[0]);
            Assert.Equal(2, added.Count);
            Assert.Same(reference, added[0]);
            Assert.Same(andIn, added[1]);
        }

        [Fact]
        public void AnLrefPinOfAnOptionalLibraryParameterMayStayUnconnectedAndOneOfAMandatoryParameterMayNot()
        {
            // An instruction that needs no instance starts the pin at ExactOne; only an optional parameter widens it.
            Func<Siemens.Welrator.Lang.BlockInterface.DOLExternal.InterfaceFlags, Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality> card = flags =>
                new Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Pins.LREFPin(Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDPartConnectionInternalUId>(new System.Collections.Hashtable()),
                    Recorder.Of<Siemens.Welrator.PlcLanguages.PLInterface.ILibraryParameterInfo>(new System.Collections.Hashtable { ["get_InterfaceFlags"] = flags }),
                    Recorder.Of<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction>(new System.Collections.Hashtable { ["NeedsInstance"] = false })).Card;

            // An optional parameter widens the pin to ZeroOrOne, so it may stay unconnected.
            Assert.Equal(Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ZeroOrOne, card(Siemens.Welrator.Lang.BlockInterface.DOLExternal.InterfaceFlags.Optional));
            // A required parameter keeps ExactOne.
            Assert.Equal(Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Cardinality.ExactOne, card(Siemens.Welrator.Lang.BlockInterface.DOLExternal.InterfaceFlags.Required));
        }

        [Fact]
        public void AGateOfAnotherClassIsMappedToAnInternalGateWithoutTargetsOrLinePins()
        {
            // The family library and the gate share one empty answers table, so the mapper gets no
            // prepared values from either.
            var answers = new System.Collections.Hashtable();
            var internalGate = new Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.GateMapper.GateToInternalGate(
                Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Interfaces.IInternalFamilyLib>(answers))
                .GetInternalGateFromGate(Recorder.Of<Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.IFLDGate>(answers));

            // The mapped gate gets no target array and no hard-coded line pins.
            Assert.Null(internalGate.PLCArray);
            Assert.Null(internalGate.HardcodedLineInPin);
            Assert.Null(internalGate.HardcodedLineOutPin);
        }

        [Fact]
        public void PurgingACallPartReleasesItsReferencesWithoutWritingThemAgain()
        {
            // Each net is created with a call part holding an instance reference; its purge must write nothing more to the target.
            var log = new System.Collections.Generic.List<string>();
            // AddDisplayName answers true. One log is shared by the three nets and cleared after
            // each Create, so each assert sees only what Purge writes.
            var answers = new System.Collections.Hashtable { ["AddDisplayName"] = true };
            var feedback = new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Implementation.ErrorFeedback(null);

            // The V14 net creates its exchange through a Recorder that logs every call to the
            // exchange.
            var v14 = new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl.NetBaseV14(() => (Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14.IExchangeNetV14)
                new Recorder(typeof(Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14.IExchangeNetV14), log, answers).GetTransparentProxy(), feedback, new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl.FactoryV14());
            // The call part and its instance reference with uid 7 are added before Create.
            v14.AddCallPart().AddInstanceReference().AddUId(7);
            ((Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Interface.ICreateExchangeToDecorateV14)v14).Create();
            log.Clear();
            Assert.True(((Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Interface.IPurgeDataV14)v14).Purge());
            Assert.Empty(log);

            // The same steps are repeated on the legacy V12 net.
            var v12 = new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl.NetBaseV12(() => (Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12.IExchangeNetV12)
                new Recorder(typeof(Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12.IExchangeNetV12), log, answers).GetTransparentProxy(), feedback, new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl.FactoryV12());
            v12.AddCallPart().AddInstanceReference().AddUId(7);
            ((Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface.ICreateExchangeToDecorateV12)v12).Create();
            log.Clear();
            Assert.True(((Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface.IPurgeDataV12)v12).Purge());
            Assert.Empty(log);

            // The EOM net also needs a base object, which is created uninitialized from the
            // repair-uid type without running its constructor.
            var eom = new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl.NetBaseEOM(
                (Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.FLDBaseEOM)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.EOM.FLDRepairUIdEOM)),
                () => (Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange.IExchangeNetEOM)new Recorder(typeof(Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange.IExchangeNetEOM), log, answers).GetTransparentProxy(),
                feedback, new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl.FactoryEOM());
            eom.AddCallPart().AddInstanceReference().AddUId(7);
            ((Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Interface.ICreateExchangeToDecorateEOM)eom).Create();
            log.Clear();
            Assert.True(((Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Interface.IPurgeDataEOM)eom).Purge());
            Assert.Empty(log);
        }

        /// <summary>
        /// Counts how often the net asks this part to update.
        /// </summary>
        private sealed class CountingPartV14 : Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl.PartBaseV14
        {
            /// <summary>
            /// Incremented once per UpdateData call; read by the test after the net's update.
            /// </summary>
            public int Updates;

            /// <summary>
            /// The exchange factory returns null, so the part has no exchange to write to.
            /// </summary>
            public CountingPartV14(Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl.NetBaseV14 net) : base(net, () => null) { }

            /// <summary>
            /// The increment happens before the comparison, so each call counts and reports
            /// success.
            /// </summary>
            protected override bool UpdateData() => ++Updates > 0;
        }

        [Fact]
        public void AV14NetUpdatesEachOfItsPartsOnce()
        {
            // The net's exchange factory returns null, and the test reads only the part's counter.
            var net = new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl.NetBaseV14(() => null,
                new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Implementation.ErrorFeedback(null), new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl.FactoryV14());
            // The part is added to the net's non-public Parts list by reflection, so it is in the
            // list the net updates.
            var part = new CountingPartV14(net);
            ((System.Collections.IList)net.GetType().GetProperty("Parts", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(net)).Add(part);

            // The net's update succeeds and calls the part's UpdateData exactly once.
            Assert.True(((Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Interface.IUpdateDataV14)net).UpdateData());
            Assert.Equal(1, part.Updates);
        }

        [Fact]
        public void AnLWordToLdtConversionGoesFromTheULIntReadingToTheLIntOfAnLdtAndBackTheOtherWay()
        {
            // As for LTime: the bit string is read as ULInt, an LDT is held as LInt.
            var identInfo = Recorder.Of<Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IIdentInfo>(new System.Collections.Hashtable());
            var identFactory = Recorder.Of<Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.IIdentFactoryExtensions>(new System.Collections.Hashtable());
            // The table is indexed by source type, then destination type, and yields a function
            // that builds the converter from ident info and ident factory.
            var table = Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Tables.SCLICImplicitConvertTable.GetTable();
            // Returns the source and destination types of the pair the table builds for one
            // conversion.
            TypeClass[] Pair(TypeClass from, TypeClass to)
            {
                var pair = (Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters.ConvertiblePair)table[from][to](identInfo, identFactory);
                return new[] { pair.SrcType, pair.DestType };
            }

            // LWord to LDT reads the bit string as ULInt and converts it to the LInt that an LDT
            // is held as.
            Assert.Equal(new[] { TypeClass.ULInt, TypeClass.LInt }, Pair(TypeClass.LWord, TypeClass.LDT));
            // The reverse conversion goes from LInt to ULInt.
            Assert.Equal(new[] { TypeClass.LInt, TypeClass.ULInt }, Pair(TypeClass.LDT, TypeClass.LWord));
        }
    }
}
