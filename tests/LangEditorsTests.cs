using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockEditorFrame.Logic.Compare.Services.StartAndClose;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Accessibility;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Start;
using Xunit;
using IECPLTextEditor = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.IECPLTextEditor;
using NewSymbolSection = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Section;
using NewSymbolSections = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.SectionExtensions;

namespace Tests
{
    public class LangEditorsTests
    {
        [Fact]
        public void OpenBlockJobStopsAtTheLicenceCheckOfTheCodeBlockEditorStarter()
        {
            // The editor starter meta names 006's code block starter for OB, FB and FC; it attaches with the code block editor's
            // view frames, and opening refuses at the licence check, which stays in force. A data block has no starter.
            Assert.Equal(string.Join(Environment.NewLine,
                    "FB1: edit command ErrorRollback, editor registered: none, open editor: no editor (FailureLicenseIsMissing)",
                    "DB2: edit command ErrorRollback, editor registered: none, open editor: no editor (FailureNoEditorStarter)"),
                Host.Run("open-block", "FB1:FB:LAD", "DB2:DB:DB"));
        }

        [Fact]
        public void OpenBlockJobIsNotAuthorizedForABlockOfAReadOnlyProject()
        {
            // The "readonly" argument comes before the block spec. Only the start of the line is
            // checked, so the open editor part is left free.
            Assert.StartsWith("FB1: edit command SorryNotAuthorized, editor registered: none",
                Host.Run("open-block", "readonly", "FB1:FB:LAD"));
        }

        [Fact]
        public void CompareCommandDispatcherLetsNoEditorExecuteACommandOfAViewNoneOfThemShows()
        {
            // Only the source target is kept in a variable, so its Executed count can be checked.
            var source = new ViewTarget("source-view");
            ICommandTarget dispatcher = new CompareCommandDispatcher(source, new ViewTarget("target-view"));
            // Arguments must exist before the view id can be stored in them.
            var command = new Command("Edit.Delete") { Arguments = new NameObjectCollection() };
            // "other-view" matches neither "source-view" nor "target-view".
            command.Arguments[CompareCommandDispatcher.CommandArguments_ViewId] = "other-view";

            // ViewTarget answers true to any command, so this false can only come from the
            // dispatcher choosing by view id first.
            Assert.False(dispatcher.IsResponsible(command));
            Assert.Equal(CommandReturnCodes.NotResponsible, dispatcher.Execute(command).ReturnCode);
            // Zero shows the command never reached the source editor, not even after
            // NotResponsible was returned.
            Assert.Equal(0, source.Executed);
        }

        [Fact]
        public void NewSymbolSectionOfALocalConstantIsLocalNotGlobal()
        {
            // A block's local constant belongs to its interface, so committing it goes there, not to a tag table.
            Assert.True(NewSymbolSections.IsLocal(NewSymbolSection.LocalConst));
            Assert.False(NewSymbolSections.IsGlobal(NewSymbolSection.LocalConst));
        }

        [Fact]
        public void EditorStarterOfACommandTargetGivesAnEditorWhenTheEditCommandSucceeds()
        {
            // A bare object with an invalid type id is enough to stand for the block here.
            ICoreObject block = new CoreContext().CreateObject(TypeId.InvalidId, null, null);
            // The adapter routes the edit command through the command processor to ViewTarget,
            // which answers Success.
            IEditorStarter starter = new CommandTargetEditorStarterAdapter(new CommandProcessor(), new ViewTarget("edit-view"));

            // A Success return code from the edit command becomes a Success hint.
            Assert.Equal(OpenEditorResultHint.Success, starter.OpenEditor(new OpenEditorContext(block, new WorkingContext())).Hint);
        }

        /// <summary>An editor's command target that shows one view and takes every command.</summary>
        sealed class ViewTarget : IViewResponsibleCommandTarget
        {
            /// <summary>
            /// Compared by string equality, so the view id must match exactly.
            /// </summary>
            readonly string m_ViewId;
            /// <summary>
            /// Public so a test can read how many commands ran.
            /// </summary>
            public int Executed;
            public ViewTarget(string viewId) { m_ViewId = viewId; }
            public bool IsResponsibleForView(string viewId) => viewId == m_ViewId;
            /// <summary>
            /// Takes any command; the choice by view is left to IsResponsibleForView.
            /// </summary>
            public bool IsResponsible(ICommand command) => true;
            public CommandResult Execute(ICommand command) { Executed++; return new CommandResult(CommandReturnCodes.Success); }
            public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI) => true;
            public TargetUndoBehavior GetUndoBehavior(ICommand command) => TargetUndoBehavior.Undefined;
            public string CreateMacro(ICommand command) => null;
            public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
            {
                // All three descriptions are left null.
                simpleDescription = detailedDescription = tooltipText = null;
            }
        }

