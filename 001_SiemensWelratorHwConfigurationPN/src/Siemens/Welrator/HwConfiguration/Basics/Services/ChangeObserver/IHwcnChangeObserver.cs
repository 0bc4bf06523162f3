using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver
{
    /// <summary>The observer of changes to the hardware configuration (an add-in the working context offers): whether a device is unchanged since it was last compiled.</summary>
    public interface IHwcnChangeObserver
    {
        bool IsClean(ICoreObject device);

        /// <summary>Whether the object is unchanged since the device it belongs to was last checked (compiled).</summary>
        bool IsCleanAfterDeviceCheck(ICoreObject coreObject);

        /// <summary>Marks the configuration as changed.</summary>
        void SetDirty();

        /// <summary>Marks the device the object belongs to as changed.</summary>
        void SetDirty(ICoreObject coreObject);

        /// <summary>Has the clean checker (a service named by its id) asked whether the observed object of the device is unchanged.</summary>
        void Register(ICoreObject device, string cleanCheckerServiceId, ICoreObject observedObject);
    }
}
