/*
 * Decides whether a failsafe plus blocks download handler is needed and creates it through the
 * base class's factory. CanBuildLoadHandler requires objects to load and an F-CPU on the offline
 * target before calling CanHandleObjectsToLoad. That method checks in order: the plus download
 * description on a plus PLC, then the load type, then the injected IDownloadDeterminer's software
 * unit checks, and last each object to load. In the last step an object counts if it is an
 * F-block, or any block while the failsafe program is not compiled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.SwUnit;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories.Builders
{
    internal class PlusBlocksDownloadBuilder : DownloadBuilderBase
    {
        /// <summary>
        /// Supplies the software unit download checks that decide between compiling, declining and
        /// scanning the objects.
        /// </summary>
        private IDownloadDeterminer DownloadDeterminer { get; }

        public PlusBlocksDownloadBuilder(IClassifier classifier,
            ILoadServiceBLFactory downloadServiceBlFactory, IFailsafeBasicBlockLogic fBlockLogic,
            IDownloadDeterminer downloadDeterminer)
            : base(classifier, downloadServiceBlFactory, fBlockLogic)
        {
            DownloadDeterminer =
                downloadDeterminer ?? throw new System.ArgumentNullException(nameof(downloadDeterminer));
        }

        public override bool CanBuildLoadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers,
            ILoadServiceData loadServiceData)
        {
            ILoadServiceOfflineTargetData offlineTargetData = loadServiceData.LoadServiceOfflineTargetData;
            // Each of these conditions declines the load before any block is examined. The
            // relation override returns false, so only the count and F-CPU presence matter here.
            if (loadServiceData.FLoadData.ObjectsToLoad.Count == 0 ||
                !offlineTargetData.HasFCpu ||
                HasIncompatibleRelationToExistingLoadHandler(existingLoadHandlers,
                    loadServiceData.LoadConnection.OfflineTarget))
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
            return LoadServiceBlFactory.CreateFailsafePlusBlocksDownload(loadServiceData);
        }

        protected override bool CanHandleObjectsToLoad(ILoadServiceData loadServiceData)
        {
            if (IecplUtilitiesWrapper.GetInstance().IsPlusPLC(loadServiceData.LoadConnection.OfflineTarget))
            {
                // On a plus PLC with a description, the description alone decides. Without a
                // description, evaluation continues below even on a plus PLC.
                if (loadServiceData.FailsafeLoadDescription.PlusDownloadDescription != null)
                {
                    return HasFPlusSwItemToLoad(loadServiceData.FailsafeLoadDescription.PlusDownloadDescription);
                }
            }

            // Only the "FAILSAFEOBJECTS" and "PLUSBLOCK" load types go on. Equals is called on
            // loadType, so it must not be null.
            if (!IsFailsafePlusSwLoadType(loadServiceData.FLoadData.LoadData.LoadType))
            {
                return false;
            }

            // A unit download that includes the safety host is accepted only when the failsafe
            // program still needs compiling.
            if (DownloadDeterminer.IsSafetySwUnitDownload(loadServiceData))
            {
                return CheckFProgramNeedsCompile(loadServiceData);
            }

            // A unit download without the safety host is always declined here.
            if (DownloadDeterminer.IsSwUnitDownload(loadServiceData))
            {
                return false;
            }
            // The compile state is read at most once, and only when some block is not an F-block.
            // The false flag makes the Lazy non-thread-safe; it is used only within the Any call
            // below.
            Lazy<bool> fProgramNeedsCompile =
                new Lazy<bool>(() => CheckFProgramNeedsCompile(loadServiceData), false);

            return loadServiceData.FLoadData.ObjectsToLoad.Any(
                objectToLoad => CanHandleObjectToLoad(objectToLoad, fProgramNeedsCompile));
        }

        private bool IsFailsafePlusSwLoadType(string loadType)
        {
            return loadType.Equals("FAILSAFEOBJECTS") || loadType.Equals("PLUSBLOCK");
        }

        private bool CanHandleObjectToLoad(ICoreObject loadableObject, Lazy<bool> fProgramNeedsCompile)
        {
            var iecplUtilitiesWrapper = IecplUtilitiesWrapper.GetInstance();
            // A block in plus PLC or SD card scope qualifies if it is an F-block, or if the
            // failsafe program needs compiling. For example, a standard block with a compiled
            // failsafe program is rejected.
            if (FBlockLogic.IsBlock(loadableObject) && (iecplUtilitiesWrapper.IsPlusPLC(loadableObject) ||
                                                        iecplUtilitiesWrapper.IsScopeSDCard(loadableObject)) &&
                (FBlockLogic.IsFBlock(loadableObject) || fProgramNeedsCompile.Value))
            {
                return true;
            }

            return false;
        }

        protected override bool HasIncompatibleRelationToExistingLoadHandler(
            IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ICoreObject offlineDevice)
        {
            return false;
        }

        private bool CheckFProgramNeedsCompile(ILoadServiceData loadServiceData)
        {
            var onlineTargetData = loadServiceData.LoadServiceOfflineTargetData;
            // Without an F-CPU the result is false. With one, it is true when the failsafe program
            // is not marked compiled.
            return onlineTargetData.HasFCpu &&
                   !onlineTargetData.FCpu.FailsafeProgram.Compiled;
        }

        private bool HasFPlusSwItemToLoad(IPlusDownloadDescription plusDownloadDescription)
        {
            foreach (var downloadItem in plusDownloadDescription.LoadItems)
            {
                // NoAction, Selected and CompileOnly items are ignored. The first item whose
                // offline object is an F-block makes the result true.
                if (downloadItem.Action != PlusDownloadAction.NoAction &&
                    downloadItem.Action != PlusDownloadAction.Selected &&
                    downloadItem.Action != PlusDownloadAction.CompileOnly)
                {
                    var offlineItem = plusDownloadDescription.GetOfflineItem(downloadItem.Id);
                    if ((offlineItem != null) && FBlockLogic.IsFBlock(offlineItem))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
