/*
 * Builds EngineeringBlock supplements for the IEngineeringBlock interface.
 * TryCreateBuildInformation extracts the core object, asks the failsafe object factory for its
 * IOfflineBlockBase and wraps it in creation data. CanBuildConcrete accepts every object, and
 * CreateInstance then builds the EngineeringBlock from that data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interface.ReadOnly;
using Siemens.Welrator.Safety.Interface.Util;

namespace Siemens.Welrator.Safety.FPlugin.Library.Supplement
{
  internal class FEngineeringBlockBuilder : ConcreteSupplementBuilderBase<FEngineeringBlockCreationData>
  {
    /// <summary>
    /// Supplies the IOfflineBlockBase each EngineeringBlock forwards to.
    /// </summary>
    readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

    public FEngineeringBlockBuilder(IFailsafeObjectFactory failsafeObjectFactory)
    {
      m_FailsafeObjectFactory = failsafeObjectFactory;
    }

    /// <summary>
    /// The only interface this builder offers, and BaseInterfaceTypes adds none.
    /// </summary>
    public override IEnumerable<Type> InterfaceTypes => new[] { typeof(IEngineeringBlock) };

    protected override IFSupplementObject CreateInstance(IFObject fObject, FEngineeringBlockCreationData buildInfo)
    {
      if (buildInfo == null)
      {
        throw new ArgumentNullException(nameof(buildInfo));
      }

      // Pairs the failsafe object with the block base resolved in TryCreateBuildInformation.
      return new EngineeringBlock(fObject, buildInfo.BlockBase);
    }

    protected override Option<FEngineeringBlockCreationData> TryCreateBuildInformation(IFObject fobject)
    {
      if (fobject == null)
      {
        throw new ArgumentNullException(nameof(fobject));
      }

      var coreObject = fobject.ExtractEncapsulatedCoreObject();
      // Always returns Some. Any failure to resolve the block base comes from the factory call
      // itself, not from this method.
      return Option.Some(new FEngineeringBlockCreationData(m_FailsafeObjectFactory.Create<IOfflineBlockBase>(coreObject)));
    }

    protected override bool CanBuildConcrete(IFObject fObject, FEngineeringBlockCreationData buildInfo) => true;

    public override IEnumerable<Type> BaseInterfaceTypes => Enumerable.Empty<Type>();
  }
}
