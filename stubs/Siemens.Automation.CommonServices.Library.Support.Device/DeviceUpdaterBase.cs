// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Device class DeviceUpdaterBase, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.Support.Device
{
    public class DeviceUpdaterBase : IDeviceUpdater
    {
        /// <summary>The device whose library type instances are updated.</summary>
        protected DeviceUpdaterBase(Siemens.Automation.Basics.Browsing.IBrowsable device)
        {
            Device = device;
        }

        /// <summary>The device whose library type instances are updated.</summary>
        public Siemens.Automation.Basics.Browsing.IBrowsable Device { get; }

        /// <summary>Called once before the first version is updated; the base has nothing to prepare.</summary>
        protected virtual void PerformInitialize()
        {
        }

        /// <summary>Called before the instances of the source version are updated to the target version.</summary>
        protected virtual void BeginUpdate(IVersionObject sourceVersion, IVersionObject targetVersion, IBatchLogger logger)
        {
        }

        /// <summary>Called after the instances of the source version were updated to the target version.</summary>
        protected virtual void EndUpdate(IVersionObject sourceVersion, IVersionObject targetVersion, IBatchLogger logger)
        {
        }

        /// <summary>Called once after the last version was updated; the base has nothing to finish.</summary>
        protected virtual void PerformFinalize(IBatchLogger logger)
        {
        }
    }
}
