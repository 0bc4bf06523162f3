using System.Collections.Generic;
using System;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection
{
  /// <summary>
  /// Storage for a context data member (e.g. Source.ErrDC, whereas ErrDC would be the data member)
  /// </summary>
  public interface IDataMemberStorage : IEquatable<IDataMemberStorage>
  {
    /// <summary>
    /// Gets the elements of the data member
    /// </summary>
    IEnumerable<IQualifierStorage> Elements { get; }

    /// <summary>
    /// Gets or sets the global block id
    /// </summary>
    string Block { get; set; }
  }
}
