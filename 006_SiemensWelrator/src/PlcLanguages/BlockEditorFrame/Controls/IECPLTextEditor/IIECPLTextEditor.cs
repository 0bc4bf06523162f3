using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.View;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport;
using Siemens.Welrator.PlcLanguages.IECPLTextEditor;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor
{
    /// <summary>
    /// The LAD/FBD/STL text editor as its overlays read it (<see cref="IECPLTextEditor"/>): the
    /// absolute-address, comment and debug info modes, their columns and nodes, and the names and
    /// comments of the idents it shows.
    /// </summary>
    public interface IIECPLTextEditor : IPLITextView
    {
        event EventHandler AbsolutInfoModeChanged;

        event EventHandler CommentModeChanged;

        bool AbsolutInfoMode { get; set; }

        ShowTagCommentsValues CommentMode { get; set; }

        DebugManager DebugManager { get; }

        bool IsNetwork { get; }

        /// <summary>The left edge of the info overlays, in pixels.</summary>
        int InfoLeft { get; set; }

        int ColumnNameWidth { get; set; }

        int ColumnAbsValueWidth { get; set; }

        int ColumnDebugValueWidth { get; set; }

        int ColumnCommentWidth { get; set; }

        string GetDisplayName(IIdent ident);

        string GetComment(IIdent ident);

        Dictionary<int, ITEAbsolutInfoNode> GetSymAbsNodes();

        List<ITEAbsolutInfoNode> GetSymAbsDetailNodes(int visibleLineNumber);

        Dictionary<int, ITEAbsolutInfoNode> GetCommentNodes();

        List<ITEAbsolutInfoNode> GetCommentDetailNodes(int visibleLineNumber);

        List<ITEDebugElement> GetDebugDetailNodesUnfiltered(int visibleLineNumber);

        void UpdateDisplaySettings();
    }
}
