/*
 * Builds the F-block extension supplement, registered under IFBlockExtension with IBlockExtension
 * as its base interface. It accepts only creation data whose block is an IFBlock and wraps that
 * block's functional data.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
	internal class FBlockExtensionBuilder : BlockExtensionBuilderBase
	{
		public override IEnumerable<Type> BaseInterfaceTypes
		{
			get
			{
				return new Type[1]
				{
					typeof(IBlockExtension)
				};
			}
		}

		public override IEnumerable<Type> InterfaceTypes
		{
			get
			{
				return new Type[1]
				{
					typeof(IFBlockExtension)
				};
			}
		}

		public FBlockExtensionBuilder(FBlockExtensionBuilderData builderData)
			: base(builderData)
		{
		}

		protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
		{
			return new FBlockExtension(CreateFunctionalBlockData(buildInfo));
		}

		protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
		{
			if (buildInfo == null)
			{
				throw new ArgumentNullException("buildInfo");
			}
			// Restricting to F-blocks matches the IFBlock cast in CreateFunctionalBlockData, which
			// CreateInstance uses and which throws for any other block.
			return buildInfo.IsFBlock;
		}
	}
}
