using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir
{
    /// <summary>
    /// Contains functionalilty to retrieve, save and update attribute values on the submodules of the IePbLink.
    /// A submodule has a one-to-one correspondence to a slave on the DP side of the IePbLink.
    /// </summary>
    internal class IepbLinkSlaveAttributeHandler
    {
        #region Public methods

        /// <summary>
        /// Returns the fixed values based on the saved attribute values.
        /// </summary>
        /// <param name="iepbLinkPnIfSubmodule">Pn Interface submodule of the IePbLink.</param>
        /// <param name="dpSlave">Dp slave of the IePbLink.</param>
        /// <param name="frameData">The frame data for the given dp slave."</param>
        /// <returns>List of fixed values based on the saved attribute values.</returns>
        public long[] GetFixedValuesFromSavedFrames(IConfigBase iepbLinkPnIfSubmodule, IConfigBase dpSlave, IPnFrameData frameData)
        {
            // The array holds phase, frame ID and reduction ratio in that order; -1 in a slot
            // means no usable saved value.
            long[] savedFrameValues = { -1, -1, -1 };

            if (iepbLinkPnIfSubmodule == null || dpSlave == null || frameData == null)
            {
                return savedFrameValues;
            }

            AttributeAccessCode accessCode = new AttributeAccessCode();
            string savedHashedValues = dpSlave.AttributeAccess.GetAnyAttribute<string>("PNIO_CirFrame_Input_Hash", accessCode, string.Empty);

            // The presence of an input hash gates both directions, so a slave with only an output
            // hash returns all -1.
            if (accessCode.IsOkay && !string.IsNullOrEmpty(savedHashedValues))
            {
                long savedCirPhases = -1;
                long savedFrameIds = -1;
                long savedCirReductionRatios = -1;

                if (frameData.FrameDirection == FrameDirection.Receiving)
                {
                    savedCirPhases = dpSlave.AttributeAccess.GetAnyAttribute<long>("PNIO_CirPhase_Input", accessCode.GetNew(), -1);
                    savedFrameIds = dpSlave.AttributeAccess.GetAnyAttribute<long>("PNIO_CirFrameId_Input", accessCode.GetNew(), -1);
                    savedCirReductionRatios = dpSlave.AttributeAccess.GetAnyAttribute<long>("PNIO_CirRR_Input", accessCode.GetNew(), -1);
                }
                else if (frameData.FrameDirection == FrameDirection.Sending)
                {
                    // For sending frames the output hash replaces the input hash read above before
                    // the comparison.
                    savedHashedValues = dpSlave.AttributeAccess.GetAnyAttribute<string>("PNIO_CirFrame_Output_Hash", accessCode, string.Empty);
                    savedCirPhases = dpSlave.AttributeAccess.GetAnyAttribute<long>("PNIO_CirPhase_Output", accessCode.GetNew(), -1);
                    savedFrameIds = dpSlave.AttributeAccess.GetAnyAttribute<long>("PNIO_CirFrameId_Output", accessCode.GetNew(), -1);
                    savedCirReductionRatios = dpSlave.AttributeAccess.GetAnyAttribute<long>("PNIO_CirRR_Output", accessCode.GetNew(), -1);
                }

                string generatedHashValue = GenerateHash(iepbLinkPnIfSubmodule, frameData);

                // Saved values are returned only when the stored hash still matches the current
                // station, slot, subslot and AR UUID.
                if (savedHashedValues == generatedHashValue)
                {
                    savedFrameValues[0] = savedCirPhases;
                    savedFrameValues[1] = savedFrameIds;
                    savedFrameValues[2] = savedCirReductionRatios;
                }
            }

            return savedFrameValues;
        }

        /// <summary>
        /// Save attribute values for the given IePbLink DP slaves.
        /// </summary>
        /// <param name="dpSlavesOfIepbLink">Dp slaves of the IePbLink.</param>
        /// <param name="iepbLinkArUuid">ArUuid of the IePbLink.</param>
        /// <param name="controllerInterfaceSubmodule">Pn Interface submodule of the controller.</param>
        public void SaveAttributes(IConfigObjectCollection dpSlavesOfIepbLink, CoreBlob iepbLinkArUuid, IConfigObject controllerInterfaceSubmodule)
        {
            if (dpSlavesOfIepbLink == null)
            {
                throw new ArgumentNullException("dpSlavesOfIepbLink");
            }

            if (iepbLinkArUuid == null)
            {
                throw new ArgumentNullException("iepbLinkArUuid");
            }

            if (controllerInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("controllerInterfaceSubmodule");
            }

            foreach (IConfigObject dpSlave in dpSlavesOfIepbLink)
            {
                int stationNumber = AttributeUtilities.GetPnStationNumberOfDpSlave(dpSlave);
                // Each DP slave gets its own AR UUID derived from the link's UUID and its station
                // number, so the hashes differ between slaves.
                CoreBlob arUuid = GenerateDpArUuid(iepbLinkArUuid, stationNumber);
                List<IPnFrameData> frameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice(dpSlave, false, controllerInterfaceSubmodule);

                if (frameDataList != null)
                {
                    foreach (var frameData in frameDataList)
                    {
                        CirCommonUtilities.SetSavedAttributeValues(frameData, dpSlave, arUuid);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the highest frame Id of the given dp slaves of the Iepb link.
        /// </summary>
        /// <param name="dpSlavesOfIepbLink">Dp slaves.</param>
        /// <param name="currentNextFrameId">Current next frame Id.</param>
        /// <param name="persistedInputFrames">Dictioanry of device and its saved input frame.</param>
        /// <param name="persistedOutputFrames">Dictioanry of device and its saved output frame.</param>
        /// <returns>Returns Higest frame id present in the given devices.</returns>
        public int GetMaxFrameId(IConfigObjectCollection dpSlavesOfIepbLink, int currentNextFrameId, 
                                 IDictionary<int, int> persistedInputFrames, IDictionary<int, int> persistedOutputFrames)
        {
            if (dpSlavesOfIepbLink == null || persistedInputFrames == null || persistedOutputFrames == null)
            {
                return currentNextFrameId;
            }

            foreach (IConfigObject dpSlave in dpSlavesOfIepbLink)
            {
                // The maximum is threaded through every slave, and the dictionaries collect each
                // slave's saved frames.
                currentNextFrameId = CirCommonUtilities.GetHighestSavedFrameIdOfDevice(dpSlave, currentNextFrameId,
                                                                                        persistedInputFrames, persistedOutputFrames);
            }

            return currentNextFrameId;

        }

        #endregion

        #region Private methods

        /// <summary>
        /// Generates Hash valuuse based on the pn interface submodule and frame data.
        /// </summary>
        /// <param name="iepbLinkPnIFSubmodule">Pn interface submodule of the IePbLink.</param>
        /// <param name="frameData">Frame data for the station number.</param>
        /// <returns>Returns geenrated hash value.</returns>
        private string GenerateHash(IConfigBase iepbLinkPnIFSubmodule, IPnFrameData frameData)
        {
            int stationNumber = frameData.StationNumber;
            CoreBlob arUuid = iepbLinkPnIFSubmodule.AttributeAccess.GetAnyAttribute<CoreBlob>("PnIoArUuid", new AttributeAccessCode(), null);

            if (arUuid != null)
            {
                CoreBlob dpArUuid = GenerateDpArUuid(arUuid, stationNumber);
                return CirCommonUtilities.GetHashedValues(stationNumber, dpArUuid, frameData.SlotNumber, frameData.SubSlotNumber);
            }

            // Without an AR UUID the empty hash never equals a non-empty saved hash, so saved
            // values are not used.
            return string.Empty;
        }

        /// <summary>
        /// Generates the ArUuid value for the DP slave with the given station number.
        /// </summary>
        /// <param name="iepbLinkArUuid">ArUuid of the IePbLink.</param>
        /// <param name="stationNumber">Station number of the Dp slave.</param>
        /// <returns>Returns DpSlave Aruuid value with respect to iepb link aruuid.</returns>
        private CoreBlob GenerateDpArUuid(CoreBlob iepbLinkArUuid, int stationNumber)
        {
            CoreBlob blob = new CoreBlob();
            byte[] bytesDefault = new byte[16];
            byte[] bytes = iepbLinkArUuid.ReadToArray();

            // An all-zero 16-byte UUID maps to an empty blob instead of being offset.
            if (bytesDefault.SequenceEqual(bytes))
            {
                blob = new CoreBlob();
            }
            else
            {
                // Bytes 0 to 3 are read as a little-endian int and the station number is added,
                // with the carry rippling through. For example, bytes 0xFF,0x00,0x00,0x00 plus
                // station 1 give 0x00,0x01,0x00,0x00. Overflow beyond 32 bits wraps.
                int newValue = bytes[0] + (bytes[1] << 8) + (bytes[2] << 16) + (bytes[3] << 24);
                newValue = newValue + stationNumber;
                bytes[0] = (byte)(newValue & 0xFF);
                newValue = newValue >> 8;
                bytes[1] = (byte)(newValue & 0xFF);
                newValue = newValue >> 8;
                bytes[2] = (byte)(newValue & 0xFF);
                newValue = newValue >> 8;
                bytes[3] = (byte)(newValue & 0xFF);
                blob.WriteFromArray(bytes);
            }

            return blob;
        }

        #endregion
    }
}
