using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

/// <summary>
/// The driver instance is an override of <see cref="IDriverConceptInstance{ICoverModule}" />
/// </summary>
public interface IDriverCoverInstance : IDriverConceptInstance<ICoverModule>, IDriverCoverResolve
{
  /// <summary>
  /// Gets a single entity during runtime of the complex operand in the
  /// given driver instance.
  /// Wrapper for direct user access on plain languages.
  /// </summary>
  /// <param name="plainDataMemberName">
  /// Valid ProfisafeDataMember e.g. PII.In1_Channel1, Q_DO.Out1_Channel1
  /// </param>
  /// <param name="libraryKnowHowPlus">The knowgow protection data provider.</param>
  /// <returns>An object which corresponds to the result of an element access of a coded data member i.e. a "dot".</returns>
  ICompileInterfaceMember GetCodedProfisafeDataMemberForPlain(string plainDataMemberName,
    ILibraryKnowHowPlus libraryKnowHowPlus);

  /// <summary>
  /// The driver schema used by this instance.
  /// </summary>
  IDriverCoverSchema Schema { get; }

  /// <summary>
  /// A mapping from channel numbers to the corresponding covered channel instance.
  /// </summary>
  IDictionary<uint, ICoverChannel> GetCoverChannelsWithChannelNumbers { get; }

  /// <summary>
  /// Gets the corresponding channel instance for a given schema allowing to use its member function with its corresponding channel instances.
  /// </summary>
  /// <returns>The corresponding channel instance.</returns>
  ICoverChannelInstance GetCoverChannelInstanceFor(ICoverChannel coverChannel);

  /// <summary>
  /// The instances of the used channels.
  /// </summary>
  IEnumerable<ICompileInterfaceMember> ChannelInstances { get; }
}
