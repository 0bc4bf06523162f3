// Stands in for the DevExpress control library (no registry serves it): what a drawn element measures itself
// with (a null Graphics: measure on the screen).
using System.Drawing;
namespace DevExpress.XtraBars.Objects
{
    public class ObjectElCalcSizeArgs
    {
        public ObjectElCalcSizeArgs(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; }
    }
}
