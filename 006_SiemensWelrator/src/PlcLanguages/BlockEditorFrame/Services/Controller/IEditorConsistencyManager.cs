/*
 * Internal contract that pairs a per-editor IsConsistent query with a ConsistencyChanged event
 * carrying EditorEventArgs.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    internal interface IEditorConsistencyManager
    {
        event EventHandler<EditorEventArgs> ConsistencyChanged;
        bool IsConsistent(IEditor editor);
    }
}
