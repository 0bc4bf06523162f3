/*
 * Builds the extra shared-device frames for one I/O controller. Each qualifying frame, plus each
 * qualifying subframe of a data-from-provider frame, is copied once per AR. Every AR gets its own
 * station number, counting up from 4096. The copies are then given fresh FrameIDs above the
 * controller's highest existing FrameID. CreateAdditionalSharedFrames drives the flow: it gathers
 * candidates with GetDfpFramesToMultiply and the filter, builds the station number map, hands both
 * to MultiplyFrames and numbers what comes back.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System.Linq;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNFrameData;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.PnFrameGeneration
{
    /// <summary>
    /// Class that provides methods to create shared device frames for a given (I/O) controller instance
    /// </summary>
    internal static class SharedDeviceFrame
    {
        /// <summary>
        /// First station number given to a shared copy; numbers count up from here across all
        /// stations within one call.
        /// </summary>
        private const int s_SharedDeviceStationNumberBase = 4096;

        /// <summary>
        /// Returns only the new frames, ordered by station number and then FrameDirection; the
        /// input list is read but not extended. A null list throws ArgumentNullException.
        /// </summary>
        public static List<IPnFrameData> CreateAdditionalSharedFrames(List<IPnFrameData> frameDataListOfController)
        {
            if (frameDataListOfController == null)
            {
                throw new ArgumentNullException("frameDataListOfController");
            }

            // Candidates are frames with at least one AR that are of type 3 or have a submodule
            // not assigned to this controller; the list holds the same objects, not copies.
            List<IPnFrameData> shallowCopyOfFrameDataList =
                frameDataListOfController.Where(q => q.NumberOfARs > 0 && (q.FrameType == 3 || q.HasNotAssignedSubmodule))
                    .ToList();

            // special treatment of DataFromProviderFrames (DFP)
            List<IPnFrameData> dfpFramesToMultiply = GetDfpFramesToMultiply(frameDataListOfController);
            // Subframe clones are appended after the filtered frames so they receive station
            // numbers and copies like any other candidate.
            shallowCopyOfFrameDataList.AddRange(dfpFramesToMultiply);

            int nextStationNumberBase = s_SharedDeviceStationNumberBase;

            // Distinct keeps one entry per station and AR count, so frames of the same station in
            // both directions share one array. If one station has two different AR counts,
            // ToDictionary throws ArgumentException. Example: station 3 with 2 ARs and station 7
            // with 1 AR map to {4096, 4097} and {4098}, in ascending station order.
            var result =
                shallowCopyOfFrameDataList
                .OrderBy(p => p.StationNumber)
                .Select(q => new { StationNumber = q.StationNumber, NumberOfARs = q.NumberOfARs })
                .Distinct()
                .ToDictionary(p => p.StationNumber, q =>
                {
                    int[] stationNumbers = new int[q.NumberOfARs];
                    for (uint i = 0; i < q.NumberOfARs; i++)
                    {
                        stationNumbers[i] = nextStationNumberBase++;
                    }

                    return stationNumbers;
                });

            // Copy i of a frame takes element i of its station's array, so the input and output
            // copies for the same AR carry the same new station number.
            IList<IPnFrameData> listAdditionalSharedFramesOfController = MultiplyFrames(shallowCopyOfFrameDataList, result);

            // determine next free FrameId
            long maximumFrameID = 0;
            // Max is only called when copies exist, which implies the input list is non-empty; Max
            // on an empty list would throw InvalidOperationException.
            if (listAdditionalSharedFramesOfController.Count > 0)
            {
                // Example: if the highest existing FrameID is 250, the new frames get 1250, 1251,
                // and so on, in the sorted order below.
                maximumFrameID = frameDataListOfController.Max(p => p.FrameID) + 1000;
            }

            // create additional frameDatas
            List<IPnFrameData> result1 =
                listAdditionalSharedFramesOfController
                     .OrderBy(p => p.StationNumber).ThenBy(q => q.FrameDirection)
                     .ToList();

            // The IDs are written into the new objects, so the returned frames already carry them.
            foreach (IPnFrameData item in result1)
            {
                item.FrameID = maximumFrameID++;
            }

            return result1;
        }

        private static IList<IPnFrameData> MultiplyFrames(IList<IPnFrameData> framesToMultiply, IDictionary<int, int[]> sharedStationNumbers)
        {
            IList<IPnFrameData> framesToAttach = new List<IPnFrameData>();
            // The foreach casts each element to PnFrameData, so any other IPnFrameData
            // implementation causes an InvalidCastException.
            foreach (PnFrameData frameData in framesToMultiply)
            {
                for (uint i = 0; i < frameData.NumberOfARs; i++)
                {
                    // Type 3 copies keep the source data length; for other types, the first copy
                    // uses SharedDataLength when it is positive, and every later copy uses 40.
                    // Example: SharedDataLength 12 with 3 ARs gives lengths 12, 40, 40.
                    var newFrameData =
                        new PnFrameData(frameData)
                        {
                            // Set length. For internal shared frames the IOCR data lengths are important. 
                            // For all other shared frames it is always 40 bytes.
                            DataLength = frameData.FrameType == 3
                                            ? frameData.DataLength
                                            : frameData.SharedDataLength > 0 && i == 0
                                                  ? frameData.SharedDataLength
                                                  : 40,
                            FrameType = 5,
                            FrameClass = 1,
                            IoSyncRole = 0, // Therefore IOSyncRotle is set to '0'
                            HasUsingData = true, // these are shared frames => there need to be using data
                            StationNumber = sharedStationNumbers[frameData.StationNumber][i],
                        };

                    framesToAttach.Add(newFrameData);
                }
            }

            return framesToAttach;
        }

        /// <summary>
        /// Turns subframes of data-from-provider frames into stand-alone frames. Each clone takes
        /// its timing and position data from the parent frame, but its station number, AR count and
        /// shared data length from the subframe.
        /// </summary>
        private static List<IPnFrameData> GetDfpFramesToMultiply(List<IPnFrameData> frameDataListOfController)
        {
            var result = new List<IPnFrameData>();

            foreach (var frameData in frameDataListOfController)
            {
                var dfpFrame = frameData as PnDfpFrameData;

                if (dfpFrame != null)
                {
                    foreach (var subframeMapping in dfpFrame.Subframes)
                    {
                        var subFrame = subframeMapping.Value as PnSubframeData;

                        // A subframe is only taken when it has ARs and its parent frame has a
                        // submodule not assigned to this controller; subframe values of other
                        // types are skipped.
                        if (subFrame != null && subFrame.NumberOfARs > 0 && dfpFrame.HasNotAssignedSubmodule)
                        {
                            IPnFrameData frameClone = new PnFrameData(subFrame.CoreId)
                            {
                                ControllerLocalPhase = dfpFrame.ControllerLocalPhase,
                                ControllerLocalReductionRatio = dfpFrame.ControllerLocalReductionRatio,
                                DataHoldFactor = dfpFrame.DataHoldFactor,
                                DeviceLocalPhase = dfpFrame.DeviceLocalPhase,
                                DeviceLocalReductionRatio = dfpFrame.DeviceLocalReductionRatio,
                                SharedDataLength = subFrame.SharedDataLength,
                                FixedPhaseNumber = dfpFrame.FixedPhaseNumber,
                                FrameDirection = dfpFrame.FrameDirection,
                                FrameMultiplier = dfpFrame.FrameMultiplier,
                                HasUsingData = dfpFrame.HasUsingData,
                                MinAutomaticUnsyncUpdateTime = dfpFrame.MinAutomaticUnsyncUpdateTime,
                                MinFrameIntervall = dfpFrame.MinFrameIntervall,
                                PossibleReductionRatios = dfpFrame.PossibleReductionRatios,
                                ProxyNumber = dfpFrame.ProxyNumber,
                                MinAutomaticUnsyncRR = dfpFrame.MinAutomaticUnsyncUpdateTime,
                                SendClockFactor = dfpFrame.SendClockFactor,
                                Sequence = dfpFrame.Sequence,
                                SuppRRPow = dfpFrame.SuppRRPow,
                                SuppRRNonPow = dfpFrame.SuppRRNonPow,
                                SuppSendClockFactors = dfpFrame.SuppSendClockFactors,
                                UpdateTimeMode = dfpFrame.UpdateTimeMode,
                                StationNumber = subFrame.StationNumber,
                                SlotNumber = dfpFrame.SlotNumber,
                                SubSlotNumber = dfpFrame.SubSlotNumber,
                                WatchdogFactor = dfpFrame.WatchdogFactor,
                                HasNotAssignedSubmodule = dfpFrame.HasNotAssignedSubmodule,
                                NumberOfARs = subFrame.NumberOfARs,
                            };

                            result.Add(frameClone);
                        }
                    }
                }
            }

            return result;
        }
    }
}
