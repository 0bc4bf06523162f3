using System;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Wrapper interface for failsafe objects in master copies
  /// Normal failsafe blocks (e.g. Safety FBs) are not wrapped, but are just part of the CPU hierarchy
  /// This class was introduced because there are normal (unprotected) and protected masterplants.
  /// Creating master plants via drag and drop is possible in both versions.
  /// A user may create an unprotected master copy that contains failsafe objects and upload this unprotected master copy to a protected master copy.
  /// </summary>
  public interface IFLibraryObject : IFObject, IDisposable
  {
    /// <summary>
    /// Whether this object counts as failsafe is decided by the determiner that is passed in.
    /// </summary>
    bool IsFailsafeLibraryObject(IMasterCopyFailsafeDeterminer masterCopyFailsafeDeterminer);
  }
}
