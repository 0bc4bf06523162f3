/*
 * Builds the plain block-extension supplement for any offline block that yields build information,
 * and registers it under IBlockExtension with no base interfaces. It reuses the base class's
 * build-info derivation, accepts every such block, and wraps the block together with the shared
 * additionals factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
	internal class BlockExtensionBuilder : BlockExtensionBuilderBase
	{
		public override IEnumerable<Type> BaseInterfaceTypes
		{
			get
			{
				return Enumerable.Empty<Type>();
			}
		}

		public override IEnumerable<Type> InterfaceTypes
		{
			get
			{
				return new Type[1]
				{
					typeof(IBlockExtension)
				};
			}
		}

		public BlockExtensionBuilder(FBlockExtensionBuilderData builderData)
			: base(builderData)
		{
		}

		protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
		{
			if (buildInfo == null)
			{
				throw new ArgumentNullException("buildInfo");
			}
			return new BlockExtension(buildInfo.Block, AdditionalsFactory);
		}

		/// <summary>
		/// Returns true unconditionally, so any build info the base class produced, whether for an
		/// F-block or not, qualifies here.
		/// </summary>
		protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
		{
			return true;
		}
	}
}
