/*
 * Open mode provider that always reports an editable mode: the current mode and the single
 * available mode are new OpenEditable instances, added event handlers are not stored, and Dispose
 * does nothing.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.OpenModeProvider
{
  public sealed class NullEditorOpenModeProvider : IEditorOpenModeProvider, IOpenModeProvider, IDisposable
  {
    public IEnumerable<IOpenMode> GetAvailableOpenModes()
    {
      yield return (IOpenMode) new OpenEditable();
    }

    /// <summary>
    /// Handlers are not kept, so this event is never raised.
    /// </summary>
    public event EventHandler OpenModeChanged
    {
      add
      {
      }
      remove
      {
      }
    }

    public IOpenMode GetOpenMode()
    {
      return (IOpenMode) new OpenEditable();
    }

    public void Dispose()
    {
    }
  }
}
