/*
 * Holds the string ids of FLG editor commands: inserting and editing elements, call handling,
 * display and status, and drag and drop. Every value uses the IECPL.FLG. prefix except
 * ChangeCallType, which uses IECPL.BlockEditorFrame.. Code that groups ids by prefix would
 * therefore place ChangeCallType with the block editor frame ids.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// The class holds only constants. As const strings, their values are compiled into referencing
    /// assemblies, so changing a value requires rebuilding those assemblies.
    /// </summary>
    public static class CommandStringsFLG
    {
        //----- editing commands -----
        public const string ShortCutF2            = "IECPL.FLG.ShortCutF2";
        /// <summary>
        /// ShortCutF2 and ShortCutF3 are named after keys, not actions, so the action they trigger
        /// cannot be read from the id itself.
        /// </summary>
        public const string ShortCutF3            = "IECPL.FLG.ShortCutF3";
        public const string InsertBox             = "IECPL.FLG.InsertBox";
        public const string InsertContact         = "IECPL.FLG.InsertContact";
        public const string InsertNegContact      = "IECPL.FLG.InsertNegContact";
        public const string InsertConnector       = "IECPL.FLG.InsertConnector";
        public const string InsertComment         = "IECPL.FLG.InsertComment";
        public const string NegateConnector       = "IECPL.FLG.NegateConnector";
        public const string InsertOpen            = "IECPL.FLG.InsertOpen";
        public const string InsertClose           = "IECPL.FLG.InsertClose";
        public const string InsertConnection      = "IECPL.FLG.InsertConnection";
        public const string EditOperand           = "IECPL.FLG.EditOperand";
        public const string EditComment           = "IECPL.FLG.EditComment";

        public const string ReplaceBox            = "IECPL.FLG.ReplaceBox";
        public const string ReplaceWithCall       = "IECPL.FLG.ReplaceWithCall";


        public const string InsertCall            = "IECPL.FLG.InsertCall";    // Insert Call of a(non parametrised) Block
        public const string ChangeType            = "IECPL.FLG.ChangeType";
        /// <summary>
        /// Both paste ids differ from Common.Paste in CommandStringsPE, so code that matches paste
        /// commands must list each value it handles.
        /// </summary>
        public const string FLGLogicPaste         = "IECPL.FLG.LogicPaste";
        public const string OperandPaste          = "IECPL.FLG.OperandPaste";

        /// <summary>
        /// command to change the call type of a boxcall to instance of or multiinstance
        /// </summary>
        public const string ChangeCallType        = "IECPL.BlockEditorFrame.CallChangeCallType";

        public const string ProcessCallInfo       = "IECPL.FLG.ProcessCallInfo";
        /// <summary>
        /// This id shares its name with the ICallHandling method for polymorphic block calls.
        /// </summary>
        public const string ProcessPolymorphicInfo= "IECPL.FLG.ProcessPolymorphicInfo";
        public const string MoveWire              = "IECPL.FLG.MoveWire";
        public const string MoveConnection        = "IECPL.FLG.MoveConnection";

        /// <summary>
        /// for use with viewlist => no preselection, no selection
        /// </summary>
        public const string UpdateViewInfo        = "IECPL.FLG.UpdateViewInfo";
        /// <summary>
        /// The value ends in Properties, not ShowProperties. It is also a different string from
        /// Application.ShowProperties in CommandStringsPE.
        /// </summary>
        public const string ShowProperties        = "IECPL.FLG.Properties";
        public const string DisplayFormat         = "IECPL.FLG.DisplayFormat";
        /// <summary>
        /// StatusFromHere and StatusForSelection are separate ids, and neither value carries the
        /// Show prefix of its constant name.
        /// </summary>
        public const string ShowStatusFromHere    = "IECPL.FLG.StatusFromHere";
        public const string ShowStatusForSelection = "IECPL.FLG.StatusForSelection";
        public const string ReassignComment       = "IECPL.FLG.ReassignComment";

        public const string OpenCalculateDialog   = "IECPL.FLG.OpenCalculateDialog";
        public const string EditEquation          = "IECPL.FLG.EditEquation";
        public const string SetOperation          = "IECPL.FLG.SetOperation";

        /// <summary>
        /// Command for renaming the block which is behind an instance of dialog.
        /// </summary>
        public const string ShowRenameBlock       = "IECPL.FLG.ShowRenameBlock";
        public const string DragDrop              = "IECPL.FLG.DragDrop";
        /// <summary>
        /// Enabling and disabling the line out are two separate ids rather than one toggle, so each
        /// change of state is its own command.
        /// </summary>
        public const string EnableLineOut  = "IECPL.FLG.EnableLineOut";
        public const string DisableLineOut = "IECPL.FLG.DisableLineOut";

        // same as "Cut" for FLG ( "Cut" executes an additional Copy-operation )
        public const string DeleteForCut = "IECPL.FLG.DeleteForCut";
    }
}
