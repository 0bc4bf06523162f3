// Stands in for the host framework's Siemens.Automation.FrameApplication interface IEditorFrameGroup, as the PLC languages name it:
// the frames of one editor, opened (Show) and initialized together, with the editor's background logic and undo support.
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication.Undo;

namespace Siemens.Automation.FrameApplication
{
    public interface IEditorFrameGroup
    {
        /// <summary>Starts the initialization of the group; disposing the result ends it.</summary>
        IDisposable Init();

        void BeginInit();

        void EndInit();

        IEnumerable<T> GetFrames<T>();

        /// <summary>Opens the view in a frame of the group and returns its view frame.</summary>
        IFrame Show(string viewId, object payload);

        object Show(string viewId, object payload, IWorkingContext workingContext);

        /// <summary>Keeps the object for the editor's lifetime and disposes it with the editor.</summary>
        void RegisterEditorBackgroundLogic(object backgroundLogic);

        void RegisterUndoSupport(RegisterUndoSupportParams parameters);

        /// <summary>Registers the undo stack of the id, with the arguments (by name) its undo commands carry.</summary>
        void RegisterUndoSupport(string undoStackId, MultiLanguageString undoContextName, string commandId, System.Collections.IList commandObjects,
            IDictionary<string, string> arguments);
    }
}
