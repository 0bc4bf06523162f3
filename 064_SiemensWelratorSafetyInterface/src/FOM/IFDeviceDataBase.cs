using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Represents the device data base of the F-System.
  /// A device data base contains all F-CPUs (at the moment exactly one).
  /// The device data base is currently always part of the F-System.
  /// </summary>
  public interface IFDeviceDataBase : IFObject, IEquatable<IFObject>, IRelatedFObjects, INotifyPropertyChanged
  {
    /// <summary>
    /// Gets the name of the CPU in the project.
    /// </summary>
    ICoreObject S7ControllerTarget { get; }

    /// <summary>
    /// The summary above says there is currently exactly one F-CPU, but code should not rely on
    /// that count.
    /// </summary>
    IEnumerable<IFCpu> FCpus { get; }
  }
}
