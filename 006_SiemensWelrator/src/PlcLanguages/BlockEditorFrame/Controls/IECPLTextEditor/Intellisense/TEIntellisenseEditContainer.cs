/*
 * Runs one completion session in the text editor by linking the editor, a completion support
 * object and a popup wrapper. The constructor stores the editor, loads the support object, hands
 * it to the wrapper and listens for the wrapper's Closed and SolutionSelected events.
 * GetInitialText stores the range and starts listening for caret, key-up and folding events; each
 * caret move recomputes the filter text and pushes it to the popup through Update. A selected
 * solution goes through a confirm command whose callback inserts text with editor commands and
 * then either keeps the session open or calls StopIntellisense. StopIntellisense runs CleanUp and
 * raises UninstallContainer, except while IsFinishing is set; after CleanUp every field is null,
 * so the instance cannot be reused.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.PLLogic;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Intellisense
{
    /// <summary>
    /// This class is primary a container class for all Intellisense relevant functions and objects.
    /// </summary>
    internal sealed class TEIntellisenseEditContainer
    {
        #region Fields
        /// <summary>
        /// Set by the constructor and nulled last by CleanUp; CaretHandler, FoldingHandler and the
        /// command helpers all read the editor through this field.
        /// </summary>
        private IECPLTextEditor m_IECPLTextEditor;
        /// <summary>
        /// Loaded once by AttachToIntellisenseSupport and may be null when no support object could
        /// be obtained; DetachFromIntellisenseSupport accepts null.
        /// </summary>
        private IIntellisenseSupportInternal m_IntellisenseSupport;
        private ITEIntellisenseWrapper m_IntellisenseWrapper;
        /// <summary>
        /// Assigned only by GetInitialText and cleared by CleanUp; the handlers use a null range as
        /// the sign that the session has ended.
        /// </summary>
        private IntellisenseRange m_Range;
        /// <summary>
        /// Current filter text sent to the popup. It starts as the range text cut at FilterOffset,
        /// then becomes the text derived from the caret or the last inserted solution; the
        /// delimiter checks look at its last character.
        /// </summary>
        private string m_PreviousText;
        /// <summary>
        /// While true, StopIntellisense only unsubscribes the editor events, so a stop requested
        /// during a nested command does not tear down the container.
        /// </summary>
        private bool m_IsFinishing;
        /// <summary>
        /// Fixed at construction; SaveSelectedSolution uses the library-block insertion path only
        /// when this and the solution's library flag are both true.
        /// </summary>
        private readonly bool m_SpecialHandlingOfLibraryBlocks;
        /// <summary>
        /// Holds the solution provider's original flags from GetIntellisenseSupport so that
        /// DetachFromIntellisenseSupport can put them back.
        /// </summary>
        private IntellisenseSettings m_IntellisenseSettings;
        #endregion // Fields

        /// <summary>
        /// Will be raised, if the Intellisense wrapper should be uninstalled.
        /// </summary>
        public event EventHandler<TEIntellisenseEditContainerEventArgs> UninstallContainer;

        /// <summary>
        /// Should be true during a processing that should not be interfered by Intellisense. 
        /// </summary>
        public bool IsFinishing
        {
            get { return m_IsFinishing; }
            private set { m_IsFinishing = value; }
        }
        
        /// <summary>
        /// This flag supports Intellisense on library elements with special handling.
        /// Without such special handling the text of the type-of-library element is replaced instead 
        /// of inserted.
        /// </summary>
        public TEIntellisenseEditContainer(IECPLTextEditor iecplTextEditor
                                         , ITEIntellisenseWrapper intellisenseWrapper
                                         , bool specialHandlingOfLibraryBlocks)
        {
            if (iecplTextEditor == null)
            {
                throw new ArgumentNullException(nameof(iecplTextEditor));
            }

            if (intellisenseWrapper == null)
            {
                throw new ArgumentNullException(nameof(intellisenseWrapper));
            }

            // The flag is stored before attaching, and the attach order matters: loading the
            // support reads the editor field, and the wrapper receives the support object in
            // SetSupport.
            m_SpecialHandlingOfLibraryBlocks = specialHandlingOfLibraryBlocks;

            // Attach to the objects.
            AttachToEditor(iecplTextEditor);
            AttachToIntellisenseSupport();
            AttachToIntellisenseWrapper(intellisenseWrapper);
        }

        /// <summary>
        /// This is the CleanUp function of the container. 
        /// </summary>
        internal void CleanUp()
        {
            // Range and text are cleared first so late handlers stop early; events are removed
            // while the editor is still set, because UnsubscribeEditorEvents reads it, and the
            // editor is released last.
            DeleteInternalMembers();
            UnsubscribeEditorEvents();
            DetachFromIntellisenseWrapper();
            DetachFromIntellisenseSupport();
            DetachFromEditor();
        }

        /// <summary>
        /// Function updates the position of the Intellisense - window and resets
        /// the text of the Intellisense-system.
        /// </summary>
        internal void LocationUpdate()
        {
            // Sends the unchanged filter text with the Dynamic reason; the popup location is
            // recomputed from the caret on every Update.
            Update(AutoCompletionFilterReason.Dynamic);
        }

        /// <summary>
        /// This function updates the Intellisense container.
        /// </summary>
        /// <param name="reason">The reason.</param>
        internal void Update(AutoCompletionFilterReason reason)
        {
            // The screen point comes from TEIntellisenseHelper.GetLocation for the current caret.
            // m_Range must already be set by GetInitialText, because StartedByShortCut is read
            // from it.
            m_IntellisenseWrapper.Update(m_PreviousText
                                       , reason
                                       , TEIntellisenseHelper.GetLocation(m_IECPLTextEditor)
                                       , m_Range.StartedByShortCut);
        }

        /// <summary>
        /// This function returns the initial Intellisense text.
        /// </summary>
        /// <param name="iRange">Intellisense range</param>
        /// <returns>The inital Intellisense text</returns>
        internal string GetInitialText(IntellisenseRange iRange)
        {
            // If the range has no text, nothing changes and the stored text is returned, which is
            // null on a first call. Unsubscribing before subscribing keeps the handlers from being
            // attached twice, since a second += would make each event run its handler twice.
            if (iRange.IntellisenseText != null)
            {
                UnsubscribeEditorEvents();
                m_Range = iRange;
                SubscribeEditorEvents();
                // Example: range text "MyVar.Fi" with FilterOffset 6 yields "MyVar." as the first
                // filter text.
                m_PreviousText = GetIntellisenseText(iRange);
            }
            return m_PreviousText;
        }

        /// <summary> 
        /// This functions sets the different providers for the IntellisenseSupport.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <param name="searchKind">The search kind.</param>
        /// <param name="pinTypes">The collection of pin types.</param>
        /// <param name="keywords">The keywords.</param>
        /// <param name="customSolutions">The custom solutions.</param>
        /// <param name="preferredType">The preferred type.</param>
        internal void SetIntellisenseSupport(ICompileUnit compileUnit
                                           , SearchKind searchKind
                                           , List<TypeClass> pinTypes
                                           , List<IIntellisenseKeyword> keywords
                                           , List<IAutoCompletionCustomSolution> customSolutions
                                           , ISplSwType preferredType)
        {
            // The reference block is replaced only when the compile unit has a parent whose core
            // object differs; a null compile unit or parent leaves the current reference block in
            // place.
            if ((compileUnit?.Parent != null) && m_IntellisenseSupport.ReferenceBlock != compileUnit.Parent.CoreObject)
            {
                m_IntellisenseSupport.ReferenceBlock = compileUnit.Parent.CoreObject;
            }
            m_IntellisenseSupport.KindOfSearch = searchKind;
            m_IntellisenseSupport.PreferredType = preferredType;

            // A null or empty pin-type list sets PinTypes to null, not to an empty list.
            List<ISplSwType> types = null;
            if (pinTypes != null && pinTypes.Count > 0)
            {
                types = pinTypes.ToListOfOperandSoftwareType();
            }
            m_IntellisenseSupport.PinTypes = types;

            // Old keyword and custom-solution lists are emptied in place, or swapped for new empty
            // lists when read-only, because Clear is not allowed on a read-only collection. A null
            // argument below therefore leaves an empty list, unless the support's list was already
            // null.
            if (m_IntellisenseSupport.Keywords != null)
            {
                if (m_IntellisenseSupport.Keywords.IsReadOnly)
                {
                    m_IntellisenseSupport.Keywords = new List<IIntellisenseKeyword>();
                }
                else
                {
                    m_IntellisenseSupport.Keywords.Clear();
                }
            }
            if (m_IntellisenseSupport.CustomSolutions != null)
            {
                if (m_IntellisenseSupport.CustomSolutions.IsReadOnly)
                {
                    m_IntellisenseSupport.CustomSolutions = new List<IAutoCompletionCustomSolution>();
                }
                else
                {
                    m_IntellisenseSupport.CustomSolutions.Clear();
                }
            }
            // The support gets its own copy, so later changes the caller makes to its list do not
            // reach the support.
            if (keywords != null)
            {
                // copy the list, don't use the same reference
                m_IntellisenseSupport.Keywords = new List<IIntellisenseKeyword>(keywords);
            }
            if (customSolutions != null)
            {
                // copy the list, don't use the same reference
                m_IntellisenseSupport.CustomSolutions = new List<IAutoCompletionCustomSolution>(customSolutions);
            }
        }

        /// <summary>
        /// Will be called, when a key is pressed AND before the KeyDown-event of the IEC editor is called.
        /// Used for detecting a deletion of the last character.
        /// </summary>
        /// <param name="keyCode">The active key.</param>
        internal void BeforeKeyDown(Keys keyCode)
        {
            // Only Back, Left and Delete are handled here; any other key leaves the session
            // unchanged.
            switch (keyCode)
            {
                case Keys.Back:
                case Keys.Left:
                {
                    // With one character or none left, deleting or stepping back leaves nothing to
                    // filter, so the session ends.
                    if (m_PreviousText.Length <= 1)
                    {
                        StopIntellisense(true);
                    }
                    else
                    {
                        // Finds the position one character before the caret. At offset 0 it first
                        // moves to the end of the previous edit node. It then steps back one
                        // character unless the node is the root; if the previous node was empty,
                        // that gives -1 and it moves to the end of the node before it. Example:
                        // caret at offset 3 in "abc" checks offset 2.
                        int offset = CaretHandler.CaretRangeNode.NodeOffset;
                        IPLINode node = CaretHandler.CaretRangeNode.Node;

                        if (offset == 0)
                        {
                            node = node.PrevEditNode();
                            offset = node.TextLength;
                        }
                        if (!node.IsRoot)
                        {
                            --offset;
                            if (offset < 0)
                            {
                                node = node.PrevEditNode();
                                offset = node.TextLength;
                            }
                        }
                        // An empty result means no filter text would remain after the key, so the
                        // session is stopped before the editor handles the key.
                        string s = m_Range.GetActualFilteredText(node, offset);
                        if (string.IsNullOrEmpty(s))
                        {
                            StopIntellisense(true);
                        }
                    }
                    break;
                }
                case Keys.Delete:
                {
                    // Del at the end of an ordinary node deletes text that lies past the node
                    // holding the caret, so the session stops. Placeholder and end-of-text nodes
                    // are excluded from this case.
                    if (IsCaretEndOfNode()
                        && CaretHandler.CaretRangeNode.Node.IsPlaceHolder == false
                        && CaretHandler.CaretRangeNode.Node.IsEoT == false)
                    {
                        // Example: beginning, now pressing DEL -> intellisense should be opened again
                        StopIntellisense(true);
                        break;
                    }
                    // Del on a whitespace node also stops the session; any other Del position
                    // leaves it running.
                    if (CaretHandler.CaretRangeNode.Node.IsWhitespace)
                    {
                        // Example: Write 'abc def', and go to beginning and then press Del to remove the a, now: 'bc def', then press Del again 
                        StopIntellisense(true);
                        break;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// This function handles an unquoted delimiter that is entered while Intellisense is active.
        /// </summary>
        /// <param name="key">The unquoted delimiter to check.</param>
        /// <returns>True, if Intellisense has to be restarted.</returns>
        internal bool BeforeKeyPress(char key)
        {
            // Only an unquoted delimiter for the current text is acted on; for any other character
            // false is returned and the session stays as it is.
            if (m_Range.IsCharacterUnquotedDelimiter(m_PreviousText, key))
            {
                return HandleUnquotedDelimiter(key);
            }
            return false;
        }

        #region Private Functions

        /// <summary>
        /// Builds the command from its id, passes the arguments and aims it at the dispatcher's
        /// current command target. The result is true only when the command reports Ok; any
        /// exception is swallowed and reported as false, so callers handle a thrown error like a
        /// refused command.
        /// </summary>
        private bool ExecuteCommand(string cmdId, NameObjectCollection arguments)
        {
            bool result = false;
            ICommand cmd = m_IECPLTextEditor.CommandProcessor.CreateCommand(cmdId);
            cmd.Arguments = arguments;
            cmd.CommandObjects = null;
            cmd.CommandTarget = m_IECPLTextEditor.CmdDispatcher.CommandTarget;

            try
            {
                m_IECPLTextEditor.CommandProcessor.Execute(cmd);
                result = (cmd.CommandResult.ReturnCode == CommandReturnCodes.Ok);
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// This function Saves the selected completionlist solution string. 
        /// But it could be used also in temporary mode, that replaces temporarly the solution inside 
        /// the text. This mode will be used during the browsing the solutions.
        /// </summary>
        /// <param name="replaceRange">The range, in which the solution string should be replaced.</param>
        /// <param name="solution">The actual selected Intellisense solution.</param>
        /// <param name="libraryBlock">True, if the solution is a library element.</param>
        /// <param name="intermediate">Will determine, wheter the mode is temporary or real.</param>
        private void SaveSelectedSolution(ChangeRange replaceRange, string solution, bool libraryBlock, bool intermediate)
        {
            // With a null replace range nothing is inserted and m_PreviousText stays as it was,
            // but the finish or intermediate handling below still runs.
            if (replaceRange != null)
            {
                // The range start is wrapped as a node oriented after its position, while the
                // range end is used as it is.
                var startNode = new ChangeNode(replaceRange.Start, ChangeNodeOrientation.After, ChangeNodeGranularity.ResultUnknown);
                var endNode = replaceRange.End;

                // Insertion is skipped when the range lies in one node whose text already equals
                // the solution. Example: node "Motor" and solution "Motor" means no insert command
                // runs.
                if (startNode != null && endNode != null
                    && (startNode.Node != endNode.Node || startNode.Node.Text != solution))
                {
                    bool insertionSucceeded = m_SpecialHandlingOfLibraryBlocks && libraryBlock
                                            ? InsertAsLibraryBlock(startNode, endNode, solution)
                                            : InsertAsNormalText(startNode, endNode, solution);

                    if (insertionSucceeded)
                    {
                        m_PreviousText = solution;
                    }
                    else
                    {
                        // A failed insertion ends the session and returns at once, so the
                        // finishing and intermediate steps below do not run.
                        StopIntellisense(true);
                        return;
                    }
                }
            }
            if (m_IECPLTextEditor != null)
            {
                if (!intermediate)
                {
                    // For a solution ending in "[]" the caret moves one column left, so that a
                    // caret just after ']' ends up between the brackets. Events are removed first,
                    // so this move does not reach CaretHandler_CaretMoved.
                    if (solution.EndsWith("[]"))
                    {
                        UnsubscribeEditorEvents();
                        CaretHandler.CaretPositionRC = new Point(CaretHandler.CaretPositionRC.X - 1, CaretHandler.CaretPositionRC.Y);
                    }
                    // Final mode ends the session and passes the solution to UninstallContainer
                    // handlers.
                    StopIntellisense(true, solution);
                }
                else
                {
                    // In intermediate mode the range first adapts to the edited nodes, then the
                    // events removed by ConfirmToFinishInCommand are reattached and the popup is
                    // refreshed with the new text.
                    m_Range.HandleOuterNodeDisturbance(CaretHandler.CaretRangeNode.Node, CaretHandler.CaretRangeNode.NodeOffset);
                    SubscribeEditorEvents();
                    Update(AutoCompletionFilterReason.Dynamic);
                }
            }
        }

        private bool InsertAsLibraryBlock(ChangeNode startChangeNode, ChangeNode endChangeNode, string solution)
        {
            // The replace range becomes the editor selection, so the library-block command acts on
            // it instead of the caret position.
            m_IECPLTextEditor.SelectionHandler.HasSelection = true;
            m_IECPLTextEditor.SelectionHandler.StartSelectionRangeNode = startChangeNode;
            m_IECPLTextEditor.SelectionHandler.EndSelectionRangeNode = endChangeNode;
            // IsFinishing is set around the library-block command, so any StopIntellisense
            // triggered during it only unsubscribes events and leaves the container alive.
            IsFinishing = true;
            // The solution text is inserted as a second command only if the library-block command
            // succeeded; the result of that second command becomes the method's result.
            bool result = ExecuteCommand("IECPL.LibBlock", new NameObjectCollection
            {
                { "LibBlockName", solution },
                { "IECPL.GrabFocus", false }
            });
            IsFinishing = false;

            // subsequent CleanUp in StopIntellisense in SaveSelectedSolution requires m_IECPLTextEditor not being null
            if (result && m_IECPLTextEditor != null)
            {
                result = ExecuteCommand("Application.TextEditor.Insert", new NameObjectCollection
                {
                    { "Application.TextEditor.Insert", solution },
                    { "Interaction.OnFinishCompletionList", true }
                });
            }
            return result;
        }

        private bool InsertAsNormalText(ChangeNode startChangeNode, ChangeNode endChangeNode, string solution)
        {
            // A single insert command replaces the text between the two change nodes, which are
            // passed as the selection in the arguments.
            return ExecuteCommand("Application.TextEditor.Insert", new NameObjectCollection
            {
                { "Application.TextEditor.Insert", solution },
                { "SelectionHandler.HasSelection", true },
                { "SelectionHandler.StartRangeNode", startChangeNode },
                { "SelectionHandler.EndRangeNode", endChangeNode },
                { "Interaction.OnFinishCompletionList", true }
            });
        }

        /// <summary>
        /// This function notifies the uninstalling of the Intellisense UI part.
        /// </summary>
        private void NotifyUninstalling(bool setFocusToParent, string solution)
        {
            // Handlers receive the focus flag and the solution text; the solution is null when the
            // session ended without inserting a choice.
            if (UninstallContainer != null)
            {
                UninstallContainer(this, new TEIntellisenseEditContainerEventArgs(setFocusToParent, solution));
            }
        }

        private void ConfirmToFinish(IAutoCompleteSolution solution)
        {
            // Nothing is inserted here: the handler carries ConfirmToFinishInCommand and the
            // chosen solution, and the confirm command receives it as its argument. The command's
            // result is ignored.
            var confirmResultHandler = new TEIntellisenseConfirmResultHandler(
                m_IECPLTextEditor.ViewLogic.PLLogic, ConfirmToFinishInCommand, solution);

            ExecuteCommand("Application.TextEditor.ConfirmIntellisenseResult", new NameObjectCollection
            {
                { "Application.TextEditor.ConfirmIntellisenseResult", confirmResultHandler }
            });
        }

        private void ConfirmToFinishInCommand(IAutoCompleteSolution solution)
        {
            // Events are removed so that edits made while finishing do not re-enter the caret,
            // key-up or folding handlers. The intermediate and ignoring paths reattach them, and
            // every other path stops the session.
            UnsubscribeEditorEvents();

            // Defaults: replace the outer container range with the solution text in Replacing
            // mode.
            var confirmedResult = InitConfirmedResult(solution);

            var isLibraryElementSolution = solution is LibraryElementSolution;

            // The range's hook may change the replace range, text and mode. IsFinishing is true
            // while it runs, so stop requests made inside it are not carried out.
            if ((m_Range != null) && (m_Range.ConfirmFinishingFunction != null))
            {
                IsFinishing = true;
                confirmedResult = m_Range.ConfirmFinishingFunction(confirmedResult);
                IsFinishing = false;

                // Replacing and IntermediateReplacingAndStopping are handled the same way here:
                // both insert and then end the session. Only IntermediateReplacing keeps it open.
                switch (confirmedResult.FinishingMode)
                {
                    case IntellisenseRange.CompletionListFinishMode.Replacing:
                        SaveSelectedSolution(confirmedResult.ReplaceRange
                                           , confirmedResult.FinishingText
                                           , isLibraryElementSolution
                                           , false);
                        break;
                    case IntellisenseRange.CompletionListFinishMode.Stopping:
                        FinishInStoppingMode(confirmedResult.FinishingText);
                        break;
                    case IntellisenseRange.CompletionListFinishMode.Ignoring:
                        FinishInIgnoringMode(confirmedResult.FinishingText);
                        break;
                    case IntellisenseRange.CompletionListFinishMode.IntermediateReplacing:
                        SaveSelectedSolution(confirmedResult.ReplaceRange
                                           , confirmedResult.FinishingText
                                           , isLibraryElementSolution
                                           , true);
                        break;
                    case IntellisenseRange.CompletionListFinishMode.IntermediateReplacingAndStopping:
                        SaveSelectedSolution(confirmedResult.ReplaceRange
                                           , confirmedResult.FinishingText
                                           , isLibraryElementSolution
                                           , false);
                        break;
                }
            }
            else
            {
                // Without a hook the default result applies: replace the outer range and end the
                // session.
                SaveSelectedSolution(confirmedResult.ReplaceRange
                                   , confirmedResult.FinishingText
                                   , isLibraryElementSolution
                                   , false);
            }
        }
        /// <summary>
        /// Inserts the text at the caret without a replace range and keeps the session open. With
        /// empty text only the events are reattached, and the popup is not refreshed.
        /// </summary>
        private void FinishInIgnoringMode(string finishingText)
        {
            if (!string.IsNullOrEmpty(finishingText))
            {
                bool insertionSucceeded = ExecuteCommand("Application.TextEditor.Insert",
                                                         new NameObjectCollection
                {
                    { "Application.TextEditor.Insert", finishingText }
                });
                // Events are attached again before the update, which may close the popup.
                SubscribeEditorEvents();
                // The popup is refreshed only after a successful insert; a failed insert leaves
                // the session open with the old filter text.
                if (insertionSucceeded)
                {
                    Update(AutoCompletionFilterReason.Dynamic);
                }
            }
            else
            {
                SubscribeEditorEvents();
            }
        }
        /// <summary>
        /// Always ends the session. Non-empty text is inserted first, and the popup is refreshed
        /// only if that insert succeeded, just before it is closed.
        /// </summary>
        private void FinishInStoppingMode(string finishingText)
        {
            if (string.IsNullOrEmpty(finishingText))
            {
                StopIntellisense(true);
            }
            else
            {
                bool insertionSucceeded = ExecuteCommand("Application.TextEditor.Insert", new NameObjectCollection
                {
                    { "Application.TextEditor.Insert", finishingText }
                });
                if (insertionSucceeded)
                {
                    Update(AutoCompletionFilterReason.Dynamic);
                }
                StopIntellisense(true);
            }
        }

        /// <summary>
        /// Reads m_Range and the solution's Solution value; ConfirmToFinishInCommand may then
        /// override these values through the range's hook.
        /// </summary>
        private ConfirmedFinishResult InitConfirmedResult(IAutoCompleteSolution solution)
        {
            return new ConfirmedFinishResult()
            {
                ReplaceRange = m_Range.OuterContainerRange,
                FinishingText = solution.Solution.ToString(),
                FinishingMode = IntellisenseRange.CompletionListFinishMode.Replacing
            };
        }

        /// <summary>
        /// Loads the intellisenseSupport from the language services or, as fallback, from the DLC manager.
        /// </summary>
        /// <returns>The intellisenseSupport or null, if it could not be loaded.</returns>
        private IIntellisenseSupportInternal GetIntellisenseSupport()
        {
            // The language service provider is preferred when the editor implements
            // IUseLanguageServices and has a provider. Otherwise the support is loaded by name
            // through the working context. The cast in the provider branch throws if the service
            // does not implement the internal interface.
            var usLanguageServices = m_IECPLTextEditor as IUseLanguageServices;
            IIntellisenseSupportInternal intellisenseObject;
            if (usLanguageServices == null || usLanguageServices.LanguageServiceProvider == null)
            {
                intellisenseObject = m_IECPLTextEditor.WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Intellisense.IntellisenseSupport", true) as IIntellisenseSupportInternal;
            }
            else
            {
                intellisenseObject = (IIntellisenseSupportInternal)usLanguageServices.LanguageServiceProvider.GetLanguageService(typeof(IIntellisenseSupport));
            }

            // A null support object is returned as it is, and none of the setup below is applied.
            if (intellisenseObject == null)
            {
                return null;
            }
            
            // set values for SolutionProvider 
            var bsp = intellisenseObject.SolutionProvider as IBlockEditorSolutionProvider;            
            // The provider's flags are saved before they are changed, so
            // DetachFromIntellisenseSupport can restore them when the session ends.
            if (bsp != null)
            {
                // keep original settings to restore them after closing intellisense
                m_IntellisenseSettings = new IntellisenseSettings(bsp);

                // Is necessary to get structure-names and a [0] for one-dimensional arrays.
                bsp.OmitStructure = true;
                bsp.ShowAdditionalArrayEntry = true;
            }
            // set values for IntellisenseSupport
            intellisenseObject.KindOfSearch = SearchKind.BlockEditorIntellisense;

            // The keywords are emptied the same way as in SetIntellisenseSupport: cleared in
            // place, or replaced when the list is read-only.
            if (intellisenseObject.Keywords != null)
            {
                if (intellisenseObject.Keywords.IsReadOnly)
                {
                    intellisenseObject.Keywords = new List<IIntellisenseKeyword>();
                }
                else
                {
                    intellisenseObject.Keywords.Clear();
                }
            }

            // Ensure that all caches are started from empty
            intellisenseObject.ClearCache();

            return intellisenseObject;
        }
        private string GetIntellisenseText(IntellisenseRange iRange)
        {
            // Returns the text before the filter offset. FilterOffset must lie between 0 and the
            // text length, or Substring throws ArgumentOutOfRangeException.
            return iRange.IntellisenseText.Substring(0, iRange.FilterOffset);
        }

        private void SetIntellisenseText(string intellisenseText, AutoCompletionFilterReason reason)
        {
            // A null range means the session has already been torn down, so a stop is requested
            // instead of an update.
            if (m_Range == null)
            {
                StopIntellisense(true);
                return;
            }

            m_PreviousText = intellisenseText;
            Update(reason);
        }

        /// <summary>
        /// Ignored when no range is set. Missing event data stops the session; otherwise the filter
        /// text is recomputed from the start of the caret range.
        /// </summary>
        private void CaretHandler_CaretMoved(object sender, PLICaretEventArgs e)
        {
            if (m_Range == null)
            {
                return;
            }

            if ((e == null) || (e.CaretRange == null))
            {
                StopIntellisense(true);
                return;
            }

            string newText = m_Range.GetActualFilteredText(e.CaretRange.StartNode, e.CaretRange.StartOffset);

            // Moving the caret to a place where no filter text remains, such as outside the range,
            // ends the session.
            if (string.IsNullOrEmpty(newText))
            {
                StopIntellisense(true);
            }
            else
            {
                SetIntellisenseText(newText, AutoCompletionFilterReason.Dynamic);
            }
        }

        /// <summary>
        /// After each key-up the range adapts to changes in the nodes around it; the folding
        /// handler below does the same.
        /// </summary>
        private void IECPLTextEditor_KeyUp(object sender, KeyEventArgs e)
        {
            m_Range.HandleOuterNodeDisturbance(CaretHandler.CaretRangeNode.Node, CaretHandler.CaretRangeNode.NodeOffset);
        }

        private bool HandleUnquotedDelimiter(char key)
        {
            // A dot in an absolute address, or a quotation mark on empty text or after a dot,
            // keeps the session open and returns false, so the key goes on to the editor command.
            if (IsDotInAbsoluteAddress(key)
                || IsQuotationMarkAloneOrAfterDot(key))
            {
                // Doesn't close intellisense and doesn't allow registration of the enter key event at intellisense support layer.
                // Thus the event can be handled by the editor command.
                return false;
            }

            // The restart check must run before StopIntellisense, because the stop can run
            // CleanUp, and CleanUp sets m_PreviousText to null.
            bool isIntellisenseRestartNeeded = IsIntellisenseRestartNeeded(key);
            StopIntellisense(true);
            return isIntellisenseRestartNeeded;
        }

        private bool IsDotInAbsoluteAddress(char key)
        {
            // The test is done on the current text with the typed dot appended.
            return key == '.'
                   && IntellisenseRange.IsLastCharacterDotInAbsoluteAddress(m_PreviousText + key);
        }

        private bool IsQuotationMarkAloneOrAfterDot(char key)
        {
            // Example: text "MyDb." and key '"' returns true, and so does empty or null text; text
            // "MyDb" returns false.
            return key == '\"'
                   && (string.IsNullOrEmpty(m_PreviousText)
                       || m_PreviousText[m_PreviousText.Length - 1] == '.');
        }

        private bool IsIntellisenseRestartNeeded(char key)
        {
            // Restart start is only needed for '.' and '(' with exception of quoted names, eg. ("MyVar"."."
            if (key != '.' && key != '(')
            {
                return false;
            }
            // Empty or null text always needs a restart after '.' or '('. Examples: "MyVar" with
            // '.' gives true; "MyVar." with '.' gives false; any other key gives false.
            if (string.IsNullOrEmpty(m_PreviousText))
            {
                return true;
            }
            char lastChar = m_PreviousText[m_PreviousText.Length - 1];
            return lastChar != '.' && lastChar != '(';
        }

        private void StopIntellisense(bool setFocusToParent, string solution = null)
        {
            // Events are always removed. Teardown and notification happen only outside
            // IsFinishing, and notification comes after CleanUp, so handlers see a container that
            // is already detached.
            UnsubscribeEditorEvents();

            if (!m_IsFinishing)
            {
                CleanUp();
                NotifyUninstalling(setFocusToParent, solution);
            }
        }

        /// <summary>
        /// A selection in the popup only starts the confirm command; the text is inserted later in
        /// ConfirmToFinishInCommand.
        /// </summary>
        private void IntellisenseWrapper_SolutionSelected(object sender, TEIntellisenseResultEventArgs e)
        {
            ConfirmToFinish(e.Solution);
        }

        private void IntellisenseWrapper_Closed(object sender, EventArgs e)
        {
            // A popup closed on its own ends the session without moving focus to the parent.
            StopIntellisense(false);
        }

        private bool IsCaretEndOfNode()
        {
            // True when the caret offset equals the node's text length, meaning the caret is after
            // the node's last character.
            return CaretHandler.CaretRangeNode.NodeOffset == CaretHandler.CaretRangeNode.Node.TextLength;
        }

        private void SubscribeEditorEvents()
        {
            // Every call here must be matched by UnsubscribeEditorEvents, and that method needs
            // the editor field, so it runs in CleanUp before DetachFromEditor.
            m_IECPLTextEditor.KeyUp += IECPLTextEditor_KeyUp;
            CaretHandler.CaretMoved += CaretHandler_CaretMoved;
            FoldingHandler.PersistedFoldingUpdated += FoldingHandlerOnPersistedFoldingUpdated;
        }

        private void FoldingHandlerOnPersistedFoldingUpdated(object sender, PLIPersistedFoldingEventArgs e)
        {
            // A persisted folding update can change the nodes, so the range adapts to the caret's
            // current node and offset.
            m_Range.HandleOuterNodeDisturbance(CaretHandler.CaretRangeNode.Node, CaretHandler.CaretRangeNode.NodeOffset);
        }

        private void UnsubscribeEditorEvents()
        {
            FoldingHandler.PersistedFoldingUpdated -= FoldingHandlerOnPersistedFoldingUpdated;
            CaretHandler.CaretMoved -= CaretHandler_CaretMoved;
            m_IECPLTextEditor.KeyUp -= IECPLTextEditor_KeyUp;
        }

        private IPLICaretHandler CaretHandler
        {
            get
            {
                // This reads the editor field, so it is unusable after DetachFromEditor.
                return m_IECPLTextEditor.CaretHandler;
            }
        }

        private IPLIFoldingManager FoldingHandler
        {
            get
            {
                // The folding manager is reached through the editor's view logic, so it also
                // depends on the editor field being set.
                return m_IECPLTextEditor.ViewLogic.PLLogic.FoldingManager;
            }
        }

        #region Member Management
        private void AttachToIntellisenseWrapper(ITEIntellisenseWrapper intellisenseWrapper)
        {
            // Attach the Intellisense window to the Intellisense System first
            m_IntellisenseWrapper = intellisenseWrapper;
            // The support object, possibly null, is handed to the wrapper before its events are
            // subscribed.
            m_IntellisenseWrapper.SetSupport(m_IntellisenseSupport);

            // Then subscribe the events
            m_IntellisenseWrapper.Closed += IntellisenseWrapper_Closed;
            m_IntellisenseWrapper.SolutionSelected += IntellisenseWrapper_SolutionSelected;
        }

        private void DetachFromIntellisenseWrapper()
        {
            // Unsubscribe events first
            m_IntellisenseWrapper.SolutionSelected -= IntellisenseWrapper_SolutionSelected;
            // Both events are removed before Close, so a Closed event raised while closing does
            // not reach IntellisenseWrapper_Closed during CleanUp.
            m_IntellisenseWrapper.Closed -= IntellisenseWrapper_Closed;

            // Close the Intellisense window
            m_IntellisenseWrapper.Close();

            // Delete the Intellisense window object
            m_IntellisenseWrapper = null;
        }

        private void AttachToIntellisenseSupport()
        {
            m_IntellisenseSupport = GetIntellisenseSupport();
        }

        private void DetachFromIntellisenseSupport()
        {
            // Only a block-editor solution provider is restored. That is the only provider type
            // for which GetIntellisenseSupport saved settings, so m_IntellisenseSettings is set in
            // that case.
            if (m_IntellisenseSupport != null)
            {
                // Clear the Caches of IntellisenseSupport
                m_IntellisenseSupport.ClearCache();

                // Restore Intellisense settings
                var solutionProvider = m_IntellisenseSupport.SolutionProvider as IBlockEditorSolutionProvider;
                if (solutionProvider != null)
                {
                    m_IntellisenseSettings.RestoreSolutionProviderSettings(solutionProvider);
                    m_IntellisenseSettings = null;
                }
            }

            // The field is set to null even when there was no provider to restore.
            m_IntellisenseSupport = null;
        }

        private void AttachToEditor(IECPLTextEditor iecplTextEditor)
        {
            // Must run before AttachToIntellisenseSupport, which reads this field.
            m_IECPLTextEditor = iecplTextEditor;
        }

        private void DetachFromEditor()
        {
            m_IECPLTextEditor = null;
        }

        private void DeleteInternalMembers()
        {
            // With the range null, later caret-moved calls return at once and text updates request
            // a stop.
            m_Range = null;
            m_PreviousText = null;
        }
        #endregion // Member Management


        /// <summary>
        /// Helper class to temporarely store changed intellisense solution provider params and restore them on exit.
        /// </summary>
        private class IntellisenseSettings
        {
            /// <summary>
            /// Values copied when the object is created; they are used only when restoring.
            /// </summary>
            private readonly bool m_OmitStructures;
            private readonly bool m_ShowAdditionalArrayEntry;

            /// <summary>
            /// Stores the original parameters of the solution provider.
            /// </summary>
            /// <param name="sp">The solution provider.</param>
            public IntellisenseSettings(IBlockEditorSolutionProvider sp)
            {
                // The constructor copies the two flags from the provider; restoring writes them
                // back to whichever provider is passed in.
                if (sp == null)
                {
                    throw new ArgumentNullException("sp");
                }
                m_OmitStructures = sp.OmitStructure;
                m_ShowAdditionalArrayEntry = sp.ShowAdditionalArrayEntry;
            }

            public void RestoreSolutionProviderSettings(IBlockEditorSolutionProvider sp)
            {
                if (sp == null)
                {
                    throw new ArgumentNullException("sp");
                }
                sp.OmitStructure = m_OmitStructures;
                sp.ShowAdditionalArrayEntry = m_ShowAdditionalArrayEntry;
            }
        }

        #endregion // Private Functions
    }


    /// <summary>
    /// Carries the data for UninstallContainer: whether focus should go to the parent, and the
    /// inserted solution text, which is null when none was inserted.
    /// </summary>
    internal class TEIntellisenseEditContainerEventArgs : EventArgs
    {
        public TEIntellisenseEditContainerEventArgs(bool setFocusToParent, string solution)
        {
            SetFocusToParent = setFocusToParent;
            Solution = solution;
        }

        public bool SetFocusToParent { get; private set; }

        public string Solution { get; private set; }
    }
}
