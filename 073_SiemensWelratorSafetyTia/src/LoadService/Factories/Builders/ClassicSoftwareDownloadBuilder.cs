/*
 * Decides whether a failsafe load gets the factory's classic software download handler, and
 * creates that handler through the injected factory. CanBuildLoadHandler rejects an empty object
 * list and otherwise defers to CanHandleObjectsToLoad. That method first checks the offline
 * target's CPU data, which can settle the answer. Only if it does not does the method scan the
 * objects for F-blocks with a classic PLC or memory card scope.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
	internal class ClassicSoftwareDownloadBuilder : DownloadBuilderBase
	{
		public ClassicSoftwareDownloadBuilder(IClassifier classifier, ILoadServiceBLFactory downloadServiceBlFactory, IFailsafeBasicBlockLogic fBlockLogic) : base(classifier, downloadServiceBlFactory, fBlockLogic)
		{
		}

		public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ILoadServiceData loadServiceData)
		{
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
			return LoadServiceBlFactory.CreateFailsafeClassicSoftwareDownload(loadServiceData);
		}

		protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
		{
			ILoadServiceOfflineTargetData loadServiceOfflineTargetData = loadServiceData.LoadServiceOfflineTargetData;
			// A failsafe CPU flagged IsPlus is refused outright, before any object is looked at.
			if (loadServiceOfflineTargetData.HasFCpu && loadServiceOfflineTargetData.CpuTypeInformation.IsPlus)
			{
				return false;
			}
			// A classic failsafe CPU with no runtime groups in its failsafe program is accepted
			// even if no object to load is an F-block.
			if (loadServiceOfflineTargetData.HasFCpu && loadServiceOfflineTargetData.CpuTypeInformation.IsClassic && loadServiceOfflineTargetData.FCpu.FailsafeProgram.Runtimegroups.Count() == 0)
			{
				return true;
			}
			IIecplUtilitiesWrapper iecplUtilitiesWrapper = IecplUtilitiesWrapper.GetInstance();
			// Otherwise an object qualifies only if FBlockLogic calls it an F-block and the
			// wrapper reports a classic PLC, micro memory card or memory card scope. For example,
			// a target without an F-CPU skips both checks above and is accepted if one F-block has
			// a memory card scope.
			return loadServiceData.FLoadData.ObjectsToLoad.Any(delegate(ICoreObject loadableObject)
			{
				bool result;
				if (FBlockLogic.IsFBlock(loadableObject))
				{
					result = (iecplUtilitiesWrapper.IsClassicPLC(loadableObject) || iecplUtilitiesWrapper.IsScopeMicroMemoryCard(loadableObject) || iecplUtilitiesWrapper.IsScopeMemoryCard(loadableObject));
				}
				else
				{
					result = false;
				}
				return result;
			});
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
