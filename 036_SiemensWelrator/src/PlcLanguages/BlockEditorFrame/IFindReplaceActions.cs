/*
 * Declares find and replace for a graphical editor view. It searches first, last or next, replaces
 * the same way or all at once, and raises events when the search reaches the editor's start or
 * end. The interface is IDisposable, also raises Disposed, and holds a settable shared
 * FindReplaceDataContainerBase.
 */
using Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Automation.FrameApplication;
using System;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// provides functioality to support searching for terms in graphical editors
    /// </summary>
    public interface IFindReplaceActions : IDisposable
    {
        event EventHandler<FindReplaceEventArgs> EndOfEditorReached;
        event EventHandler<FindReplaceEventArgs> StartOfEditorReached;
        event EventHandler Disposed;
        event EventHandler FindReplaceOptionsChanged;

        FindReplaceDataContainerBase SharedFindReplaceDataContainerBase { get; set; }
        IView View { get; }
        int Index { get; } // see constants in FindReplaceDataContainerBase
        bool ReadOnly { get; }
        void FindNext(FindReplaceEventArgs arguments);
        void FindFirst(FindReplaceEventArgs arguments);
        void FindLast(FindReplaceEventArgs arguments);
        void ReplaceFirst(FindReplaceEventArgs arguments);
        void ReplaceLast(FindReplaceEventArgs arguments);
        void ReplaceNext(FindReplaceEventArgs arguments);
        /// <summary>
        /// Unlike the other actions, which return nothing, ReplaceAll returns an int.
        /// </summary>
        int ReplaceAll(FindReplaceEventArgs arguments);
    }
}
