/*
 * Button subclass whose only change is overriding ShowFocusCues to return true, so focus cues are
 * always reported as shown.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid
{
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

    public class FloatingButton : Button
    {
        public FloatingButton()
        {
        }

        protected override bool ShowFocusCues
        {
            get
            {
                return true;
            }
        }
    }
}
