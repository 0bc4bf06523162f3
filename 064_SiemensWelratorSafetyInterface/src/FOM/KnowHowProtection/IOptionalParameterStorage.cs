using System;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection
{
  /// <summary>
  /// Storing logic around the usages of optional parameter
  /// </summary>
  public interface IOptionalParameterStorage : IEquatable<IOptionalParameterStorage>
  {
    /// <summary>
    /// Gets the usage of the access
    /// </summary>
    OptionalParameterType ParameterType { get; }
    
    /// <summary>
    /// Gets the <see cref="IOptionalParameter.IdentRefId"/>.
    /// </summary>
    int IdentRefId { get; }
    
    /// <summary>
    /// Gets the <see cref="IOptionalParameter.DefaultValue"/>.
    /// </summary>
    string DefaultValue { get; }

    /// <summary>
    /// Gets the <see cref="IOptionalParameter.NetworkIdOfUsage"/>.
    /// </summary>
    int NetworkIdOfUsage { get; }

    /// <summary>
    /// Gets the <see cref="IOptionalParameter.XRefNetIdOfCall"/>.
    /// </summary>
    public int XRefNetIdOfCall { get; } 
    
    /// <summary>
    /// Gets the <see cref="IOptionalParameter.XRefUIdOfCall"/>.
    /// </summary>
    public int XRefUIdOfCall { get; }
  }
}
