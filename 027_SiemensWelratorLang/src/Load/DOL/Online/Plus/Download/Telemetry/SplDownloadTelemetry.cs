/*
 * Builds one download telemetry record and writes it to an event source. LogDownloadEvent does
 * nothing unless both the static IsEventSourceEnabled switch and the injected source are enabled.
 * Otherwise CreateDownloadInfo fills in the command, RUN or STOP, and the PLC family, id and type
 * from the target info. AddBlockSpecificInfo then selects offline objects according to the
 * download command and resolves each one to a block. It keeps only distinct OBs, and HandleOB adds
 * motion-control attributes for three OB kinds. The static switch is shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.CoreCollection;
using Siemens.Automation.ObjectFrame.CoreCollection.Factory;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Extensions;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01.Data;
using Siemens.Welrator.Lang.Loader.AsomWriter;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Telemetry.DOLInternal;
using Siemens.Welrator.Lang.Telemetry.DOLInternal.Data;
using Siemens.Welrator.Lang.Toolbox.Tia.Resources.Infrastructure;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Telemetry
{
    internal class SplDownloadTelemetry
    {
        /// <summary>
        ///     Indicates whether the Source is enabled or not.
        /// </summary>
        public static bool IsEventSourceEnabled { get; set; } = true;

        /// <summary>
        /// Never null after construction, because the constructor throws ArgumentNullException on a
        /// null source.
        /// </summary>
        private ICommonSplTelemetryEventSource SplEventSource { get; set; }

        internal SplDownloadTelemetry(ICommonSplTelemetryEventSource eventSource)
        {
            SplEventSource = eventSource ?? throw new ArgumentNullException(nameof(eventSource));
        }

        public void LogDownloadEvent(IPlusLoadContext context)
        {
            // The record is built only when both switches are on, so a disabled source costs no
            // model lookups.
            if (!IsEventSourceEnabled || !SplEventSource.IsEnabled())
            {
                return;
            }

            SplDownloadInfo downloadInfo = CreateDownloadInfo(context);
            SplEventSource.WriteTelemetry(SplTelemetryEvents.Download, downloadInfo);
        }

        private static SplDownloadInfo CreateDownloadInfo(IPlusLoadContext context)
        {
            ITargetInfoContainer targetInfoContainer = ((IIecplTargetFacade)IecplUtilitiesFacade.Instance).GetTargetInfo(context.LoadConnection.OfflineTarget);
            // RUN is reported only when the CPU is in run and the download does not require stop.
            // A running CPU with a stop-requiring download is reported as STOP.
            bool operatingModeRun = context.CPUinRun && !context.LoadContextData.DownloadInStopRequired;

            // Falls back to "Undefined" when the controller has no IDeviceItemData attribute set.
            string plcType = targetInfoContainer.ControllerTarget.TryGetAttributeSet<IDeviceItemData>()?.InvariantTypeName ?? "Undefined";

            var downloadInfo = new SplDownloadInfo
            {
                Type = context.LoadContextData.Command.ToString(),
                OperatingMode = operatingModeRun ? "RUN" : "STOP",
                PLCFamily = targetInfoContainer?.PlcScope.ToString(),
                PLCId = targetInfoContainer.ControllerTarget.Id.ToString(),
                PLCType = plcType,
            };

            AddBlockSpecificInfo(ref downloadInfo, context);

            return downloadInfo;
        }

        private static void AddBlockSpecificInfo(ref SplDownloadInfo downloadInfo, IPlusLoadContext context)
        {
            // Several core objects can resolve to the same block, such as a block and event data
            // whose handler is that block. The set ensures each OB is reported once.
            var downloadedObjects = new HashSet<IIECPLObject>();

            foreach (ICoreObject coreObject in GetCoreObjectsToLoad(context.LoadContextData))
            {
                IIECPLObject downloadedObject = null;
                // Controller event data is not itself a block, so it is resolved through its
                // Handler link. This is done only when exactly one object is linked. With none or
                // several, the result stays null and the object is skipped.
                if (coreObject.IsTypeOf(typeof(ControllerEventData)))
                {
                    ICoreObjectCollection linkedObjects = coreObject.GetLinkedObjects(ControllerEventData.Handler);
                    if (linkedObjects != null && linkedObjects.Count == 1)
                    {
                        downloadedObject = linkedObjects[0].GetIECPLObject();
                    }
                }
                else
                {
                    downloadedObject = coreObject.GetIECPLObject();
                }

                // Null results, blocks already reported and blocks that are not OBs are all
                // skipped here.
                if (downloadedObjects.Contains(downloadedObject) || downloadedObject == null || downloadedObject.Blocktype != BlockClass.OB)
                {
                    continue;
                }

                downloadedObjects.Add(downloadedObject);

                HandleOB(ref downloadInfo, downloadedObject);
            }
        }

        /// <summary>
        /// An Initial download takes items that are offline-only or differ. An Incremental download
        /// also takes equal items. Unknown yields nothing, and any other command throws
        /// BlockLogicException.
        /// </summary>
        private static IEnumerable<ICoreObject> GetCoreObjectsToLoad(IPlusLoadContextData plusLoadContextData)
        {
            switch (plusLoadContextData.Command)
            {
                case PlusDownloadCommand.Initial:
                    return GetFilteredCoreObjects(IsOfflineOnlyOrDifferent, plusLoadContextData);
                case PlusDownloadCommand.Incremental:
                    return GetFilteredCoreObjects(IsOfflineOnlyOrDifferentOrEqual, plusLoadContextData);
                case PlusDownloadCommand.Unknown:
                    return Enumerable.Empty<ICoreObject>();
                default:
                    throw new BlockLogicException("unknown PlusDownload command");
            }
        }

        /// <summary>
        /// The query is lazy. It drops items whose action is Ignore, applies the command's
        /// condition, looks up each id in the offline model and discards ids with no offline
        /// object.
        /// </summary>
        private static IEnumerable<ICoreObject> GetFilteredCoreObjects(
            Func<IPlusDownloadItem, bool> condition,
            IPlusLoadContextData plusLoadContextData)
        {
            return plusLoadContextData.DownloadItems.Values
                .Where(block => block.Action != PlusDownloadAction.Ignore)
                .Where(condition)
                .Select(block => plusLoadContextData.OfflineModel.GetOfflineObject(block.Id))
                .Where(coreObject => coreObject != null);
        }

        private static bool IsOfflineOnlyOrDifferent(IPlusDownloadItem block)
        {
            return block.CompareState == PlusDownloadCompareState.OfflineOnly
                || block.CompareState == PlusDownloadCompareState.Differ;
        }

        private static bool IsOfflineOnlyOrDifferentOrEqual(IPlusDownloadItem block)
        {
            return IsOfflineOnlyOrDifferent(block) || block.CompareState == PlusDownloadCompareState.Equal;
        }

        /// <summary>
        /// The block number is read as an OBKind. Only the servo, IPO and axis cycle-time kinds add
        /// entries, and every other OB adds nothing.
        /// </summary>
        private static void HandleOB(ref SplDownloadInfo downloadInfo, IIECPLObject downloadedObject)
        {
            OBKind obNumber = (OBKind)downloadedObject.Number;
            switch (obNumber)
            {
                case OBKind.MC_ServoCycleTimeOB:
                    const string mcServoAttributeName = "OBCycleTimeInNs";
                    IPropertyAdapter propertyAdapter = downloadedObject.TryGetPropertyAdapter("PlcLanguages.BlockLogic.PlusCodeBlock.OBCycleTimeInNs");
                    // The pattern matches any non-null value. If the property adapter is missing
                    // or its value is null, no entry is added.
                    if (propertyAdapter?.PropertyValue is { } obCycleTimeInNs)
                    {
                        var obInfo = new SplDownloadInfoOb
                        {
                            Type = "MC_Servo",
                            Attribute = mcServoAttributeName,
                            Value = obCycleTimeInNs.ToString(),
                        };
                        downloadInfo.ObInfo.Add(obInfo);
                    }
                    break;
                case OBKind.MC_IpoCycleTimeOB:
                    IOBEventManager iEventManager = downloadedObject.GetLanguageService<IOBEventManager>();
                    if (iEventManager == null)
                    {
                        break;
                    }

                    // An IPO OB needs both an event manager and IPO event data. When either is
                    // missing, nothing is added. Otherwise two entries are added, formatted with
                    // the invariant culture. The cast to IPlusCodeBlock throws
                    // InvalidCastException if the object is not one.
                    IIpoEventData ipoEventData = iEventManager.GetEventData<IIpoEventData>((IPlusCodeBlock)downloadedObject, null);
                    if (ipoEventData == null)
                    {
                        break;
                    }

                    const string mcIpoTypeName = "MC_Interpolator";

                    var ipoInfoCamExec = new SplDownloadInfoOb
                    {
                        Type = mcIpoTypeName,
                        Attribute = nameof(IIpoEventData.CamExecutedOnCore),
                        Value = ipoEventData.CamExecutedOnCore.ToString(CultureInfo.InvariantCulture),
                    };
                    downloadInfo.ObInfo.Add(ipoInfoCamExec);

                    var ipoInfoRt = new SplDownloadInfoOb
                    {
                        Type = mcIpoTypeName,
                        Attribute = nameof(IIpoEventData.DistributeRealTimeCalculation),
                        Value = ipoEventData.DistributeRealTimeCalculation.ToString(CultureInfo.InvariantCulture),
                    };
                    downloadInfo.ObInfo.Add(ipoInfoRt);

                    break;
                case OBKind.MC_AxCycleTimeOB:
                    IOBEventManager eventManger = downloadedObject.GetLanguageService<IOBEventManager>();
                    if (eventManger != null)
                    {
                        // The look-ahead case follows the same pattern as the IPO case but adds a
                        // single ExecutedOnCore entry.
                        ILookAheadEventData lookAheadEventData = eventManger.GetEventData<ILookAheadEventData>((IPlusCodeBlock)downloadedObject, null);
                        if (lookAheadEventData != null)
                        {
                            var luInfo = new SplDownloadInfoOb
                            {
                                Type = "MC_Lookahead",
                                Attribute = nameof(ILookAheadEventData.ExecutedOnCore),
                                Value = lookAheadEventData.ExecutedOnCore.ToString(CultureInfo.InvariantCulture),
                            };
                            downloadInfo.ObInfo.Add(luInfo);
                        }
                    }

                    break;
                default:
                    break;
            }
        }
    }
}
