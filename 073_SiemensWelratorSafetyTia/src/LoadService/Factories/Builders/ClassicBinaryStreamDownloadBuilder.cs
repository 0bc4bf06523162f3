/*
 * Builds the failsafe load handler for binary stream loads, picked by the load data's load type
 * rather than by the objects to load. When CanBuildLoadHandler accepts, CreateHandler asks the
 * injected factory for the handler.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
	internal class ClassicBinaryStreamDownloadBuilder : DownloadBuilderBase
	{
		public ClassicBinaryStreamDownloadBuilder(IClassifier classifier, ILoadServiceBLFactory downloadServiceBlFactory, IFailsafeBasicBlockLogic fBlockLogic) : base(classifier, downloadServiceBlFactory, fBlockLogic)
		{
		}

		public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ILoadServiceData loadServiceData)
		{
			// Accepts only the two literal load types; the relation check here always returns
			// false, so its negation never blocks, and ObjectsToLoad is never inspected.
			return (loadServiceData.FLoadData.LoadData.LoadType == "S7USERPGR" || loadServiceData.FLoadData.LoadData.LoadType == "S7BACKUP") && !HasIncompatibleRelationToExistingLoadHandler(existingLoadHandlers, loadServiceData.LoadConnection.OfflineTarget);
		}

		public override IFailsafeDownloadBase CreateHandler(ILoadServiceData loadServiceData)
		{
			return LoadServiceBlFactory.CreateClassicBinaryStreamDownload(loadServiceData);
		}

		/// <summary>
		/// CanBuildLoadHandler in this class does not call this, so it has no effect on acceptance
		/// here.
		/// </summary>
		protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
		{
			return false;
		}

		protected override bool HasIncompatibleRelationToExistingLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ICoreObject offlineDevice)
		{
			return false;
		}
	}
}
