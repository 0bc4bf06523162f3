using System;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

/// <summary>
///   Storage interface for a reference to a failsafe module for a peripheral access.
/// </summary>
public interface IFModuleReferenceStorage : IEquatable<IFModuleReferenceStorage>
{
  /// <summary>
  ///   Gets the object id of the failsafe module which is accessed by the peripheral access.
  /// </summary>
  string ObjectId { get; }
}
