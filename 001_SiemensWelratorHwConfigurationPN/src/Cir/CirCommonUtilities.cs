using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Cir;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Cir;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir
{
    /// <summary>
    /// Helper methods for 1500 CiR use cases.
    /// </summary>
    internal static class CirCommonUtilities
    {
        #region public methods

        /// <summary>
        /// Sets the saved attribute value for the given IO device with the transmitted frame details.
        /// </summary>
        /// <param name="frame">Stores the IO frame attributes.</param>
        /// <param name="ioDevice">Selected IO device</param>
        /// <param name="arUuid">Refers to the specified IO controller AR.</param>
        public static void SetSavedAttributeValues(IPnFrameData frame, IConfigObject ioDevice, CoreBlob arUuid)
        {
            if (frame == null)
            {
                throw new ArgumentNullException("frame");
            }

            if (ioDevice == null)
            {
                throw new ArgumentNullException("ioDevice");
            }

            if (arUuid == null)
            {
                throw new ArgumentNullException("arUuid");
            }

            AttributeAccessCode accessCode = new AttributeAccessCode();
            // The read serves only to probe whether the CiR attributes exist; the value is
            // discarded.
            ioDevice.AttributeAccess.GetAnyAttribute<string>("PNIO_CirFrame_Input_Hash", accessCode, string.Empty);

            if (!accessCode.IsOkay) // attribute not available
            {
                // Adds the CiR attribute set when the input hash attribute is missing, so the
                // following SetAnyAttribute calls have targets.
                CirAttributeProvider.AddAttributes(ioDevice.ConfigObject.CoreObject);
            }

            // The hash ties the saved phase and frame ID to station, slot, subslot and AR UUID, so
            // later comparisons can detect that the frame no longer matches.
            string savedHashedValues = GetHashedValues(frame.StationNumber, arUuid, frame.SlotNumber, frame.SubSlotNumber);

            if (frame.FrameDirection == FrameDirection.Receiving)
            {
                ioDevice.AttributeAccess.SetAnyAttribute<string>("PNIO_CirFrame_Input_Hash", savedHashedValues);
                ioDevice.AttributeAccess.SetAnyAttribute<long>("PNIO_CirPhase_Input", frame.ControllerLocalPhase);
                ioDevice.AttributeAccess.SetAnyAttribute<long>("PNIO_CirFrameId_Input", frame.FrameID);

                // With the feature off, hash, phase and frame ID are still saved but the reduction
                // ratio is not.
                if (!FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-1500CiR-Save-RR"))
                {
                    return;
                }

                // The reduction ratio attribute is not part of the set added above, so it is
                // created on demand when the set fails.
                accessCode = ioDevice.AttributeAccess.SetAnyAttribute<long>("PNIO_CirRR_Input", frame.DeviceLocalReductionRatio);

                if (!accessCode.IsOkay) // attribute not available
                {
                    CoreAttributeAccess.AddAttribute(ioDevice.ConfigObject.CoreObject, "PNIO_CirRR_Input",
                                                     typeof(IPersistentExpandoData).FullName, frame.DeviceLocalReductionRatio);
                }
            }
            else if (frame.FrameDirection == FrameDirection.Sending)
            {
                // Frames with a direction other than Receiving or Sending save nothing.
                ioDevice.AttributeAccess.SetAnyAttribute<string>("PNIO_CirFrame_Output_Hash", savedHashedValues);
                ioDevice.AttributeAccess.SetAnyAttribute<long>("PNIO_CirPhase_Output", frame.ControllerLocalPhase);
                ioDevice.AttributeAccess.SetAnyAttribute<long>("PNIO_CirFrameId_Output", frame.FrameID);

                if (!FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-1500CiR-Save-RR"))
                {
                    return;
                }

                accessCode = ioDevice.AttributeAccess.SetAnyAttribute<long>("PNIO_CirRR_Output", frame.DeviceLocalReductionRatio);

                if (!accessCode.IsOkay) // attribute not available
                {
                    CoreAttributeAccess.AddAttribute(ioDevice.ConfigObject.CoreObject, "PNIO_CirRR_Output",
                                                     typeof(IPersistentExpandoData).FullName, frame.DeviceLocalReductionRatio);
                }
            }
        }

        /// <summary>
        /// Returns a hash of the provided values.
        /// </summary>
        /// <param name="stationNumber">The station number.</param>
        /// <param name="arUuid">the ar uuid.</param>
        /// <param name="slotNumber">The slot number.</param>
        /// <param name="subSlotNumber">The sub slot number.</param>
        /// <returns>Returns the value of store attributes.</returns>
        public static string GetHashedValues(int stationNumber, CoreBlob arUuid, int slotNumber, int subSlotNumber)
        {
            if (arUuid == null)
            {
                // A missing AR UUID yields an empty string, which callers treat as "no hash".
                return string.Empty;
            }

            StringBuilder compareValue = new StringBuilder();
            // The numbers are concatenated without separators, so e.g. station 1, slot 23 and
            // station 12, slot 3 produce the same text.
            compareValue.Append(stationNumber.ToString());
            compareValue.Append(slotNumber.ToString());
            compareValue.Append(subSlotNumber.ToString());

            byte[] bytes = arUuid.ReadToArray();

            if (bytes.Length >= 6)
            {
                // Only the first six bytes are kept when at least six exist; shorter arrays are
                // used whole.
                bytes = bytes.Take(6).ToArray<byte>();
            }

            // Array.ToString returns the type name, so the AR UUID bytes themselves do not change
            // the hashed text.
            compareValue.Append(bytes.ToString());

            // The result is the hyphen-separated hex form of the MD5 digest, e.g. "3F-A2-...", 47
            // characters long.
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.Default.GetBytes(compareValue.ToString())));
            }
        }

        /// <summary>
        /// Gets the highest frame Id of the given device.
        /// </summary>
        /// <param name="device">Selected Io device.</param>
        /// <param name="currentNextFrameId">Current next frame Id.</param>
        /// <param name="persistedInputFrames">Dictioanry of device and its saved input frame.</param>
        /// <param name="persistedOutputFrames">Dictioanry of device and its saved output frame.</param>
        /// <returns>Returns Higest frame id present in the given devices.</returns>
        public static int GetHighestSavedFrameIdOfDevice(IConfigObject device, int currentNextFrameId,
                                                         IDictionary<int, int> persistedInputFrames, IDictionary<int, int> persistedOutputFrames)
        {
            // Missing inputs leave the running maximum unchanged, so callers can fold over devices
            // without extra checks.
            if (device == null || persistedInputFrames == null || persistedOutputFrames == null)
            {
                return currentNextFrameId;
            }

            AttributeAccessCode accessCode = new AttributeAccessCode();
            // -1 is the default when the attribute is absent and falls outside the accepted range
            // below.
            long inputFrameId = device.AttributeAccess.GetAnyAttribute<long>("PNIO_CirFrameId_Input", accessCode.GetNew(), -1);
            // The dictionaries are keyed by the hash code of the core object ID, so the first
            // frame recorded for a key is kept and later ones are ignored.
            int id = device.ConfigObject.CoreObject.Id.GetHashCode();
            // Only frame IDs from 0x8000 to 0xBBFF take part; anything else neither updates the
            // maximum nor gets recorded.
            if (inputFrameId >= 0x8000 && inputFrameId <= 0xBBFF)
            {
                if (!persistedInputFrames.ContainsKey(id))
                {
                    persistedInputFrames.Add(id, (int)inputFrameId);
                }

                if (inputFrameId > currentNextFrameId)
                {
                    currentNextFrameId = (int)inputFrameId;
                }
            }

            long outputFrameId = device.AttributeAccess.GetAnyAttribute<long>("PNIO_CirFrameId_Output", accessCode.GetNew(), -1);

            // To determine the next frame-Id based on the transmitted Frame Id Output,
            // At least one peer should be saved in the project
            // Consider the transmitted FrameId Output sent by that Peer
            if (outputFrameId >= 0x8000 && outputFrameId <= 0xBBFF)
            {
                if (!persistedOutputFrames.ContainsKey(id))
                {
                    persistedOutputFrames.Add(id, (int)outputFrameId);
                }
                
                if (outputFrameId > currentNextFrameId)
                {
                    currentNextFrameId = (int)outputFrameId;
                }
            }

            return currentNextFrameId;
        }

        /// <summary>
        /// Qurey to check download in run.
        /// </summary>
        /// <param name="controller">Selected controller.</param>
        /// <returns>Returns true if the controller downloaded in Run.</returns>
        public static bool IsDownloadInRun(IConfigBase controller)
        {
            if (controller == null)
            {
                return false;
            }

            IDownloadInRunChecker checker = GetDownloadInRunCheckerDlc(controller);

            // Returns false when the checker DLC cannot be loaded.
            return checker == null ? false : checker.DownloadInRunPossible(controller.CoreObject, false);
        }

        /// <summary>
        /// Checks, if the Initial Download option is selected after a device transfer in STOP or RUN.
        /// </summary>
        ///<param name="controller">Selected controller.</param>
        ///<returns>True, if Initial Download is selected.</returns>
        public static bool IsInitialDownloadSelected(IConfigBase controller)
        {
            if (controller == null)
            {
                return false;
            }

            IDownloadInRunChecker checker = GetDownloadInRunCheckerDlc(controller);

            // The preferred mode is queried on the controller's parent object, not on the
            // controller itself.
            return checker == null ? false : checker.GetPreferredDownloadMode(controller.CoreObject.GetParent()) == ClientPreferredDownloadMode.Initial;
        }

        /// <summary>
        /// Get instance of <see cref="IDownloadInRunChecker"/> dlc.
        /// </summary>
        /// <param name="controller">Selected controller.</param>
        /// <returns>Instance of <see cref="IDownloadInRunChecker"/>.</returns>
        private static IDownloadInRunChecker GetDownloadInRunCheckerDlc(IConfigBase controller)
        {
            var workingContextProvider = controller.CoreObject.GetCoreService(typeof(Automation.Basics.IWorkingContextProvider))
                as Automation.Basics.IWorkingContextProvider;

            if (workingContextProvider == null)
            {
                return null;
            }

            var dlcManager = workingContextProvider.WorkingContext.DlcManager;

            // The result is null if the DLC cannot be loaded or does not implement
            // IDownloadInRunChecker.
            return dlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Cir.DownloadInRunChecker") as IDownloadInRunChecker;
        }

        #endregion
    }
}
