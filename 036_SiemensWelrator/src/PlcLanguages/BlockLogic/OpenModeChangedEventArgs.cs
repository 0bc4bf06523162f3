/*
 * Immutable event data carrying an OpenMode and the InUpdateBL flag, both fixed in readonly fields
 * at construction.
 */
using System;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public sealed class OpenModeChangedEventArgs : EventArgs
  {
    readonly OpenMode m_OpenMode;
    readonly bool m_InUpdateBL;

    /// <summary>
    /// Callers passing only the mode get false for InUpdateBL.
    /// </summary>
    public OpenModeChangedEventArgs(OpenMode openMode, bool inUpdateBL = false)
    {
      m_OpenMode = openMode;
      m_InUpdateBL = inUpdateBL;
    }

    public OpenMode OpenMode
    {
      get { return m_OpenMode; }
    }

    public bool InUpdateBL
    {
      get { return m_InUpdateBL; }
    }
  }
}
