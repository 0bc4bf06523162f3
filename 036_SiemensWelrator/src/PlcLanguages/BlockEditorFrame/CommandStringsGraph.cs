namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Command identifiers for the Graph sequence editor. The trailing notes say whether an entry
    /// runs as a construct command. Entries marked as outside the command history cannot be undone.
    /// </summary>
    public static class CommandStringsGraph
    {
        public const string CommandInsertStepAndTrans = "IECPL.GraphEditor.InsertStepAndTrans";
        public const string CommandInsertStep = "IECPL.GraphEditor.InsertStep";
        public const string CommandInsertTransition = "IECPL.GraphEditor.InsertTransition";
        public const string CommandInsertBranchAndStep = "IECPL.GraphEditor.InsertBranchElemAndStep";
        public const string CommandInsertBranchAndTrans = "IECPL.GraphEditor.InsertBranchElemAndTrans";
        public const string CommandInsertAlternateCloseBranch = "IECPL.GraphEditor.InsertAlternateCloseBranchElem";
        public const string CommandInsertSimultaneousCloseBranch = "IECPL.GraphEditor.InsertSimultaneousCloseBranchElem";
        public const string CommandInsertEnd = "IECPL.GraphEditor.InsertEnd";
        public const string CommandInsertJump = "IECPL.GraphEditor.InsertJump";

        /// <summary>
        /// Construct commands go into the undoable command history.
        /// </summary>
        public const string CommandInsertInitialSequence = "IECPL.GraphEditor.InsertInitialSequence"; // construct command

        public const string CommandDeleteSequence = "IECPL.GraphEditor.DeleteSequence";                 // construct command

        public const string CommandMoveBranch = "IECPL.GraphEditor.MoveBranch";                         // construct command

        public const string CommandToggleInitialStep = "IECPL.GraphEditor.ToggleInitialStep";           // construct command

        // The following command is not part of the command history, i.e. this command cannot be redone or undone, see CommandList.CanUndo / CommandList.CanRedo !
        public const string CommandEditPaletteTitle = "IECPL.GraphEditor.EditPaletteTitle";             // no construct command ...

        // The following command is not part of the command history, i.e. this command cannot be redone or undone, see CommandList.CanUndo / CommandList.CanRedo !
        public const string CommandEditTextLabel = "IECPL.GraphEditor.EditTextLabel";                   // no construct command ...

        /// <summary>
        /// The commands from here to the next blank line are not construct commands.
        /// </summary>
        public const string CommandChangeJump = "IECPL.GraphEditor.ChangeJump";                         // no construct command
        public const string CommandInsertJumpConnOnly = "IECPL.GraphEditor.InsertJumpConnOnly";         // no construct command
        public const string CommandDeleteJumpConnOnly = "IECPL.GraphEditor.DeleteJumpConnOnly";         // no construct command
        public const string CommandGotoJumpTarget = "IECPL.GraphEditor.GotoJumpTarget";                 // no construct command

        public const string CommandInsertStepComment = "IECPL.GraphEditor.InsertStepComment";           // no construct command
        public const string CommandInsertSequenceComment = "IECPL.GraphEditor.InsertSequenceComment";   // no construct command
        public const string CommandInsertPermanentOperationsComment = "IECPL.GraphEditor.InsertPermanentOperationsComment";   // no construct command

        // The following command is only used by the automation interface!
        public const string MultiCommandDragDrop = "IECPL.GraphEditor.MultiCommandDragDrop"; // multi construct command 

        // The following command is not part of the command history, i.e. this command cannot be redone or undone, see CommandList.CanUndo / CommandList.CanRedo !
        public const string CommandFindReplace = "IECPL.GraphEditor.FindReplace";
        /// <summary>
        /// The lower-case "public" inside both the name and the value is part of the key. Renaming
        /// it breaks command matching.
        /// </summary>
        public const string CommandpublicFindUsage = "IECPL.GraphEditor.publicFindUsage";

        // The following command is not part of the command history and so it cannot be redone or undone. see CommandList.CanUndo / CommandList.CanRedo !
        public const string CommandManualModeStepActivation = "IECPL.GraphEditor.ManualModeStepActivation";

        // The following commands are construct commands, possibly with Undo (=Redo) methods ( but no Redo (=Undo) method )
        public const string CommandRenameAndRenumberStepsAndTransBack = "IECPL.GraphEditor.RenameAndRenumberStepsAndTransBack";

        /// <summary>
        /// Construct command used when sequence elements are dropped onto the editor.
        /// </summary>
        public const string CommandDropSequenceElements = "IECPL.GraphEditor.CommandDropSequenceElements";                 // construct command
    }
}
