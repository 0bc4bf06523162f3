/*
 * Decides whether a failsafe load gets the factory's classic Hwcn download handler, and creates
 * that handler through the injected factory. CanBuildLoadHandler rejects an empty object list and
 * then defers to CanHandleObjectsToLoad. That method scans the objects to load for one whose type
 * is LoadableHWConfigurationS7Data and whose scope is a classic PLC, a micro memory card or a
 * memory card.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using LoadableHWConfigurationS7Data = global::Siemens.Welrator.Lang.Model.Blocks.LoadableHWConfigurationS7Data;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
	internal class ClassicHwcnDownloadBuilder : DownloadBuilderBase
	{
		public ClassicHwcnDownloadBuilder(IClassifier classifier, ILoadServiceBLFactory downloadServiceBlFactory, IFailsafeBasicBlockLogic fBlockLogic) : base(classifier, downloadServiceBlFactory, fBlockLogic)
		{
		}

		public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ILoadServiceData loadServiceData)
		{
			// An empty ObjectsToLoad is refused before any scan; the relation check always returns
			// false here, so only the count can reject at this step.
			if (loadServiceData.FLoadData.ObjectsToLoad.Count == 0 || HasIncompatibleRelationToExistingLoadHandler(existingLoadHandlers, loadServiceData.LoadConnection.OfflineTarget))
			{
				return false;
			}
			if (CanHandleObjectsToLoad(loadServiceData))
			{
				return true;
			}
			return false;
		}

		public override IFailsafeDownloadBase CreateHandler(ILoadServiceData loadServiceData)
		{
			return LoadServiceBlFactory.CreateFailsafeClassicHwcnDownload(loadServiceData);
		}

		protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
		{
			// True once any object passes both tests; the type test runs first, so the utilities
			// wrapper is only asked about objects of the loadable hardware configuration type.
			return (from coreObject in loadServiceData.FLoadData.ObjectsToLoad
				where coreObject.GetObjectType().IsTypeOf(typeof(LoadableHWConfigurationS7Data)) && (IecplUtilitiesWrapper.GetInstance().IsClassicPLC(coreObject) || IecplUtilitiesWrapper.GetInstance().IsScopeMicroMemoryCard(coreObject) || IecplUtilitiesWrapper.GetInstance().IsScopeMemoryCard(coreObject))
				select coreObject).Any();
		}

		/// <summary>
		/// Always false, so existing load handlers never stop this builder.
		/// </summary>
		protected override bool HasIncompatibleRelationToExistingLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ICoreObject offlineDevice)
		{
			return false;
		}
	}
}
