using System;
using System.Collections.Generic;
using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.Lang.Toolbox.Tia.FrameApplication
{
  /// <summary>
  /// The EditorInstanceManager provides the service to check is an instance of and editor has already been opened.
  /// </summary>
  public class EditorInstanceManager<T>
  {
    /// <summary/>
    public void RegisterInstance(T editorObject, IEditorFrame editorFrame)
    {
      if (editorObject == null)
      {
        throw new ArgumentNullException(nameof(editorObject));
      }

      if (editorFrame == null)
      {
        throw new ArgumentNullException(nameof(editorFrame));
      }

      // The handler is attached before the adds; if an add throws for a duplicate, the handler
      // stays attached to that frame.
      editorFrame.Closed += EditorFrame_Closed;

      // Remark: In case this method is called multiple times with the same el object and different editors, the dictionary would throw an exception when adding ...
      m_EditorFrames.Add(editorObject, editorFrame);
      // Instance names must be unique; a second frame with the same InstanceName throws here after
      // the first dictionary was already updated.
      m_EditorObjects.Add(editorFrame.InstanceName, editorObject);
    }

    /// <summary/>
    public bool TryGetEditorFrame(T editorObject, out IEditorFrame editorFrame)
    {
      return m_EditorFrames.TryGetValue(editorObject, out editorFrame);
    }

    private void EditorFrame_Closed(object sender, EventArgs e)
    {
      if (sender is IEditorFrame editorFrame)
      {
        // Detaches first so one frame cannot remove entries twice.
        editorFrame.Closed -= EditorFrame_Closed;

        if (m_EditorObjects.TryGetValue(editorFrame.InstanceName, out T editorObject))
        {
          m_EditorFrames.Remove(editorObject);
          m_EditorObjects.Remove(editorFrame.InstanceName);

          // This manager disposes the editor object when its frame closes, so callers must not use
          // it after that.
          if (editorObject is IDisposable disposableEditorObject)
          {
            disposableEditorObject.Dispose();
          }
        }
      }
    }

    private readonly Dictionary<T, IEditorFrame> m_EditorFrames = new Dictionary<T, IEditorFrame>();
    private readonly Dictionary<string, T> m_EditorObjects = new Dictionary<string, T>();
  }
}
