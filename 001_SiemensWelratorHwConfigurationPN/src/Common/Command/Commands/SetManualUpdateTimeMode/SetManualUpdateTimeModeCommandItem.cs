/*
 * Puts a PROFINET IO device's connector on a master system into manual update-time mode and picks
 * an update time and reduction ratio for it. The constructor finds the connector as the first head
 * module of the master system that is also among the interface's device items. It resolves the
 * controller interface submodule lazily as the master system's grandparent. CanExecuteInternal
 * checks these objects and the requested time. ExecuteInternal skips CIR-capable devices and
 * connectors already in a non-zero mode. Otherwise it sets mode 1, gets a ratio and a time equal
 * to ratio times send clock factor from FindSuitableUpdateTime, and writes both values.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SetManualUpdateTimeMode.MacroSupport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.SetManualUpdateTimeMode
{
    internal class SetManualUpdateTimeModeCommandItem : BaseCommandItem, ISetManualUpdateTimeModeCommandItem
    {
        /// <summary>
        /// Index into the ascending list of supported ratios, used when no update time was
        /// requested; it needs at least eight entries, otherwise the largest ratio is taken.
        /// </summary>
        private const int s_PreferredReductionRatioIndex = 7;

        private readonly ICoreObject m_IoDeviceConnector;
        private readonly ICoreObject m_MasterSystem;
        /// <summary>
        /// Lazy, so the parent walk runs on first use; the value is null when the master system has
        /// no parent or grandparent.
        /// </summary>
        private readonly Lazy<ICoreObject> m_ControllerInterfaceSubmodule;
        /// <summary>
        /// long.MaxValue, the default, means no time was requested, and the preferred-index choice
        /// is used instead.
        /// </summary>
        private readonly long m_UpdateTimeToSet;

        protected override ICommandMacroItemSupport MacroSupport { get; }

        public SetManualUpdateTimeModeCommandItem(
            IBaseCommand command,
            ICoreObject ioDeviceInterface,
            ICoreObject masterSystem,
            long updateTimeToSet = long.MaxValue)
            : base(command)
        {
            this.m_MasterSystem = masterSystem ?? throw new ArgumentNullException(nameof(masterSystem));

            if (ioDeviceInterface == null)
            {
                throw new ArgumentNullException(nameof(ioDeviceInterface));
            }

            // May be null when no head module matches; CanExecuteInternal then reports
            // ObjectStateNotCompatible.
            this.m_IoDeviceConnector = this.GetConnectorFromMastersystem(ioDeviceInterface, masterSystem);

            this.m_UpdateTimeToSet = updateTimeToSet;

            this.m_ControllerInterfaceSubmodule = new Lazy<ICoreObject>(() => this.m_MasterSystem.GetParent()?.GetParent());

            // Stores the names and the requested time so the call can be recorded as a macro line.
            this.MacroSupport = new CommandItemMacroSupport()
            {
                IoDeviceInterfaceName = Basics.Utilities.AttributeUtilities.GetName(ioDeviceInterface),
                MasterSystemName = Basics.Utilities.AttributeUtilities.GetName(masterSystem),
                UpdateTimeToSet = updateTimeToSet
            };
        }

        public override CommonCommandResult CanExecuteInternal()
        {
            if (this.m_IoDeviceConnector == null)
            {
                return CommonCommandResult.ObjectStateNotCompatible;
            }

            // Negative times are rejected; the long.MaxValue default passes.
            if (this.m_UpdateTimeToSet < 0)
            {
                return CommonCommandResult.ObjectStateNotCompatible;
            }

            if (!this.IsProfinetIoConnector(this.m_IoDeviceConnector))
            {
                return CommonCommandResult.ObjectStateNotCompatible;
            }

            // Reading Value runs the lazy grandparent lookup.
            if (this.m_ControllerInterfaceSubmodule.Value == null)
            {
                return CommonCommandResult.ObjectStateNotCompatible;
            }

            return CommonCommandResult.Ok;
        }

        public override CommonCommandResult ExecuteInternal()
        {
            IConfigObject headmodule = this.GetDeviceHeadmodule();

            if (headmodule == null)
            {
                return CommonCommandResult.ObjectStateNotCompatible;
            }

            IConfigObject deviceHeadmodule = headmodule;
            // A missing attribute counts as false, so such devices go on to the manual-mode path.
            bool supportsCir =
                deviceHeadmodule
                .AttributeAccess
                .GetAnyAttribute<bool>(
                    "PnIoCIR_Supported",
                    new AttributeAccessCode(),
                    false);

            CommonCommandResult result = CommonCommandResult.Ok;
            // A CIR-capable device is left unchanged and the result is Ok.
            if (!supportsCir)
            {
                IConfigObject connector = this.Command.HwcnBasicsFacade.GetConfigObject(this.m_IoDeviceConnector);

                // Any non-zero mode counts as already manual: Ok is returned and the update time
                // is not recomputed.
                if (connector.AttributeAccess.GetAnyAttribute<byte>(
                        "PnUpdateTimeMode",
                        new AttributeAccessCode(),
                        (byte)0) != 0)
                {
                    return CommonCommandResult.Ok;
                }

                // setnew mode
                if (connector.AttributeAccess.SetAnyAttribute<byte>(
                        "PnUpdateTimeMode",
                        (byte)1).Code != AttributeAccessCode.AccessCode.Ok)
                {
                    return CommonCommandResult.ObjectStateNotCompatible;
                }

                this.FindSuitableUpdateTime(
                    this.m_IoDeviceConnector,
                    this.m_ControllerInterfaceSubmodule.Value,
                    out long updateTimeToSet,
                    out long localReductionRatio);

                // Zero means that FindSuitableUpdateTime found no interface submodule or got a
                // send clock factor of 0.
                if (updateTimeToSet == 0)
                {
                    return CommonCommandResult.ErrorInExecution;
                }

                // Both attributes are written even if the first write fails; a failure in either
                // one gives ErrorInExecution.
                var result1 = connector.AttributeAccess.SetAnyAttribute<long>("PnIoUserAdjustedUpdTime", updateTimeToSet);
                if (!result1.IsOkay)
                {
                    result = CommonCommandResult.ErrorInExecution;
                }

                var result2 = connector.AttributeAccess.SetAnyAttribute<long>(
                    "PnIoDeviceLocalReductionRatio",
                    localReductionRatio);
                if (!result2.IsOkay)
                {
                    result = CommonCommandResult.ErrorInExecution;
                }
            }

            return result;
        }

        private ICoreObject GetConnectorFromMastersystem(ICoreObject ioDeviceInterface, ICoreObject masterSystem)
        {
            // A missing or empty device-item list gives null right away; both collections are
            // disposed when the scopes end.
            using (ICoreObjectCollection deviceItems = ioDeviceInterface.TryGetLinkedObjects(
                Automation.DomainModel.HWObjectData.DeviceItems,
                GetLinkedObjectsFlags.None))
            {
                if (deviceItems == null || deviceItems.Count == 0)
                {
                    return null;
                }

                using (ICoreObjectCollection heads = masterSystem.GetLinkedObjects(MastersystemData.HeadModules))
                {
                    if (heads == null)
                    {
                        return null;
                    }

                    // Returns the first head module that is also one of the interface's device
                    // items, or null if there is none.
                    return heads.Cast<ICoreObject>().FirstOrDefault(i => deviceItems.Contains(i));
                }
            }
        }

        private IConfigObject GetDeviceHeadmodule()
        {
            // The connector's parent is used as the device interface submodule.
            ICoreObject ioDeviceInterfaceSubmodule = this.m_IoDeviceConnector?.GetParent();

            if (ioDeviceInterfaceSubmodule == null)
            {
                return null;
            }

            // The InterfaceOwner link is tried first; if it is empty, the Container link is used.
            ICoreObject headmodule = ioDeviceInterfaceSubmodule.GetLinkedObject(DeviceItemBaseData.InterfaceOwner);
            if (headmodule == null)
            {
                headmodule = ioDeviceInterfaceSubmodule.GetLinkedObject(Automation.DomainModel.BaseDeviceItemData.Container);
            }

            if (headmodule != null)
            {
                return this.Command.HwcnBasicsFacade.GetConfigObject(headmodule);
            }

            return null;
        }

        private IConfigObject GetDeviceInterfaceSubmodule()
        {
            ICoreObject ioDeviceInterfaceSubmodule = this.m_IoDeviceConnector?.GetParent();

            if (ioDeviceInterfaceSubmodule != null)
            {
                return this.Command.HwcnBasicsFacade.GetConfigObject(ioDeviceInterfaceSubmodule);
            }

            return null;
        }

        private bool IsProfinetIoConnector(ICoreObject deviceItem)
        {
            if (deviceItem == null)
            {
                return false;
            }

            object item = deviceItem.GetAttributeSet(typeof(IDeviceItemData), false);

            if (item is IDeviceItemData deviceItemData)
            {
                long deviceItemType = deviceItemData.DeviceItemType;

                // Bit 0x10000 must be set and bit 0x100000 clear: type 0x10000 gives true,
                // 0x110000 gives false.
                return ((deviceItemType & 0x10000L) != 0) && ((deviceItemType & 0x100000L) == 0);
            }

            return false;
        }

        private void FindSuitableUpdateTime(
            ICoreObject ioDeviceIoConnector,
            ICoreObject controllerInterfaceSubmodule,
            out long updateTimeToSet,
            out long localReductionRatio)
        {
            // A result of zero tells the caller that no time was found; the ratio starts at 1.
            updateTimeToSet = 0;
            localReductionRatio = 1;

            IConfigObject ioDeviceInterface = this.GetDeviceInterfaceSubmodule();

            if (ioDeviceInterface == null)
            {
                return;
            }

            // The send clock factor comes from the controller interface; a missing attribute reads
            // as 0, which ends the search.
            long sendClock = ((IConfigObject)this.Command.HwcnBasicsFacade.GetConfigObject(controllerInterfaceSubmodule))
                .AttributeAccess
                .GetAnyAttribute<long>(
                    "PnIoSendClockFactor",
                    new AttributeAccessCode(),
                    0L);

            if (sendClock == 0)
            {
                return;
            }

            IConfigObject connector = this.Command.HwcnBasicsFacade.GetConfigObject(ioDeviceIoConnector);
            PnIoFrameClass frameClass = (PnIoFrameClass)connector
                .AttributeAccess
                .GetAnyAttribute<long>("PnIoFrameClass", new AttributeAccessCode(), 0L);

            List<long> suppRRPow = PnAttributeUtility.GetSuppRRPowList(ioDeviceInterface, frameClass);

            List<long> suppRRNonPow = PnAttributeUtility.GetSuppRRNonPowList(ioDeviceInterface, frameClass);

            // Union removes duplicates, and the ascending order is needed by both branches below.
            // Example: power ratios {1,2,4,8} and non-power ratios {3,4,6} give {1,2,3,4,6,8}.
            List<long> supportedReductionRatio = suppRRPow
                .Union(suppRRNonPow)
                .OrderBy(x => x)
                .ToList();

            // Fallback: If there are no given supported reduction ratios, return the actual send clock
            if (supportedReductionRatio.Count == 0)
            {
                // The ratio stays 1, so the time equals one send clock factor.
                updateTimeToSet = sendClock;
                return;
            }

            // If a specified update time is passed (no long.Max is specified), use a matching reduction ratio
            if (this.m_UpdateTimeToSet != long.MaxValue)
            {
                // Takes the smallest ratio whose product reaches the request. Example: send clock
                // 32, ratios {1,2,4,8}, request 100 give products 32, 64 and 128, so the result is
                // ratio 4 and time 128.
                foreach (long currentReductionRatio in supportedReductionRatio)
                {
                    long currentUpdateTimeToSet = currentReductionRatio * sendClock;

                    if (currentUpdateTimeToSet >= this.m_UpdateTimeToSet)
                    {
                        updateTimeToSet = currentUpdateTimeToSet;
                        localReductionRatio = currentReductionRatio;
                        return;
                    }
                }

                // No ratio reaches the request, so the largest is used; with a request of 1000 in
                // the example above, that is ratio 8 and time 256.
                localReductionRatio = supportedReductionRatio[supportedReductionRatio.Count - 1];
            }
            else
            {
                // if available use the reduction ratio at the preferred index, otherwise the largest one
                localReductionRatio = supportedReductionRatio.Count > s_PreferredReductionRatioIndex
                    ? supportedReductionRatio[s_PreferredReductionRatioIndex]
                    : supportedReductionRatio[supportedReductionRatio.Count - 1];
            }

            // Reached by both branches after a ratio has been chosen without an early return.
            updateTimeToSet = sendClock * localReductionRatio;
        }
    }
}
