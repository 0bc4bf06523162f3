using Siemens.Automation.ObjectFrame;
using System;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
  /// <summary>
  /// Data arguments type for the NewTOControlResult event.
  /// </summary>
  public class NewTOControlEventArgs : EventArgs
  {
    /// <summary>
    /// NewTOControlResult is assigned to itself, so it always keeps its default value.
    /// </summary>
    public NewTOControlEventArgs(ICoreObject technologicalObject, bool doOpenEditor)
    {
      this.TechnologicalObject = technologicalObject;
      this.DoOpenEditor = doOpenEditor;
      this.NewTOControlResult = NewTOControlResult;
    }

    /// <summary>
    /// Gets the dialog result provided by this control.
    /// </summary>
    public DialogResult NewTOControlResult { get; private set; }
    /// <summary>
    /// Returns, if editor was opened.
    /// </summary>
    public bool DoOpenEditor { get; private set; }
    /// <summary>
    /// Returns, created technological object.
    /// </summary>
    public ICoreObject TechnologicalObject { get; private set; }
  }
}