        [Fact]
        public void NetworkSelectionsOfOneBlockAreEqualAndHashAlikeWhateverCompileUnitGivesTheirTexts()
        {
            var context = new CoreContext();
            ICoreObject block = context.CreateObject(TypeId.InvalidId, null, null);
            // Only the instruction provider and the context are given; the other dependencies are
            // null.
            var factory = new PropertyPageSelectionFactory(new NoInstructionImplementations(), null, context, null);

            // Each network is a distinct new object, so the selections below share only their
            // block.
            var first = factory.CreateForNetwork(block, context.CreateObject(TypeId.InvalidId, null, null));
            var second = factory.CreateForNetwork(block, context.CreateObject(TypeId.InvalidId, null, null));

            // The two selections are equal even though their network objects differ.
            Assert.Equal(first, second);
            Assert.Equal(first.GetHashCode(), second.GetHashCode());
        }

        /// <summary>A block that calls no instruction.</summary>
        sealed class NoInstructionImplementations : IInstructionImplementationProvider
        {
            /// <summary>
            /// Answers null for every instruction, so no instruction resolves to an implementation
            /// block.
            /// </summary>
            public ICoreObject GetImplementationFromInstruction(IInstructionInternal instruction, TemplateParameterNamesAndValues templateParameterNamesAndValues) => null;
        }

        [Fact]
        public void InfoDetailsAreaReportsADetailLineOfTheCaretLineAsFocusedWhateverLineTheCaretIsOn()
        {
            var editor = new TextEditorWithCommentDetails(caretLine: 5, detailCount: 3);
            var area = new IECPLTextEditorInfoDetailsAreaAccObj(null, editor, "CommentDetailsOverlay", 0);

            Assert.Equal(3, area.GetChildCount());
            Assert.Equal("InfoDetailsLine 0", area.GetFocused()?.Name);
        }

        /// <summary>A text editor whose caret stands on one line, which has the given number of comment details.</summary>
        sealed class TextEditorWithCommentDetails : IECPLTextEditor
        {
            /// <summary>
            /// The number of detail nodes returned for any line.
            /// </summary>
            readonly int m_DetailCount;

            public TextEditorWithCommentDetails(int caretLine, int detailCount)
            {
                m_DetailCount = detailCount;
                // The caret line goes in Y, and the column is 0.
                CaretHandler = new Caret { CaretPositionRC = new System.Drawing.Point(0, caretLine) };
                ViewLogic.PLTree = new Tree();
            }

            /// <summary>
            /// Returns m_DetailCount null entries for whatever line is asked, so only the count
            /// carries meaning.
            /// </summary>
            public override List<ITEAbsolutInfoNode> GetCommentDetailNodes(int visibleLineNumber) =>
                new List<ITEAbsolutInfoNode>(new ITEAbsolutInfoNode[m_DetailCount]);

            sealed class Caret : IPLICaretHandler
            {
                /// <summary>
                /// Handlers are dropped, because the caret never moves on its own.
                /// </summary>
                public event EventHandler<PLICaretEventArgs> CaretMoved { add { } remove { } }
                public System.Drawing.Point CaretPositionRC { get; set; }
                public ChangeNode CaretRangeNode => null;
                /// <summary>
                /// Returns the position unchanged, with no scaling to pixels.
                /// </summary>
                public System.Drawing.Point VirtualRCToPX(System.Drawing.Point positionRC) => positionRC;
                public void AdjustCaret() { }
                public void CenterVisibleAreaToCaret() { }
                /// <summary>
                /// Moving to a line also resets the column to 0.
                /// </summary>
                public void SetCaretToLine(int visibleLineNo) => CaretPositionRC = new System.Drawing.Point(0, visibleLineNo);
            }

            /// <summary>A text without folds: each visible line shows the line of the same number.</summary>
            sealed class Tree : IPLITree
            {
                /// <summary>
                /// int.MaxValue keeps any line number in range.
                /// </summary>
                public int MaxVisibleLines => int.MaxValue;
                public int GetLogicalLineNo(int visibleLineNo) => visibleLineNo;
                public int GetVisibleLineNo(int logicalLineNo) => logicalLineNo;
                /// <summary>
                /// No line has nodes, so callers get null for both ends.
                /// </summary>
                public IPLINode FirstVisibleNodeOfLine(int visibleLineNo) => null;
                public IPLINode LastVisibleNodeOfLine(int visibleLineNo) => null;
                public int LinePosOfElement(IPLINode node, int offset) => offset;
                public IPLINode Root => null;
                public IChangeNodeFactory ChangeNodeFactory => null;
                /// <summary>
                /// The tree has no XML text.
                /// </summary>
                public string XML => string.Empty;
                public int GetActiveVisibleLine(int visibleLineNo, bool upwards) => visibleLineNo;
                public IPLINode GetBreakpointOfLine(int visibleLineNo, bool visibleOnly) => null;
                public IPLINode GetNextBreakpointOfLine(IPLINode breakpointNode, bool visibleOnly) => null;
                public IPLINode GetNodeFromUID(int uId, IPLINode startNode, bool visibleOnly) => null;
                /// <summary>
                /// Always answers Point.Empty and leaves lineStart as it was.
                /// </summary>
                public System.Drawing.Point GetPositionRCFromRangeNode(ChangeNode rangeNode, bool visibleOnly, ref ChangeNode lineStart) => System.Drawing.Point.Empty;
            }
        }

