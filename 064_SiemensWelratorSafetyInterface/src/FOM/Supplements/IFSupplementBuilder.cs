using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements
{
  /// <summary>
  /// The supplement builder used to create <see cref="IFSupplementObject"/>.
  /// </summary>
  public interface IFSupplementBuilder
  {
    /// <summary>
    /// Enumerates interface types.
    /// </summary>
    IEnumerable<Type> InterfaceTypes { get; }

    /// <summary>
    /// Builds a new supplement object corresponding to the given f-object.
    /// </summary>
    /// <param name="fobject">The f-object.</param>
    /// <returns>The supplement object.</returns>
    IFSupplementObject Build(IFObject fobject);
  }
}
