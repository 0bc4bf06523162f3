using System;
using System.ComponentModel;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Represents event data of the F-System.
  /// </summary>
  [DigitalSignValidRange(MinimumVersion = 1_00_05_00)]
  public interface IFEventData : IFObject, IEquatable<IFObject>, IRelatedFObjects, INotifyPropertyChanged
  {
    /// <summary>
    /// These three values are signed only from version 1_00_05_00 onward, as the attribute on the
    /// interface states.
    /// </summary>
    int Phaseshift { get; set; }
    int Cycletime { get; set; }
    int Priority { get; set; }
  }
}
