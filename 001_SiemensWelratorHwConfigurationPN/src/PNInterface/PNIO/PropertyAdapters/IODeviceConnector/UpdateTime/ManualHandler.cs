/*
 * Supplies the callbacks used in the manual update time modes. The getter turns the stored
 * PnIoUserAdjustedUpdTime count into milliseconds. The setter takes a time in milliseconds,
 * increases the SLC counters of the address containers in the sync domain, and then writes the two
 * attributes that the getter and the adapter's change observer read back.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
    internal class ManualHandler : IHandler
    {
        private readonly IInputData m_InputData;

        public GetPropertyCallback GetHandler =>
            new GetPropertyCallback(GetHandlerAdjustableUpdate);

        public SetPropertyCallback SetHandler =>
            new SetPropertyCallback(SetHandlerAdjustableUpdate);

        public ManualHandler(IInputData inputData)
        {
            m_InputData = inputData ?? throw new ArgumentNullException(nameof(inputData));
        }

        private object GetHandlerAdjustableUpdate(PropertyAdapterBase adapter)
        {
            var adjustableMultiplier = m_InputData.IODeviceConnectorConfig.AttributeAccess.GetAnyAttribute("PnIoUserAdjustedUpdTime", new AttributeAccessCode(), 0L);
            // The attribute counts 0.03125 ms steps, and a missing attribute gives 0 ms; for
            // example, 128 becomes 128 × 0.03125 = 4 ms.
            return adjustableMultiplier * 0.03125f;
        }

        private void SetHandlerAdjustableUpdate(PropertyAdapterBase adapter, object propertyValue)
        {
            // A value that is not a boxed float, such as a boxed double or int, is ignored without
            // error.
            if (!(propertyValue is float))
            {
                return;
            }
            float newValue = (float)propertyValue;

            var syncDomain = m_InputData.GetSyncDomain();

            // Without a sync domain, neither the counters nor the attributes are changed.
            if (syncDomain == null)
            {
                return;
            }

            // update slc values of address containers in sync domain
            AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(m_InputData.IODeviceConnector.LoadHwcnBasicsFacadeDlc().WorkingContext.DlcManager, syncDomain.Id.GetHashCode(), m_InputData.InterfaceSubmodule.Id.GetHashCode(), GuiltyPart.Device, DirtyActionType.Default);

            // Update UI (adjusted time, reduction ratio)
            UpdateUserAdjustedValues(newValue);
        }

        private void UpdateUserAdjustedValues(float newValue)
        {
            // 32 is kept when no frame data is found or its send clock factor is 0.
            float sendClockFactor = 32f;

            IList<IPnFrameData> ifFrameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice(m_InputData.IODeviceConnectorConfig, true, null);
            if (ifFrameDataList != null && ifFrameDataList.Count > 0)
            {
                // FirstOrDefault returns null if every frame has FrameType 1; the default factor is kept then.
                IPnFrameData frameData = ifFrameDataList.FirstOrDefault(fd => fd.FrameType != 1L);
                float scf = frameData != null ? Convert.ToSingle(frameData.SendClockFactor) : 0f;
                if (scf != 0)
                {
                    sendClockFactor = scf;
                }
            }

            // input in ms -> reduction ratio -> user adjusted
            float userAdjusted = newValue / (sendClockFactor * 0.03125f);

            // user adjusted must not be 0
            if (userAdjusted == 0)
            {
                // An input of 0 ms would give a ratio of 0, so it is raised to 1, which stores one
                // send clock factor's worth of steps.
                userAdjusted = 1;
            }

            // final values
            float deviceLocalReductionRatio = userAdjusted * sendClockFactor;
            // Convert.ToInt64 rounds to the nearest integer, with halves going to the even
            // neighbour. Example with send clock factor 32 and 4 ms: 4 / (32 × 0.03125) = 4 and 4
            // × 32 = 128. PnIoUserAdjustedUpdTime then gets 128 and PnIoDeviceLocalReductionRatio
            // gets 4, so the getter returns 4 ms again.
            long rounded_userAdjusted = Convert.ToInt64(userAdjusted);
            long rounded_deviceLocalReductionRatio = Convert.ToInt64(deviceLocalReductionRatio);
            
            // sets the attributes, UI will be refreshed by UpdateTimePropertyAdapter 
            m_InputData.IODeviceConnectorConfig.AttributeAccess.SetAnyAttribute("PnIoUserAdjustedUpdTime", rounded_deviceLocalReductionRatio);
            m_InputData.IODeviceConnectorConfig.AttributeAccess.SetAnyAttribute("PnIoDeviceLocalReductionRatio", rounded_userAdjusted);
        }
    }
}
