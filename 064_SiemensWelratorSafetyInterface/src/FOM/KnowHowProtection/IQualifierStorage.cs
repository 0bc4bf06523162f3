using System;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;

/// <summary>
/// Storage for a part of a data reference (e.g. Channel0, whereas ErrDc.Channel0 would be the data member)
/// </summary>
public interface IQualifierStorage : IEquatable<IQualifierStorage>
{
  /// <summary>
  /// Gets or sets the identifier of the data member (e.g. Channel0).
  /// </summary>
  string Identifier { get; set; }
}
