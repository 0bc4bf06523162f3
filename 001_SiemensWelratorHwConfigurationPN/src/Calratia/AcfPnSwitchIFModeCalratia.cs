/*
 * Keeps an interface's IO devices in step with its PN IO operating mode. InitAcf subscribes to
 * changes of that attribute, except in a temporary context, and PrepareRemove drops the
 * subscription. On a change, the handler ignores undo replays, batch-config and snapshot states,
 * and other event kinds. ChangeOperatingMode then deletes every IO device for Switch mode, creates
 * one for Device mode and leaves Mixed untouched. A device attached to an IO system is
 * disconnected before it is deleted.
 */
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;
using System;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Calratia
{
    [Acf("AcfPnSwitchIFModeCalratia", 13,0,1,0)]
    class AcfPnSwitchIFModeCalratia : AcfBase
    {
        public AcfPnSwitchIFModeCalratia(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);

            // Objects in a temporary context get no handler, so mode changes there never add or
            // remove IO devices through this class.
            if (!mgr.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                mgr.ConfigObject.Events.RegisterAttributeChanged(AttributeNames.PnIoOperatingMode, OnPnOperatingModeChanged);
            }
        }

        public override void PrepareRemove()
        {
            base.PrepareRemove();

            AcfManager.ConfigObject.Events.UnregisterAttributeChanged(AttributeNames.PnIoOperatingMode, OnPnOperatingModeChanged);
        }

        /// <summary>
        /// The "PnIoOperatingMode" of the interface is changed when the switching method is changed.
        /// The IO device of the interface is then removed or created accordingly.
        /// </summary>
        private void OnPnOperatingModeChanged(object sender, ConfigObjectEventArgs e)
        {
            // Undo replays are skipped, so restoring an earlier mode does not create or delete IO
            // devices here.
            if (e.CreatedDuringUndo)
                return;

            var pb = AcfManager.ConfigObject;
            // If either the batch configuration or the snapshot flag is set in the engineering
            // system state, the handler makes no change.
            if ((pb.HwcnBasicsFacade.EngineeringSystemState & (Siemens.Welrator.HwConfiguration.Basics.Types.EngSysState.BatchConfig | Siemens.Welrator.HwConfiguration.Basics.Types.EngSysState.Snapshot)) != 0)
                return;

            if (!(e is ObjectChangedEventArgs))
                return;

			// If the attribute cannot be read, the fallback is Device, so the handler then creates
			// an IO device.
			var newOperatingMode = (AttributeValues.PnIoOperatingMode)pb.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnIoOperatingMode, new AttributeAccessCode(), (uint)AttributeValues.PnIoOperatingMode.Device);
            ChangeOperatingMode(pb, newOperatingMode);
        }

        private void ChangeOperatingMode(IConfigBase itf, AttributeValues.PnIoOperatingMode newOperatingMode)
        {
            // Mode values other than these three fall through without any change.
            switch (newOperatingMode)
            {
                case AttributeValues.PnIoOperatingMode.Mixed:
                    // Nothing to do here, User adds the IODevice cause the operating type can only be selected if there is a submodule available.
                    break;
                case AttributeValues.PnIoOperatingMode.Switch:
                    // No IO device in switch mode: delete the existing IO devices
                    foreach (var ioDevice in NavigationUtilities.GetIODevices(itf))
                    {
                        DeleteSingleIoDevice(ioDevice.ConfigObject);
                    }
                    break;
                case AttributeValues.PnIoOperatingMode.Device:
                    PnObjectUtilities.CreateIODevice(itf, true);
                    // The SysRed helper runs after creation and is given the interface, not the
                    // newly created device.
                    SysRedUtility.AddIoDeviceToInterfaceIfNecessary(itf);                      
                    break;
            }
        }

        /// <summary>
        /// Disconnects the IO device from its IO system (if connected) and deletes it
        /// </summary>
        private static void DeleteSingleIoDevice(IConfigBase ioDevice)
        {
            if (ioDevice == null)
            {
                throw new ArgumentNullException("ioDevice");
            }

            // A device with no IO system is deleted directly. Otherwise it is first disconnected
            // through the generic method call, with its Check argument set to false.
            if (PnNavigationUtility.GetIOSystemOfIODevice((IConfigObject)ioDevice) != null)
            {
                IMethodData action = ioDevice.HwcnBasicsFacade.CreateMethodData();
                action.Name = "DisconnectFromMastersystem";
                action.Arguments["Check"] = false;
                ioDevice.BaseActions.CallMethod(action);
            }

            PnObjectUtilities.DeleteObject(ioDevice);
        }
    }
}