        [Fact]
        public void CallDialogOffersAsParameterInstanceOnlyTheCallersInOutParametersOfTheCalledBlocksType()
        {
            var context = new CoreContext();
            ICoreObject caller = context.CreateObject(TypeId.InvalidId, null, null), callee = context.CreateObject(TypeId.InvalidId, null, null);
            // Builds a parameter whose TypeData reports the given type as its display name.
            IMember Parameter(string name, string type) => Recorder.Of<IMember>(new Dictionary<string, object>
                { ["get_Name"] = name, ["get_TypeData"] = Recorder.Of<ITypeData>(new Dictionary<string, object> { ["get_DisplayName"] = type }) });
            // Only Motor's display name, "\"FB1\"", names the callee's block in quotes. Count is
            // Int, and Pump names another block.
            var inOut = new List<IMember> { Parameter("Motor", "\"FB1\""), Parameter("Count", "Int"), Parameter("Pump", "\"FB2\"") };
            // GetEnumerator is a Func, so each enumeration gets a fresh enumerator over inOut
            // instead of one shared enumerator that is used up after a single pass.
            var inOutSection = Recorder.Of<IMember>(new Dictionary<string, object> { ["get_Children"] = Recorder.Of<IMemberList>(
                new Dictionary<string, Func<object[], object>> { ["GetEnumerator"] = args => inOut.GetEnumerator() }) });
            // The caller's block logic serves its interface view too.
            ((IBusinessLogicConnector)caller).SetBusinessLogic(CoreContext.BusinessLogicCookie("PlcLanguages.BlockLogic.BlockService"), Recorder.Of<ICodeBlock>(
                new Dictionary<string, object> { ["get_CoreObject"] = caller, ["get_Children"] = Recorder.Of<IMemberList>(new Dictionary<string, object> { ["GetBySection"] = inOutSection }) }));
            ((IBusinessLogicConnector)callee).SetBusinessLogic(CoreContext.BusinessLogicCookie("PlcLanguages.BlockLogic.BlockService"), Recorder.Of<ICodeBlock>(new Dictionary<string, object> { ["get_Name"] = "FB1" }));

            // Of the three in-out parameters, only the one typed as the callee's block is offered.
            Assert.Equal(new[] { "Motor" }, new ParameterInstanceCollector(caller, callee, null).FindInstances().Select(instance => instance.DisplayName));
        }

        [Fact]
        public void EditorRestorerReopensTheTriggerOfALiveBlockThatIsNoneOfTheTriggersCommandObjects()
        {
            var context = new CoreContext();
            ICoreObject block = context.CreateObject(TypeId.InvalidId, null, null), calledFrom = context.CreateObject(TypeId.InvalidId, null, null);
            // The trigger's only command object is calledFrom, not the block being restored.
            var trigger = Recorder.Of<IEditorTrigger>(new Dictionary<string, object> { ["get_CommandObjects"] = new ArrayList { calledFrom } });
            var opened = new List<object>();
            // Records each object it is asked to open and reports success.
            var opener = Recorder.Of<IBlockOpener>(new Dictionary<string, Func<object[], object>> { ["Open"] = args => { opened.Add(args[0]); return true; } });
            // With no active editor there is none to bring back to the front; the second
            // dependency is null.
            IEditorRestoreSession session = new EditorRestorer(Recorder.Of<IActiveEditorService>(new Dictionary<string, object> { ["get_ActiveEditor"] = null }), null, opener).CreateSession();

            // The editor has no frames, so only its trigger is left to restore.
            session.Add(Recorder.Of<IEditor>(new Dictionary<string, object> { ["get_CoreObject"] = block, ["get_Trigger"] = trigger,
                ["get_FrameGroup"] = Recorder.Of<IEditorFrameGroup>(new Dictionary<string, object> { ["GetFrames"] = new IEditorFrame[0] }) }));
            session.Restore();

            // The trigger is opened exactly once, and it is the trigger itself rather than its
            // command object or the block.
            Assert.Same(trigger, Assert.Single(opened));
        }
    }
}
