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
	/// <summary>
	/// Holds the fixed, read-only list of supplement builders. It supplies no object builders.
	/// </summary>
	internal class FunctionalFomPackage : IFomPackage
	{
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
			// One builder-data instance, with a new candidate finder and link logic, is shared by
			// all builders. fomTechnicalCoreObjectsBlFactory is not null-checked and goes only to
			// the last builder.
			FBlockExtensionBuilderData builderData = new FBlockExtensionBuilderData(failsafeObjectFactory, fomFunctionalObjectsBlFactory, fomCoreObjectsBlFactory, failsafeBlockIdentityStorage, additionalsFactory, new BlockCandidateFinder(), interfaceCommonFactory.CreatePlainCodedLinkLogic());
			List<IFSupplementBuilder> list = new List<IFSupplementBuilder>();
			// Registration order is the list order consumers see. The specific builders come
			// before the general extension builders, FBlockExtension and BlockExtension, which
			// accept broad sets of blocks.
			AddBuilder(list, new FCodedRtgComDbBuilder(builderData));
			AddBuilder(list, new FCodedSystemDbBuilder(builderData));
			AddBuilder(list, new FCodedSystemInstanceDbBuilder(builderData));
			AddBuilder(list, new FCodedSystemBlockBuilder(builderData));
			AddBuilder(list, new FCodedLibraryBlockBuilder(builderData));
			AddBuilder(list, new FCodedLogicBlockBuilder(builderData));
			AddBuilder(list, new FPlainLibraryBlockBuilder(builderData));
			AddBuilder(list, new FPlainRtgComDBBuilder(builderData));
			AddBuilder(list, new FPlainSourceBlockBuilder(builderData));
			AddBuilder(list, new FPlainLibrarySourceBlockBuilder(builderData));
			AddBuilder(list, new FPlainSourceDbBuilder(builderData));
			AddBuilder(list, new FPlainSourceInstanceDbBuilder(builderData));
			AddBuilder(list, new FPlainLogicBlockBuilder(builderData));
			AddBuilder(list, new FFrameLibraryBlockBuilder(builderData));
			AddBuilder(list, new FIoModuleDriverInstanceBuilder(builderData, supplementCachingFailsafeObjectFactory));
			AddBuilder(list, new FIoModuleDriverSchemaBuilder(builderData, supplementCachingFailsafeObjectFactory));
			AddBuilder(list, new FIoModuleLibDriverSchemaBuilder(builderData, supplementCachingFailsafeObjectFactory));
			AddBuilder(list, new FSystemInfoDbBuilder(builderData));
			AddBuilder(list, new CommunicationCoverSchemaBuilder(builderData));
			AddBuilder(list, new CommunicationCoverInstanceBuilder(builderData));
			AddBuilder(list, new FCpuComBlockBuilder(builderData));
			AddBuilder(list, new CpuCommunicationInstanceBuilder(builderData));
			AddBuilder(list, new FFrameLogicBlockBuilder(builderData));
			AddBuilder(list, new FBlockExtensionBuilder(builderData));
			AddBuilder(list, new StandardLibraryBlockExtensionBuilder(builderData));
			AddBuilder(list, new BlockExtensionBuilder(builderData));
			AddBuilder(list, new CpuSwUnitBuilder(fomTechnicalCoreObjectsBlFactory));
			// Read-only wrapper, so consumers cannot change the registrations after construction.
			m_Builders = list.AsReadOnly();
		}

		/// <summary>
		/// Throws ArgumentException if any interface type of the new builder is already produced by
		/// a registered builder. Each interface type therefore maps to exactly one builder. A clash
		/// found here stops construction of the whole package.
		/// </summary>
		private void AddBuilder(List<IFSupplementBuilder> builders, IFSupplementBuilder builder)
		{
			Type registeredType = builders.SelectMany((IFSupplementBuilder x) => x.InterfaceTypes).FirstOrDefault(delegate(Type type)
			{
				return builder.InterfaceTypes.Any((Type builderType) => builderType == type);
			});
			if (registeredType != null)
			{
				throw new ArgumentException(string.Format("Supplement Package: Builder with the given type {0} already registered. The offending builder is {1}.", registeredType, builder.GetType().Name));
			}
			builders.Add(builder);
		}
	}
}
