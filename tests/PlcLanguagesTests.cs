/*
 * Checks a wide range of block logic code through its public and internal types. The areas are the
 * regex job, STL token XML, property page merging, base class cycles, implementation details, STL
 * statement compilation, compile unit protection, notification suspension, block type strings,
 * system datatype clean-up, method text, document types and start values, migration, parameter
 * checks and failsafe types. Most inputs are Recorder proxies given an answers dictionary keyed by
 * member name: get_Name answers a getter, and a Func receives the call's arguments. Results are
 * checked directly or by the member names in a shared call log. Internal types are found through
 * PartType and made with Activator or GetUninitializedObject. Core objects come from the project
 * context that NewCoreObject loads.
 */
using System;
using Siemens.Welrator.PlcLanguages;
using System.Text.RegularExpressions;
using Start;
using Xunit;

namespace Tests
{
    public class PlcLanguagesTests
    {
        /// <summary>
        /// Each case names a regex class and a text. The job prints every match as its quoted text,
        /// its index and each successful named group, one match per line. The failing cases differ
        /// in one detail: a trailing '-' after the date, hours after minutes, radix 8 after W#, and
        /// a doubled underscore. In the German case the unclosed outer comment falls apart into
        /// operations, while the inner comment still matches.
        /// </summary>
        [Theory]
        [InlineData("Date_Year_Month_Day", "D#2024-1-5", "\"D#2024-1-5\" at 0 Date=D Year=2024 Month=1 Day=5")]
        [InlineData("Date_Year_Month_Day", "D#2024-1-5-", "no match")]
        [InlineData("LTime_Sign_Days_Hours_Minutes_Seconds_Milliseconds", "LT#-1D2H3M4.5S", "\"LT#-1D2H3M4.5S\" at 0 LTime=LT Sign=- Days=1 Hours=2 Minutes=3 Seconds=4 SFrac=5")]
        [InlineData("LTime_Sign_Days_Hours_Minutes_Seconds_Milliseconds", "LT#2M3H", "no match")]
        [InlineData("HexType_SixteenHash", "W#16#1F", "\"W#16#\" at 0 HexType=W SixteenHash=16#")]
        [InlineData("HexType_SixteenHash", "W#8#17", "no match")]
        [InlineData("GermanAbsOperand", "MW 1_0", "\"MW 1_0\" at 0 AbsoluteOperand=MW 1_0 Byte=1_0 GermanRangeWord=MW")]
        [InlineData("GermanAbsOperand", "MW 1__0", "no match")]
        [InlineData("InternationalToken", "A I0.1 (* x *)", "\"A\" at 0 Identifier=A Ident=A\n\" \" at 1 Whitespace= \n\"I0.1\" at 2 AbsoluteOperand=I0.1 Byte=0 InternationalRangeBit=I Bit=1\n\" \" at 6 Whitespace= \n\"(* x *)\" at 7 CommentBlock=(* x *) NESTED= x ")]
        [InlineData("GermanToken", "(* a (* b *)", "\"(\" at 0 Operation=(\n\"*\" at 1 Operation=*\n\" \" at 2 Whitespace= \n\"a\" at 3 Identifier=a Ident=a\n\" \" at 4 Whitespace= \n\"(* b *)\" at 5 CommentBlock=(* b *) NESTED= b ")]
        [InlineData("GraphActionListRegex", "LT#1.5S", "\"LT#1.5S\" at 0 Identifier=LT#1.5S Seconds=1 SFrac=5 LTime=LT")]
        [InlineData("GraphActionListRegex", "P#\"a\nb\"", "\"P#\"a\" at 0 Identifier=P#\"a\n\"\n\" at 4 NewLine=\n\n\"b\"\" at 5 Identifier=b\"")]
        public void RegexJobPrintsEachMatchWithItsNamedGroups(string regex, string text, string expected)
        {
            // Expected texts use \n and are converted, so they compare on any platform's newline.
            Assert.Equal(expected.Replace("\n", Environment.NewLine), Host.Run("regex", regex, text));
        }

        [Fact]
        public void RegexJobNeedsAClassOfThePartAndOneText()
        {
            // 'Regex' is refused as a class name, and a job with no text is refused too.
            Assert.Throws<ArgumentException>(() => Host.Run("regex", "Regex", "x"));
            Assert.Throws<ArgumentException>(() => Host.Run("regex", "GermanToken"));
        }

