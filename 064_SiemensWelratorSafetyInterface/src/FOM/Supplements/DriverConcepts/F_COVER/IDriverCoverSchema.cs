using System.Collections.Generic;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
  /// <summary>
  /// Interface for a failsafe driver cover schema.
  /// </summary>
  public interface IDriverCoverSchema : IDriverConceptSchema<ICoverModule>, IDriverCoverResolve
  {
    /// <summary>
    /// Module driver schemata mapped via the block instances.
    /// </summary>
    IEnumerable<IModuleDriverSchema> ModuleDriverSchemata { get; }

    /// <summary>
    /// The cover criteria of this schema.
    /// </summary>
    ICoverCriteria CoverCriteria { get; }

    /// <summary>
    /// All schemas to be used inside a driver cover, not containing the schemas for input or output used steering mechanism, i.e. the ID_out or ID_in schema.
    /// </summary>
    IEnumerable<IDriverConceptSchema<ICoverModule>> InnerSchemata { get; }

    /// <summary>
    /// All F-Blocks of the driver cover which contain CIP instances that need to be compiled.
    /// </summary>
    IEnumerable<ICompileInterfaceMember> AllMultiInstancesInOrderOfCallsNeeded { get; }

    /// <summary>
    /// The schema to be used inside a driver cover for a q analog convert / convert m instance.
    /// </summary>
    IQualifierConvertSchema QAnalogConvertSchema { get; }

    /// <summary>
    /// Whether this driver schema contains a q analog convert / convert m schema
    /// </summary>
    bool HasQAnalogConvertSchema { get; }

    /// <summary>
    /// The instances of all q analog convert / convert m schemas in this driver schema.
    /// </summary>
    IEnumerable<ICompileInterfaceMember> QAnalogConvertInstances { get; }

    /// <summary>
    /// The schema to be used inside a driver cover for a driver channel instance belonging
    /// to the channel with the given channel number in the UI in one direction.
    /// </summary>
    IQualifierConvertSchema GetQAnalogConvertSchemaFor(ICoverChannel coverChannel);

    /// <summary>
    /// The multi instance for a specific channel.
    /// </summary>
    IQualifierConvertInstance GetQAnalogConvertInstanceFor(ICoverChannelCriteria coverChannelCriteria);

    /// <summary>
    /// Correctly tries to use a channel driver of this schema.
    /// </summary>
    bool TryGetChannelDriverSchemaFor(uint coverChannelNumberOfDirection, out IChannelDriverSchema channelDriverSchema);

    /// <summary>
    /// The channel driver instances belonging to the channels in one direction in the UI.
    /// </summary>
    IEnumerable<ICompileInterfaceMember> GetAllChannelDriverInstancesFor(ProfisafeDataType psdt, Direction direction);

    /// <summary>
    /// Does a reverse lookup to find the correct <seealso cref="ICoverChannelCriteria" />-instance
    /// of the given multiInstanceMember.
    /// </summary>
    /// <param name="multiInstanceMember">
    /// The multiinstance member to find the correct <seealso cref="ICoverChannelCriteria" />-instance for.
    /// </param>
    /// <returns>
    /// The <seealso cref="ICoverChannelCriteria" />-object fitting the multiInstanceMember.
    /// </returns>
    ICoverChannelCriteria GetCoverChannelCriteriaFor(ICompileInterfaceMember multiInstanceMember);

    /// <summary>
    /// Has fully finished its interface part, is ready to have a call made referring to it.
    /// </summary>
    bool InterfaceFinished { get; }
  }
}
