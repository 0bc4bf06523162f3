using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
  /// <summary>
  /// Event arguments used for firing the "PropertiesChanged" event of the VarLine property container
  /// </summary>
  internal class VarLinePropertyContainerEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="VarLinePropertyContainerEventArgs" /> class.
    /// </summary>
    /// <param name="propertiesToUpdate">Indicates the properties which are changed</param>
    public VarLinePropertyContainerEventArgs(IEnumerable<string> propertiesToUpdate)
    {
      // The sequence is stored as passed and is not copied.
      this.PropertiesToUpdate = propertiesToUpdate;
    }

    /// <summary>
    /// Gets the properties which are changed
    /// </summary>
    public IEnumerable<string> PropertiesToUpdate
    {
      get;
      private set;
    }
  }
}
