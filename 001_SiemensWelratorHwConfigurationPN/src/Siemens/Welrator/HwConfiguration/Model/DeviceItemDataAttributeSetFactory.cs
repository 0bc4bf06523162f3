using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>The factory of the device item data attribute set, as the object frame's meta model has one for each set.</summary>
    internal sealed class DeviceItemDataAttributeSetFactory : IAttributeSetFactory
    {
        public IAttributeSet CreateAttributeSet(ICoreObject obj)
        {
            return new DeviceItemDataAttributeSet(obj);
        }
    }
}
