/*
 * Registers the supplement that gives offline blocks an IPersistedSignatureDescriptorDeterminer.
 * All dependencies, including the flag for building inside the system library, go unchanged to the
 * shared base builder. The base builder's CreatePersistedSignatureDescriptorDeterminer produces
 * the actual object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.FOM.Builder
{
  internal class PersistedSignatureDescriptorDeterminerBuilder : SignatureDescriptorDeterminerBuilderBase
  {
    internal PersistedSignatureDescriptorDeterminerBuilder(Func<IFailsafeDevSetting> failsafeFailsafeDevSetting, Func<IStringFactory> stringFactory, Func<IFailsafeBSignatureFactory> failsafeBSignatureFactory, Func<IQualifierIdentifierFactory> qualifierIdentifierFactory, Func<ICorePersistence> corePersistence, bool isInsideCreateSyslib)
      : base(failsafeFailsafeDevSetting, stringFactory, failsafeBSignatureFactory, qualifierIdentifierFactory, corePersistence, isInsideCreateSyslib)
    {
    }

    public override IEnumerable<System.Type> InterfaceTypes => new System.Type[1]
    {
      typeof (IPersistedSignatureDescriptorDeterminer)
    };

    /// <summary>
    /// Only offline block objects qualify. CreateInstance relies on this check for its unchecked
    /// cast.
    /// </summary>
    protected override bool CanBuildConcrete(IFObject fobject, object buildInfo) => fobject is IOfflineBlockBase;

    protected override IFSupplementObject CreateInstance(
      IFObject fobject,
      object buildInfo)
    {
      // The cast throws InvalidCastException if CreateInstance is reached for an object that
      // failed CanBuildConcrete.
      return this.CreatePersistedSignatureDescriptorDeterminer((IOfflineBlockBase) fobject);
    }

    /// <summary>
    /// Declares no base interfaces, so this supplement depends on no other supplement types.
    /// </summary>
    public override IEnumerable<System.Type> BaseInterfaceTypes => Enumerable.Empty<System.Type>();
  }
}
