using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier
{
  /// <summary>
  /// Holds the watch state of one call or parameter entry of a job; released by CleanUp of the
  /// owning supplier.
  /// </summary>
  internal class DebugValueCallParameterContainerSTLV12_0 : IDisposable
  {
    // ------------------------------ public properties -------------------------

    /// <summary>
    /// Call or parameter (which included 'actual parameter position' e.g.
    /// </summary>
    public UIdMeaning Meaning { get; set; }

    /// <summary>
    /// The unique identifier of the current call or parameter.
    /// </summary>
    public int UId { get; set; }

    ///<summary>
    /// Defines in what position a value / watch will be displayed (column)
    /// </summary>
    public int Position { get; set; }

    /// <summary>
    /// Internal debug value (index for FLITools)
    /// </summary>
    public IDictionary<object, IDebugValueRecalculateableV12_0> CalcDebugValue { get; private set; }

    /// <summary>
    /// Debug value as a simple struct for STL and LAD.
    /// Used to pass the debug value from the debug server to the Editor Widget.
    /// </summary>
    public IDebugValueSTX EditorDebugValue { get; set; }

    // ------------------------------ public methods ----------------------------

    /// <summary>
    /// Check if dictionary for calculated debug values is available yet and
    /// creates it if not.
    /// </summary>
    public void CheckCalcDebugValueDictionaryExists()
    {
      // Created lazily, so CalcDebugValue stays null until the first value is stored and Dispose
      // must accept null.
      if (CalcDebugValue == null)
        CalcDebugValue = new PEDictionary<object, IDebugValueRecalculateableV12_0>();
    }

    // ------------------------------ overrides ---------------------------------

    /// <summary>
    /// This is used for debug logging.
    /// </summary>
    public override string ToString()
    {
      // The type name in braces marks which container kind produced a log line.
      return string.Format("UId: {0}, Meaning: {1}, Position: {2}, {3}", UId, Meaning, Position, "{" + GetType().ToString() + "}");
    }

    #region IDisposable Members

    /// <summary>               
    /// Dispose not managed ressources in the subclass.  
    /// </summary>
    public void Dispose()
    {
      //  Clean up unmanaged jobs, if already done?  
      if (m_IsDisposed)
        return;

      // Call dispose-method from derived class
      Dispose(cleanManagedResources: true);

      // suppress clean-up because of IDisposable pattern                  
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Impelemnts the IDisposable Pattern for clean up.
    /// </summary>
    /// <param name="cleanManagedResources">if set to <c>true</c> [clean managed resources].</param>
    protected virtual void Dispose(bool cleanManagedResources)
    {
      // Clean up unmanaged jobs, if already done?                  
      if (m_IsDisposed)
        return;

      // Only values that implement IDisposable are disposed; the others are just dropped with the
      // dictionary.
      if (CalcDebugValue != null)
      {
        foreach (IDebugValueRecalculateableV12_0 idv in CalcDebugValue.Values)
        {
          if (idv is IDisposable)
            ((IDisposable)idv).Dispose();
        }

        CalcDebugValue = null;
      }

      // The editor value is disposed here as well, so the editor must not use it after the job is
      // cleaned up.
      if (EditorDebugValue != null)
      {
        if (EditorDebugValue is IDisposable)
          ((IDisposable)EditorDebugValue).Dispose();
        EditorDebugValue = null;
      }
      // Set last, so a second Dispose call returns at once and nothing is disposed twice.
      m_IsDisposed = true;
    }

    private bool m_IsDisposed;
    #endregion
  }
}
