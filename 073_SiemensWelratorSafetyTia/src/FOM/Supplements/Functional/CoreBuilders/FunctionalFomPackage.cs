/*
 * Assembles the functional package's list of supplement builders and exposes it; the package
 * contributes no object builders. The constructor checks its inputs, bundles them with a new block
 * candidate finder and a plain-coded link logic from the common factory into one shared builder
 * data object, and creates the builders from it. Each builder passes through AddBuilder, which
 * rejects one whose interface types overlap a builder already in the list, so such a setup error
 * surfaces when the package is constructed. The finished list is wrapped read-only in registration
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
	internal class FunctionalFomPackage : IFomPackage
	{
		/// <summary>
		/// Read-only view set once in the constructor; callers of SupplementBuilders cannot add or
		/// remove builders.
		/// </summary>
		private readonly IList<IFSupplementBuilder> m_Builders;

		public IEnumerable<IFSupplementBuilder> SupplementBuilders
		{
			get
			{
				return m_Builders;
			}
		}

		public IEnumerable<IFObjectBuilder<object>> FObjectBuilders
		{
			get
			{
				// Always empty: this package supplies supplement builders only.
				return Enumerable.Empty<IFObjectBuilder<object>>();
			}
		}

		public FunctionalFomPackage(IFomFunctionalObjectsBlFactory fomFunctionalObjectsBlFactory, IFomCoreObjectsBlFactory fomCoreObjectsBlFactory, IFailsafeBlockIdentityStorage failsafeBlockIdentityStorage, ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory, IAdditionalsFactory additionalsFactory, IFailsafeObjectFactory failsafeObjectFactory, IInterfaceCommonFactory interfaceCommonFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
		{
			if (fomFunctionalObjectsBlFactory == null)
			{
				throw new ArgumentNullException("fomFunctionalObjectsBlFactory");
			}
			if (fomCoreObjectsBlFactory == null)
			{
				throw new ArgumentNullException("fomCoreObjectsBlFactory");
			}
			if (failsafeBlockIdentityStorage == null)
			{
				throw new ArgumentNullException("failsafeBlockIdentityStorage");
			}
			if (supplementCachingFailsafeObjectFactory == null)
			{
				throw new ArgumentNullException("supplementCachingFailsafeObjectFactory");
			}
			if (additionalsFactory == null)
			{
				throw new ArgumentNullException("additionalsFactory");
			}
			if (failsafeObjectFactory == null)
			{
				throw new ArgumentNullException("failsafeObjectFactory");
			}
			if (interfaceCommonFactory == null)
			{
				throw new ArgumentNullException("interfaceCommonFactory");
			}
			// One builder data instance is shared by all builders that take it, so they all see
			// the same candidate finder and link logic objects.
			FBlockExtensionBuilderData builderData = new FBlockExtensionBuilderData(failsafeObjectFactory, fomFunctionalObjectsBlFactory, fomCoreObjectsBlFactory, failsafeBlockIdentityStorage, additionalsFactory, new BlockCandidateFinder(), interfaceCommonFactory.CreatePlainCodedLinkLogic());
			List<IFSupplementBuilder> builders = new List<IFSupplementBuilder>();
			AddBuilder(builders, new FCodedRtgComDbBuilder(builderData));
			AddBuilder(builders, new FCodedSystemDbBuilder(builderData));
			AddBuilder(builders, new FCodedSystemInstanceDbBuilder(builderData));
			AddBuilder(builders, new FCodedSystemBlockBuilder(builderData));
			AddBuilder(builders, new FCodedLibraryBlockBuilder(builderData));
			AddBuilder(builders, new FCodedLogicBlockBuilder(builderData));
			AddBuilder(builders, new FPlainLibraryBlockBuilder(builderData));
			AddBuilder(builders, new FPlainRtgComDBBuilder(builderData));
			AddBuilder(builders, new FPlainSourceBlockBuilder(builderData));
			AddBuilder(builders, new FPlainLibrarySourceBlockBuilder(builderData));
			AddBuilder(builders, new FPlainSourceDbBuilder(builderData));
			AddBuilder(builders, new FPlainSourceInstanceDbBuilder(builderData));
			AddBuilder(builders, new FPlainLogicBlockBuilder(builderData));
			AddBuilder(builders, new FFrameLibraryBlockBuilder(builderData));
			// Only the three I/O driver builders also receive the caching factory; the other
			// builders get the shared data alone, and CpuSwUnitBuilder gets only the technical
			// core factory.
			AddBuilder(builders, new FIoModuleDriverInstanceBuilder(builderData, supplementCachingFailsafeObjectFactory));
			AddBuilder(builders, new FIoModuleDriverSchemaBuilder(builderData, supplementCachingFailsafeObjectFactory));
			AddBuilder(builders, new FIoModuleLibDriverSchemaBuilder(builderData, supplementCachingFailsafeObjectFactory));
			AddBuilder(builders, new FSystemInfoDbBuilder(builderData));
			AddBuilder(builders, new CommunicationCoverSchemaBuilder(builderData));
			AddBuilder(builders, new CommunicationCoverInstanceBuilder(builderData));
			AddBuilder(builders, new FCpuComBlockBuilder(builderData));
			AddBuilder(builders, new CpuCommunicationInstanceBuilder(builderData));
			AddBuilder(builders, new FFrameLogicBlockBuilder(builderData));
			// FBlockExtensionBuilder and BlockExtensionBuilder can both be registered because the
			// duplicate check compares InterfaceTypes and ignores BaseInterfaceTypes:
			// FBlockExtensionBuilder lists IBlockExtension as a base type, BlockExtensionBuilder
			// lists it as an interface type.
			AddBuilder(builders, new FBlockExtensionBuilder(builderData));
			AddBuilder(builders, new StandardLibraryBlockExtensionBuilder(builderData));
			AddBuilder(builders, new BlockExtensionBuilder(builderData));
			AddBuilder(builders, new CpuSwUnitBuilder(fomTechnicalCoreObjectsBlFactory));
			m_Builders = builders.AsReadOnly();
		}

		private void AddBuilder(List<IFSupplementBuilder> builders, IFSupplementBuilder builder)
		{
			// Flattens the interface types of all builders registered so far and takes the first
			// one that the new builder also declares. Example: if an earlier builder declared
			// IFBlockExtension and the new one declares IFBlockExtension too, registeredType is
			// IFBlockExtension, and the exception names it together with the new builder's class
			// name.
			Type registeredType = builders.SelectMany((IFSupplementBuilder x) => x.InterfaceTypes).FirstOrDefault(delegate(Type type)
			{
				return builder.InterfaceTypes.Any((Type builderType) => builderType == type);
			});
			if (registeredType != null)
			{
				throw new ArgumentException(string.Format("Supplement Package: Builder with the given type {0} already registered. The offending builder is {1}.", registeredType, builder.GetType().Name));
			}
			// Reached only when no overlap was found, so each interface type in the list belongs
			// to at most one builder.
			builders.Add(builder);
		}
	}
}
