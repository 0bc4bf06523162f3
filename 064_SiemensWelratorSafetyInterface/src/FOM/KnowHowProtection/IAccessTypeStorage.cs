using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System;

namespace Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection
{
  /// <summary>
  /// Storing logic around the access type to a failsafe block
  /// </summary>
  public interface IAccessTypeStorage : IEquatable<IAccessTypeStorage>
  {
    /// <summary>
    /// See <see cref="IPlainGlobalAccess.AccessType"/>.
    /// </summary>
    AccessType AccessType { get; }

    /// <summary>
    /// See <see cref="IChannelAccess.ChannelNumber"/>.
    /// </summary>
    uint ChannelNumber { get; }

    /// <summary>
    /// See <see cref="IChannelAccess.ChannelBitStartAddress"/>.
    /// </summary>
    uint ChannelBitStartAddress { get; }

    /// <summary>
    /// See <see cref="IChannelAccess.ChannelHasQualifiers"/>.
    /// </summary>
    bool ChannelHasQualifiers { get; }

    /// <summary>
    /// See <see cref="IModuleAccess.ModuleId"/>.
    /// </summary>
    string ModuleId { get; }

    /// <summary>
    /// See <see cref="IModuleAccess.ModuleBitStartAddress"/>.
    /// </summary>
    uint ModuleBitStartAddress { get; }

    /// <summary>
    /// See <see cref="IPlainGlobalAccess.Direction"/>.
    /// </summary>
    Direction Direction { get; }

    /// <summary>
    /// See <see cref="IChannelAccess.ProfisafeDataType"/>.
    /// </summary>
    ProfisafeDataType DataType { get; }

    /// <summary>
    /// See <see cref="IChannelAccess.QualifierAccess"/>.
    /// </summary>
    bool QualifierAccess { get; }
  }
}
