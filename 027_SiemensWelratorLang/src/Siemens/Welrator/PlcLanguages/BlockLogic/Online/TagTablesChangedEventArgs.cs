using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
  /// <summary>
  /// This is the class representing the EventArgs for the event TagTablesChanged
  /// </summary>
  internal sealed class TagTablesChangedEventArgs : EventArgs
  {
    /// <summary>
    /// Provides the changed tag tables
    /// </summary>
    internal IEnumerable<ChangedTagTable> TagTables { get; private set; }

    internal TagTablesChangedEventArgs(IEnumerable<ChangedTagTable> tagTables)
    {
      // A null collection is rejected so that handlers can always enumerate TagTables without a
      // null check.
      TagTables = tagTables ?? throw new ArgumentNullException("tagTables");
    }
  }
}
