// Stand-in for the host framework: the context an object picker is opened with (what it shows and
// its state); pickers derive their own.
using System;

namespace Siemens.Automation.FrameApplication.ObjectPicker
{
    public class ObjectPickerContext
    {
        public virtual object GetService(Type serviceType)
        {
            return default;
        }
    }
}
