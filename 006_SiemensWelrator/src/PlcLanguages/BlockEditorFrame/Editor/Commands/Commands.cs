using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Class Commands
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Constant Identifier of Compile command.
        /// </summary>
        public const string Compile = @"Application.Compile";

        /// <summary>
        /// Constant Identifier of Block header command. This command executes a block header change.
        /// </summary>
        public const string BlockHeaderChange = @"IECPL.NetworkEditorFrame.BlockHeader";

        /// <summary>
        /// Identifier of the command for show the properties
        /// </summary>
        public const string ShowBlockProperties = @"IECPL.NetworkEditorFrame.ShowBlockProperties";

        /// <summary>
        /// Context menu option for opening favorites dialog
        /// </summary>
        public const string FavouritesInEditor = @"IECPL.BlockEditorFrame.FavouritesInEditor";

        /// <summary>
        /// Context menu option for open the device configuration editor
        /// </summary>
        public const string GotoDeviceCore = @"IECPL.BlockEditorFrame.GotoDevice";

        /// <summary>
        /// Context menu option for open the device configuration editor
        /// </summary>
        public const string GotoDevice = @"IECPL.BlockEditorFrame.GotoDeviceView";

        /// <summary>
        /// Identifier that is used to go to the used symbol on the left
        /// </summary>
        public const string GotoPrevNextUsageLeft = @"IECPL.BlockEditorFrame.UsageLeft";

        /// <summary>
        /// Identifier that is used to go to the used symbol on the right
        /// </summary>
        public const string GotoPrevNextUsageRight = @"IECPL.BlockEditorFrame.UsageRight";

        /// <summary>
        /// Route command identifier for using in editor and routing to bookmark settings
        /// </summary>
        public const string BookmarkRouteNext = @"Application.NextBookmark";

        /// <summary>
        /// Route command identifier for using in editor and routing to bookmark settings
        /// </summary>
        public const string BookmarkRoutePrevious = @"Application.PreviousBookmark";

        /// <summary>
        /// Route command identifier for using in editor and routing to bookmark settings
        /// </summary>
        public const string BookmarkRouteRemoveAll = @"Application.RemoveAllBookmarks";


        /// <summary>
        /// Route command identifier for using in editor and routing to folding settings
        /// </summary>
        public const string FoldingRouteExpandAllFoldings = @"Texteditor.ExpandAll";

        /// <summary>
        /// Route command identifier for using in editor and routing to folding settings
        /// </summary>
        public const string FoldingRouteCollapseAllFoldings = @"Texteditor.CollapseAll";

        /// <summary>
        /// Route command identifier for using in editor and routing to folding settings
        /// </summary>
        public const string FoldingRouteExpandAllCarets = @"BlockEditorFrame.IECPLTextEditor.Commands.CmdOverlayExpandAllCarets";

        /// <summary>
        /// Route command identifier for using in editor and routing to folding settings
        /// </summary>
        public const string FoldingRouteCollapsAllCarets = @"BlockEditorFrame.IECPLTextEditor.Commands.CmdOverlayCollapseAllCarets";

        /// <summary>
        /// Route command identifier for using in editor and routing to undoable routing command
        /// </summary>
        public const string UndoableRouteCommand = @"IECPL.BlockEditorFrame.UndoableRouteCommand";

        /// <summary>
        /// GoTo RW Access
        /// </summary>
        public const string GotoRWAccess = @"IECPL.BlockEditorFrame.GoToRWAccess";

        /// <summary>
        /// GoTo RW Access Stack
        /// Open the stack dialog. If required generate the stack and fills the dialog
        /// </summary>
        public const string GotoRWAccessStack = @"IECPL.BlockEditorFrame.GoToRWAccessStack";

        /// <summary>
        /// Command Identifiert for CheckAndAdaptIdents
        /// </summary>
        public const string CheckAndAdaptIdents = @"IECPL.BlockEditorFrame.CheckAndAdaptIdents";

        /// <summary>
        /// Command Identifier to selected the object within the task card
        /// </summary>
        public const string ShowPropertiesDialog = @"Application.ShowPropertiesDialog";

        /// <summary>
        /// Command Identifier show the instruction browser of the task card
        /// </summary>
        public const string ShowTaskCardBasicInstructionsBrowser = @"IECPL.BlockEditorFrame.ShowFrame.InstructionsBrowser";

        /// <summary>
        /// Command Identifier show the debugging content of the task card
        /// </summary>
        public const string ShowTaskCardDebugging = @"IECPL.BlockEditorFrame.ShowFrame.Debugging";

        /// <summary>
        /// Command Identifier change the call environment of a BRIVOBEX block
        /// </summary>
        public const string TaskCardChangeCallEnvironment = @"IECPL.BlockEditorFrame.ShowFrame.ChangeCallEnvironment";

        /// <summary>
        /// Create new program Object from the Context Menu at a folder in the Project or Library Tree
        /// </summary>
        public const string CreateNewObject = @"Application.CreateNewObject";

        /// <summary>
        /// A command for the BlockEditor to change the scale factor in steps.
        /// The zoom in command raise the scale factor
        /// </summary>
        public const string ChangeScaleFactorZoomIn = "Application.ZoomIn";

        /// <summary>
        /// A command for the BlockEditor to change the scale factor in steps.
        /// The zoom out command lower the scale factor
        /// </summary>
        public const string ChangeScaleFactorZoomOut = "Application.ZoomOut";

        /// <summary>
        /// A command to set the scale factor for the BlockEditor to 100.
        /// </summary>
        public const string ChangeScaleFactorZoom100 = "Application.Zoom100";

        /// <summary>
        /// A command for access the flush command
        /// </summary>
        public const string Flush = "Common.Flush";

        /// <summary>
        /// A command to toggle the AutoIdent.
        /// </summary>
        public const string UpdateUIHelperAutoIdent = "Application.TextEditor.AutoIndent";

        /// <summary>
        /// A command to display the parameter list of a FC/FB call.
        /// </summary>
        public const string UpdateUIHelperDisplayerParameterList = "IECPL.BRIVOBEXEditor.DisplayParameterList";
        
        /// <summary>
        /// A command for executing the Increate indent.
        /// </summary>
        public const string UpdateUIHelperIndent = "Common.IncreaseIndent";

        /// <summary>
        /// A command for executing the Decrease indent.
        /// </summary>
        public const string UpdateUIHelperOutdent = "Common.DecreaseIndent";
        
        /// <summary>
        /// A command to toggle the bookmark
        /// </summary>
        public const string UpdateUIHelperToggleBookmark = "Application.ToggleBookmark";

        /// <summary>
        /// Program status command
        /// </summary>
        public const string ProgramStatus = "Application.ProgramStatus";
    }
}
