/*
 * Handles a device change notice by looking up the structure notification provider of the device's
 * working context. If one exists, it asks the provider to raise the device firmware change for the
 * device under the given notification type; otherwise it does nothing.
 */
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.AutoLoad
{
  internal class StructureProviderNotificationDlc : DlcBase, IChangeDevice
  {
    void IChangeDevice.NotifyDeviceChange(
      Siemens.Automation.ObjectFrame.ICoreObject device,
      bool securityChanged,
      Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType)
    {
      IWorkingContextServiceFacade serviceFacade = WorkingContextExtensionFacade.Instance;
      serviceFacade.GetCommonService<IStructureNotificationProvider>(device.GetWorkingContext())?.RaiseDeviceFirmwareVersionChangedEvent(device, notificationType);
    }
  }
}
