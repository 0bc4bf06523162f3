using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Target;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  public interface IMakeServiceItem
  {
    /// <summary>
    /// Gets or sets the Action of this <see cref="MakeServiceItem"/>.
    /// </summary>
    /// <value> action. </value>
    MakeAction Action { get; set; }

    /// <summary>
    /// Gets the <see cref="ICoreObject"/> of this <see cref="MakeServiceItem"/>.
    /// </summary>
    /// <value> core object. </value>
    ICoreObject CoreObject { get; }

    /// <summary>
    /// Gets all LogMessageIDs which are related to this item or its underlying ICoreObject
    /// </summary>
    IEnumerable<string> LogMessageIDs { get; }
  }

  /// <summary>
  /// Adds the dependency graph around an item: levels, callers, callees and recursion, for
  /// diagnostic views.
  /// </summary>
  public interface IMakeServiceItemForDebug : IMakeServiceItem
  {
    /// <summary>
    /// Gets the dependency level of the item.
    /// </summary>
    int DependencyLevel { get; }

    /// <summary>
    /// Gets the list of make service items the object is used by (one level up)
    /// </summary>
    IList<IMakeServiceItem> UsedBy { get; }

    /// <summary>
    /// Gets the list of make service items the object is using (one level down)
    /// </summary>
    IList<IMakeServiceItem> Uses { get; }

    /// <summary>
    /// Gets a value indicating whether Recursion has been detected when investigating the usage.
    /// </summary>
    bool RecursionDetected { get; }

    /// <summary>
    /// Gets a value indicating whether service item has users (in other words, another block calls it).
    ///   If the object is an awst (or any other generator), it's to check the owner object.
    /// </summary>
    bool HasUsers { get; }

    /// <summary>
    /// Gets a reference of the block from which this block has been generated. For example a AWST.
    /// </summary>
    IMakeServiceItemForDebug GeneratedFrom { get; }

    /// <summary>
    /// Gets the address of the <see cref="IMakeServiceItem"/>.
    /// </summary>
    /// <value> address. </value>
    string Address { get; }

    /// <summary>
    /// Gets the name of the <see cref="IMakeServiceItem"/>.
    /// </summary>
    /// <value> name. </value>
    string Name { get; }

    /// <summary>
    /// The flags that caused this item to be scheduled for build; None when no consistency check
    /// reported a change.
    /// </summary>
    ConsistencyCheckResult BuildReason { get; }
  }
}