        [Fact]
        public void InterpretedRunnerKeepsToTheSearchedRange()
        {
            var operand = new GermanAbsOperand();
            // Searching from 2 for 4 characters covers only 'MW10'. The match starts at 2 and its
            // Byte group at 4, both counted in the whole text.
            Match inRange = operand.Match("x MW10 y", 2, 4);

            Assert.Equal(new[] { 2, 4 }, new[] { inRange.Index, inRange.Groups["Byte"].Index });
            // A length of 5 takes in the following space, and then the pattern finds no match.
            Assert.False(operand.Match("x MW10 y", 2, 5).Success);
            // In 'L MW10' the tokens are 'L', a space and 'MW10', so the third match holds the
            // Byte group '10' at index 4.
            Match next = new GermanToken().Match("L MW10").NextMatch().NextMatch();
            Assert.Equal("10@4", next.Groups["Byte"].Value + "@" + next.Groups["Byte"].Index);
        }

        [Fact]
        public void StlCallTextClosesItsTemplateBracesWhenNoParameterFollows()
        {
            // A call whose template parameter has nothing after it.
            var callInfo = ParseStlToken("<CallInfo UId=\"7\"><TemplateParameter Type=\"Operation\" Name=\"OP\" Value=\"ADD\" /></CallInfo>");
            var text = new System.Text.StringBuilder();
            callInfo.GetSyntacticalText(text, false, null, Siemens.Automation.DomainModel.Mnemonic.International);

            // The braces are closed right after the parameter.
            Assert.Equal("{OP:='ADD'}", text.ToString());
        }

        [Fact]
        public void StlOperandWithAnEmptyIdentInformationIsWrittenBack()
        {
            // An operand with an empty IdentInformation element must be written back unchanged,
            // and GetXml must report true.
            const string xml = "<OpdAccess RefId=\"0\" DispName=\"Motor\"><IdentInformation /></OpdAccess>";
            var text = new System.Text.StringBuilder();
            using (var writer = System.Xml.XmlWriter.Create(text, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = System.Xml.ConformanceLevel.Fragment }))
            {
                Assert.True(ParseStlToken(xml).GetXml(writer));
            }

            Assert.Equal(xml, text.ToString());
        }

        [Fact]
        public void PropertyPageMergeKeepsANewPageThatFollowsAMatchingOne()
        {
            // The base file holds one General page, and the merged fragment repeats General and
            // adds Time after it.
            string baseFile = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(baseFile, "<PropertiesDialogData><PropertiesDialogs><Page name=\"General\" /></PropertiesDialogs></PropertiesDialogData>");
            try
            {
                var merger = new Siemens.Welrator.PlcLanguages.BlockLogic.XmlMerger { Caller = "PvcContentDescriptionFactory" };
                // The mstns prefix passed here is the one the XPath for merged Page nodes below
                // uses.
                merger.Load(baseFile, string.Empty, "mstns", string.Empty);
                merger.MergeNodes.Add("Page", "/mstns:PropertiesDialogData/mstns:PropertiesDialogs");
                const string fragment = "<PropertiesDialogData><PropertiesDialogs><Page name=\"General\" /><Page name=\"Time\" /></PropertiesDialogs></PropertiesDialogData>";
                merger.MergeXmlStream(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(fragment)));

                // General is kept once, and the new Time page is kept after it.
                Assert.Equal("<PropertiesDialogData><PropertiesDialogs><Page name=\"General\" /><Page name=\"Time\" /></PropertiesDialogs></PropertiesDialogData>", merger.Xml);
            }
            finally
            {
                // The temporary file is removed whether or not the merge passes.
                System.IO.File.Delete(baseFile);
            }
        }

        [Fact]
        public void BaseClassCheckEndsOnACycleAboveTheCheckedClass()
        {
            // first and second are each other's base, a cycle that checkedClass is not part of.
            var first = new ClassBlockStandIn();
            var second = new ClassBlockStandIn { Base = first };
            first.Base = second;
            var checkedClass = new ClassBlockStandIn();
            var unrelated = new ClassBlockStandIn();

            var processed = new Siemens.Automation.Basics.Collections.Generic.PEHashSet<Siemens.Welrator.PlcLanguages.BlockLogic.IClassBlock>();
            // A base chain that enters the cycle makes the check return true instead of looping.
            Assert.True(Siemens.Welrator.PlcLanguages.BlockLogic.OOPHelper.IsCircularBaseClass(checkedClass.Block, first.Block, processed));
            // An unrelated class without a base gives false, with the same processed set reused.
            Assert.False(Siemens.Welrator.PlcLanguages.BlockLogic.OOPHelper.IsCircularBaseClass(checkedClass.Block, unrelated.Block, processed));
        }

        /// <summary>A class block that gives only its base class, and is equal only to itself.</summary>
        private sealed class ClassBlockStandIn : System.Runtime.Remoting.Proxies.RealProxy
        {
            /// <summary>
            /// The proxy presents IClassBlock, so every call made through Block arrives in Invoke.
            /// </summary>
            public ClassBlockStandIn() : base(typeof(Siemens.Welrator.PlcLanguages.BlockLogic.IClassBlock))
            {
            }

            public ClassBlockStandIn Base { get; set; }

            /// <summary>
            /// The transparent proxy cast to IClassBlock is what the helper under test receives.
            /// </summary>
            public Siemens.Welrator.PlcLanguages.BlockLogic.IClassBlock Block => (Siemens.Welrator.PlcLanguages.BlockLogic.IClassBlock)GetTransparentProxy();

            public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage msg)
            {
                var call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)msg;
                object result;
                // Only the members the base class check needs are answered; any other call throws,
                // so an unexpected use fails the test.
                switch (call.MethodName)
                {
                    // A block with no base answers null, which ends the chain.
                    case "get_BaseClass": result = Base?.Block; break;
                    // Hash code and Equals go by the identity of this proxy, so the processed set
                    // tells the blocks apart.
                    case "GetHashCode": result = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); break;
                    case "Equals": result = ReferenceEquals(call.Args[0], GetTransparentProxy()); break;
                    default: throw new NotSupportedException(call.MethodName);
                }
                // The result goes back as a ReturnMessage with no out arguments.
                return new System.Runtime.Remoting.Messaging.ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// Reads one STL token from XML with international mnemonics, and fails the test if
        /// ParseXML reports false.
        /// </summary>
        private static Siemens.Welrator.PlcLanguages.BlockLogic.TokenBase ParseStlToken(string xml)
        {
            var token = new Siemens.Welrator.PlcLanguages.BlockLogic.TokenBase();
            using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml)))
            {
                // ParseXML is given a reader already on the root element.
                reader.MoveToContent();
                Assert.True(token.ParseXML(reader, Siemens.Automation.DomainModel.Mnemonic.International));
            }
            return token;
        }

        [Fact]
        public void ImplementationDetailsCheckIgnoresAModifyLocationOfAnInstruction()
        {
            var answers = new System.Collections.Generic.Dictionary<string, object>();
            // The instruction proxy is also the only ident the ident manager returns, and its only
            // location is a Modify access.
            var instruction = new Recorder(typeof(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction), new System.Collections.Generic.List<string>(), answers).GetTransparentProxy();
            answers["GetIdentsByType"] = new[] { (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent)instruction };
            answers["get_Locations"] = new[] { new Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.Modify, 0, null, 1, 0, 2, false) };
            // Both proxies share one answers dictionary, so the ident manager answers
            // GetIdentsByType with that instruction.
            var identManager = (Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager)new Recorder(typeof(Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager), new System.Collections.Generic.List<string>(), answers).GetTransparentProxy();

            // The check must end without throwing for that Modify location.
            Assert.Null(Record.Exception(() => Siemens.Welrator.PlcLanguages.BlockLogic.InstructionsImplementationDetails.UpdateAndCheckImplementationDetails(identManager)));
        }

        [Fact]
        public void JumpIfNotResultSavingIntoBrReadsTheSlotAfterTheSave()
        {
            var log = new System.Collections.Generic.List<string>();
            var answers = new System.Collections.Generic.Dictionary<string, object>();
            var sequenceType = typeof(Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.PlusSequence);
            // The sequence is made without its constructor. The six fields S185 needs are then
            // filled by reflection with Recorder proxies of their field types that share one log.
            object sequence = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(sequenceType);
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            foreach (string name in new[] { "m_PlusStatementCompiler", "m_IdentManager", "m_StlBlockInformation", "m_CompileUnit", "<DebugInfoCreator>k__BackingField", "<DebugInfo>k__BackingField" })
            {
                var field = sequenceType.GetField(name, flags);
                field.SetValue(sequence, new Recorder(field.FieldType, log, answers).GetTransparentProxy());
            }
            // A JNB statement whose single operand is a recorded reference.
            var statement = new Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement.AwlStatement(Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.JNB);
            statement.Operands[0] = (Siemens.Welrator.PlcLanguages.BlockLogic.IReference)new Recorder(typeof(Siemens.Welrator.PlcLanguages.BlockLogic.IReference), log, answers).GetTransparentProxy();

            // S185 is non-public, so it is reached through reflection.
            sequenceType.GetMethod("S185", flags).Invoke(sequence, new object[] { statement });

            // Only Read and set_Operation entries are compared, so other logged calls don't
            // matter. BO must be set before the slot is read, and KG_NOP, KGS_0 and KGS_1 follow.
            Assert.Equal(new[] { "set_Operation BO", "Read", "set_Operation KG_NOP", "set_Operation KGS_0", "set_Operation KGS_1" },
                log.FindAll(entry => entry == "Read" || entry.StartsWith("set_Operation ")));
        }

        [Fact]
        public void ACompileUnitSetToItsOwnGraphAddInfoLanguageStaysUnprotectable()
        {
            // The core object's compile unit data already holds GRAPH_ADDINFOS before the access
            // object is made.
            var coreObject = NewCoreObject();
            ((Siemens.Welrator.Lang.Model.Blocks.ICompileUnitData)coreObject.GetAttributeSet(typeof(Siemens.Welrator.Lang.Model.Blocks.ICompileUnitData))).ProgrammingLanguage = Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage.GRAPH_ADDINFOS;
            Type dataType = PartType("CompileUnit.CompileUnitDataAccess");
            // The access type's non-public constructor takes the core object and a null second
            // argument.
            object data = Activator.CreateInstance(dataType, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { coreObject, null }, null);

            dataType.GetProperty("ProgrammingLanguage").SetValue(data, Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage.GRAPH_ADDINFOS);

            // After the same language is set again through the access object, IsUnProtectable must
            // still be true.
            Assert.True((bool)dataType.GetProperty("IsUnProtectable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(data));
        }

        [Fact]
        public void ANotificationNodeResumedByAWriteCanBeSuspendedAgain()
        {
            var coreObject = NewCoreObject();
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            Type brokerType = PartType("NotificationBroker.CoreObjectNotificationBroker");
            // A broker for the core object's context, subscribed to Write notifications with the
            // NullConverter.
            object broker = brokerType.GetMethod("Create").Invoke(null, new object[] { coreObject.Context });
            object converter = PartType("NullConverter").GetProperty("Instance").GetValue(null);
            // The Subscribe overload is chosen by parameter types, with the converter's base type
            // in its slot.
            brokerType.GetMethod("Subscribe", new[] { typeof(Siemens.Automation.ObjectFrame.Notification.NotificationType), typeof(Siemens.Automation.ObjectFrame.ICoreObject), converter.GetType().BaseType, typeof(bool) })
                .Invoke(broker, new[] { Siemens.Automation.ObjectFrame.Notification.NotificationType.Write, coreObject, converter, false });
            // The one subscription node, taken from the broker's private dictionary, is the node
            // suspended and resumed below.
            object node = System.Linq.Enumerable.Single(System.Linq.Enumerable.Cast<object>(((System.Collections.IDictionary)brokerType.GetField("m_SubscriptionNodes", flags).GetValue(broker)).Values));
            object handle = Activator.CreateInstance(PartType("InvalidationHandle"), flags, null, new object[] { true }, null);
            // A model changes proxy whose GetObjectChanges answers null.
            object modelChanges = new Recorder(typeof(Siemens.Automation.ObjectFrame.Notification.IModelChanges), new System.Collections.Generic.List<string>(), new System.Collections.Generic.Dictionary<string, object> { ["GetObjectChanges"] = null }).GetTransparentProxy();
            System.Reflection.MethodInfo suspend = brokerType.GetMethod("Suspend", flags);

            // Suspend, then Resume by a Write change.
            suspend.Invoke(broker, new[] { node, coreObject });
            brokerType.GetMethod("Resume", flags).Invoke(broker, new[] { handle, node, Siemens.Automation.ObjectFrame.Notification.NotificationType.Write, modelChanges });

            // The second Suspend after the resume must not throw.
            Assert.Null(Record.Exception(() => suspend.Invoke(broker, new[] { node, coreObject })));
        }

        [Fact]
        public void ACodeBlockTellsAFunctionBlockFromAFunctionByItsBlockType()
        {
            var context = NewCoreObject().Context;
            // Each call creates a code block in the same context, sets its block type and wraps it
            // through the Block factory.
            string TypeString(Siemens.Welrator.Lang.Model.Idents.BlockType blockType)
            {
                var coreObject = context.CreateObject(Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.TypeId, null, new Siemens.Automation.ObjectFrame.CreateParams());
                ((Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData)coreObject.GetAttributeSet(typeof(Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData))).BlockType = blockType;
                // '+' is the separator reflection uses for the nested Factory class.
                object block = PartType("Ipi.Block+Factory").GetMethod("Create", new[] { typeof(Siemens.Automation.ObjectFrame.ICoreObject) }).Invoke(null, new object[] { coreObject });
                return (string)block.GetType().GetProperty("BlockTypeString").GetValue(block);
            }

            // BlockTypeString follows the block type, FB for FB and FC for FC.
            Assert.Equal("FB", TypeString(Siemens.Welrator.Lang.Model.Idents.BlockType.FB));
            Assert.Equal("FC", TypeString(Siemens.Welrator.Lang.Model.Idents.BlockType.FC));
        }

        [Fact]
        public void SystemDatatypeCleanUpOfTwoTypesThatUseEachOtherEndsAndKeepsBothWhenOneIsUsedOutside()
        {
            var folder = NewCoreObject();
            var context = folder.Context;
            // Each user type gets a current interface root, linked in both directions.
            Siemens.Automation.ObjectFrame.ICoreObject Type(Siemens.Automation.ObjectFrame.ICoreObject parent)
            {
                var type = context.CreateObject(Siemens.Welrator.Lang.Model.Blocks.UserTypeData.TypeId, parent, new Siemens.Automation.ObjectFrame.CreateParams());
                var root = context.CreateObject(Siemens.Welrator.Lang.Model.Structures.InterfaceVersionRootData.TypeId, null, new Siemens.Automation.ObjectFrame.CreateParams());
                type.AddLink(Siemens.Welrator.Lang.Model.Structures.BlockInterfaceBaseData.CurrentInterface, root);
                root.AddLink(Siemens.Welrator.Lang.Model.Structures.InterfaceVersionRootData.UsedByBlock, type);
                return type;
            }
            // Links the used type's root to the user's root through UsedByVersions.
            void Uses(Siemens.Automation.ObjectFrame.ICoreObject user, Siemens.Automation.ObjectFrame.ICoreObject type) =>
                type.GetLinkedObject(Siemens.Welrator.Lang.Model.Structures.BlockInterfaceBaseData.CurrentInterface).AddLink(Siemens.Welrator.Lang.Model.Structures.InterfaceVersionRootData.UsedByVersions,
                    user.GetLinkedObject(Siemens.Welrator.Lang.Model.Structures.BlockInterfaceBaseData.CurrentInterface));
            var first = Type(folder);
            var second = Type(folder);
            // first and second use each other, a cycle.
            Uses(first, second);
            Uses(second, first);
            // The xref proxy finds no usages of any block, and the system folder identifier proxy
            // is given no answers.
            object cleanUp = Activator.CreateInstance(PartType("SystemDatatypeFolderCleanUp"), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[]
            {
                Recorder.Of(typeof(Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures.IIdentManagerProgramXRef), new System.Collections.Generic.Dictionary<string, object> { ["DetermineUsagesOfBlock"] = new Siemens.Automation.ObjectFrame.ICoreObject[0] }),
                Recorder.Of<Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLSystemfolderIdentifier>(new System.Collections.Generic.Dictionary<string, object>()),
            }, null);
            // Runs the check for both types into a fresh list and returns the types found unused.
            System.Collections.Generic.List<Siemens.Automation.ObjectFrame.ICoreObject> Unused()
            {
                var unused = new System.Collections.Generic.List<Siemens.Automation.ObjectFrame.ICoreObject>();
                // On a thread of its own, so that a check that never ends fails the test and not the run.
                Exception failure = null;
                var thread = new System.Threading.Thread(() => failure = Record.Exception(() => Array.ForEach(new[] { first, second }, type =>
                    cleanUp.GetType().GetMethod("CheckForUnusedTypesForDeletion").Invoke(cleanUp, new object[] { type, folder, unused })))) { IsBackground = true };
                thread.Start();
                // The wait is 20 seconds; a timeout or an exception fails with its text.
                Assert.True(thread.Join(20000) && failure == null, failure?.ToString() ?? "The check did not end.");
                return unused;
            }

            // With only each other as users, both types are unused and listed in order.
            Assert.Equal(new[] { first, second }, Unused());
            // A type outside the folder uses the first, after the second does: the second, which the first uses, stays too.
            Uses(Type(NewCoreObject()), first);
            Assert.Empty(Unused());
        }

        /// <summary>
        /// Loads the host, then creates an object of InvalidId type with no parent in the project
        /// context; other tests use its Context to create more objects.
        /// </summary>
        private static Siemens.Automation.ObjectFrame.ICoreObject NewCoreObject()
        {
            Host.Load();
            var context = ((Siemens.Automation.ObjectFrame.ICorePersistence)Start.Entries.Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            return context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new Siemens.Automation.ObjectFrame.CreateParams());
        }

        /// <summary>
        /// Looks the name up under the BlockLogic namespace in TokenBase's assembly and throws if
        /// it is missing, so a wrong name fails the test at once.
        /// </summary>
        private static Type PartType(string name)
        {
            return typeof(Siemens.Welrator.PlcLanguages.BlockLogic.TokenBase).Assembly.GetType("Siemens.Welrator.PlcLanguages.BlockLogic." + name, true);
        }

        [Fact]
        public void MethodTextTakesItsReturnTypeFromTheReturnSection()
        {
            // The method block proxy answers Method, Reset, Bool and know-how protected.
            var answers = new System.Collections.Generic.Dictionary<string, object>
            {
                ["get_Blocktype"] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Method,
                ["get_Name"] = "Reset",
                ["get_TypeName"] = "Bool",
                ["get_IsKnowHowProtected"] = true,
            };
            var log = new System.Collections.Generic.List<string>();
            // All proxies share the answers and the log, so every IMember proxy enumerates the
            // same one-member list.
            object Proxy(Type type) => new Recorder(type, log, answers).GetTransparentProxy();
            answers["get_BlockInterface"] = Proxy(typeof(Siemens.Welrator.Lang.PLInternal.BlockInterface.IBLBlockInterfaceInternal));
            // The method has a Return section of one Bool member and no InOut section.
            var returnSection = Proxy(typeof(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember));
            answers["GetEnumerator"] = (Func<object[], object>)(args => new System.Collections.Generic.List<Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember>
                { (Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember)Proxy(typeof(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember)) }.GetEnumerator());
            // Only the Return section exists; every other section, InOut included, answers null.
            answers["GetBySection"] = (Func<object[], object>)(args => (Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section)args[0] == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Return ? returnSection : null);
            answers["GetService"] = (Func<object[], object>)(args => (Type)args[0] == typeof(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberStructuralView) ? Proxy((Type)args[0]) : null);
            // Each attribute set asked for is a new proxy of the requested type.
            answers["GetAttributeSet"] = (Func<object[], object>)(args => Proxy((Type)args[0]));

            string text = new Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider.BlockSyntacticalTextProviderForMethodBlock(
                (Siemens.Welrator.PlcLanguages.BlockLogic.IMethodBlock)Proxy(typeof(Siemens.Welrator.PlcLanguages.BlockLogic.IMethodBlock))).SyntacticalText;

            // The return type Bool is written after the quoted method name.
            Assert.StartsWith("METHOD PUBLIC \"Reset\": Bool" + Environment.NewLine, text);
        }

        [Fact]
        public void DocumentTypeOfAMemberIsAnArrayDeclarationOnlyWhereItReadsAsOne()
        {
            // Each call makes an IMemberInternal proxy whose TypeDisplay is the given text, and
            // returns the type as the handler writes it.
            string TypeOf(string display) => new Siemens.Welrator.Lang.Blocks.Documents.DOL.PropertyHandler().ProcessDataType((Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember)
                new Recorder(typeof(Siemens.Welrator.Lang.PLInternal.BlockInterface.IMemberInternal), new System.Collections.Generic.List<string>(),
                    new System.Collections.Generic.Dictionary<string, object> { ["get_TypeDisplay"] = display }).GetTransparentProxy());

            // A user type whose name begins with "Array" is written as any other type.
            Assert.Equal("ArrayHelper", TypeOf("ArrayHelper"));
            // A text that is an array declaration comes back as it was written.
            Assert.Equal("Array[0..9] of Int", TypeOf("Array[0..9] of Int"));
        }

        [Fact]
        public void MultiInstanceStartValuesWriteAnArrayMemberByItsNameInSquareBrackets()
        {
            // All proxies share one log; each is given its own answers.
            var log = new System.Collections.Generic.List<string>();
            object Proxy(Type type, System.Collections.Generic.Dictionary<string, object> answers) => new Recorder(type, log, answers).GetTransparentProxy();
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember Member(System.Collections.Generic.Dictionary<string, object> answers) =>
                (Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember)Proxy(typeof(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember), answers);
            // A member list proxy that enumerates the given children.
            object Children(params Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember[] children) => Proxy(typeof(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberList),
                new System.Collections.Generic.Dictionary<string, object> { ["GetEnumerator"] = (Func<object[], object>)(args => ((System.Collections.Generic.IEnumerable<Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember>)children).GetEnumerator()) });
            // A multi-instance whose one member is an Array[0..1] of String with the start values 'a' and 'b'.
            var array = Member(new System.Collections.Generic.Dictionary<string, object>
            {
                ["get_Name"] = "Texts",
                ["get_TypeData"] = Proxy(typeof(Siemens.Welrator.PlcLanguages.Public.BlockInterface.ITypeData), new System.Collections.Generic.Dictionary<string, object>
                {
                    ["get_IsArray"] = true,
                    ["get_Kind"] = Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.Array,
                    ["get_OperandType"] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.String,
                }),
                ["get_Children"] = Children(Member(new System.Collections.Generic.Dictionary<string, object> { ["get_DisplayValue"] = "'a'" }),
                    Member(new System.Collections.Generic.Dictionary<string, object> { ["get_DisplayValue"] = "'b'" })),
            });
            var builderType = typeof(Siemens.Welrator.Lang.Blocks.Documents.DOL.SplInterfaceMemberContentBuilder);
            // The builder is made without its constructor, and only its property handler field is
            // set.
            object builder = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(builderType);
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            // The handler writes a member's name and start value as the member reports them.
            builderType.GetField("m_PropertyHandler", flags).SetValue(builder, Proxy(typeof(Siemens.Welrator.Lang.Blocks.Documents.DOL.IPropertyHandler), new System.Collections.Generic.Dictionary<string, object>
            {
                ["ProcessMemberName"] = (Func<object[], object>)(args => ((Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember)args[0]).Name),
                ["ProcessDefaultValue"] = (Func<object[], object>)(args => ((Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember)args[0]).DisplayValue),
            }));

            // The arguments are the multi-instance member whose only child is the array, a null
            // second argument and level 1.
            string text = (string)builderType.GetMethod("MakeValueStringForMultiInstanceDefaultValueType", flags).Invoke(builder,
                new object[] { Member(new System.Collections.Generic.Dictionary<string, object> { ["get_Children"] = Children(array) }), null, 1 });

            // The array is written as its name := [ ... ] with one value per line and commas
            // between them. Each nesting level adds four spaces.
            Assert.Equal(string.Join(Environment.NewLine, "(", "    Texts := [", "        'a',", "        'b'", "    ]", ")"), text);
        }

        [Fact]
        public void MigrationFinalizeDeletesAFlaggedLadderBlockInsteadOfFinalizingIt()
        {
            Host.Load();
            var context = ((Siemens.Automation.ObjectFrame.ICorePersistence)Start.Entries.Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            var coreObject = context.CreateObject(Siemens.Automation.ObjectFrame.Meta.TypeId.InvalidId, null, new Siemens.Automation.ObjectFrame.CreateParams());
            // The flag that marks the block's core object for deletion.
            Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions.SetExpandoAttribute(coreObject, "DoDeleteObject", true);
            var calls = new System.Collections.Generic.List<string>();
            // The block proxy answers that core object and the LD language, and its calls go into
            // calls.
            var block = (Siemens.Welrator.PlcLanguages.BlockLogic.IBlock)new Recorder(typeof(Siemens.Welrator.PlcLanguages.BlockLogic.IBlock), calls,
                new System.Collections.Generic.Dictionary<string, object> { ["get_CoreObject"] = coreObject, ["get_Language"] = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.LD }).GetTransparentProxy();

            ((Siemens.Welrator.PlcLanguages.BlockLogic.IMigrationFinalize)new Siemens.Welrator.PlcLanguages.BlockLogic.StandardMigrationFinalize())
                .Process(new System.Collections.Generic.List<Siemens.Welrator.PlcLanguages.BlockLogic.IBlock> { block });

            // Processing calls Delete on the block and never reads its compile units.
            Assert.Contains("Delete", calls);
            Assert.DoesNotContain("get_CompileUnits", calls);
        }

        [Fact]
        public void AnFcParameterAtAPinOfACalledBlockIsCheckedByTheRulesOfThatBlocksKind()
        {
            var calls = new System.Collections.Generic.List<string>();
            var answers = new System.Collections.Generic.Dictionary<string, object>
            {
                ["get_Blocktype"] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC,
                ["get_Section"] = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.DMPARA_FC_INPUT,
            };
            // The parameter is an FC input.
            var parameter = (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess)new Recorder(typeof(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess), calls, answers).GetTransparentProxy();
            // Checks the parameter at an IN_OUT pin of a callee of the given kind, with the given
            // type.
            bool Check(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass callee, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type) =>
                new Siemens.Welrator.PlcLanguages.BlockLogic.SyntaxCheck().CheckAccessSectionAndParamTypeIsAllowed(1, callee,
                    Siemens.Welrator.PlcLanguages.PLInterface.CheckTypeExceptionRule.NO_EXCEPTION, Siemens.Welrator.PlcLanguages.PLInterface.GateCheckExceptionRule.NO_EXCEPTION,
                    false, false, parameter, Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.INOUT, type, false,
                    Siemens.Welrator.Lang.FLDiagram.PinDirection.InOut, "IN_OUT", "Value", null, out _);

            // A TIMER is allowed when the callee is an FB.
            Assert.True(Check(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FB, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TIMER));
            // A BLOCK_FB is not allowed when the callee is an FC.
            Assert.False(Check(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.FC, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BLOCK_FB));
        }

        [Fact]
        public void OnlyACodedFailsafeBlockGetsTheSystemReachableTypesOfTheController()
        {
            var calls = new System.Collections.Generic.List<string>();
            // A classic PLC with no controller target and two type sets, the second adding SysInt.
            var answers = new System.Collections.Generic.Dictionary<string, object>
            {
                ["get_AllDataTypes"] = new System.Collections.Generic.HashSet<string> { "Int" },
                ["get_AllAndSysReachableDataTypes"] = new System.Collections.Generic.HashSet<string> { "Int", "SysInt" },
                ["get_IsClassicPLC"] = true,
                ["get_ControllerTarget"] = null,
            };
            string TypesOf(Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind kind)
            {
                // The answers dictionary is shared, so setting the kind changes what the next
                // proxy reports.
                answers["get_Kind"] = kind;
                return string.Join(",", Siemens.Welrator.PlcLanguages.BlockLogic.SyntaxCheckDeviceDependencies.CreateInstance(
                    (Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject)new Recorder(typeof(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject), calls, answers).GetTransparentProxy(), () => false).TypesOnTarget);
            }

            // An FB gets only the ordinary types.
            Assert.Equal("Int", TypesOf(Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.FB));
            // A failsafe block also gets the system-reachable ones.
            Assert.Equal("Int,SysInt", TypesOf(Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.FailSafeBlock));
        }
    }
}
