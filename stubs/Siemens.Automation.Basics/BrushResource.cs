// Stand-in for the host framework: Siemens.Automation.Basics class BrushResource, a brush kept as a resource (created once,
// shared by its users, disposed with the resource).
using System;
using System.Drawing;

namespace Siemens.Automation.Basics
{
    public sealed class BrushResource : IDisposable
    {
        private BrushResource(Brush brush)
        {
            Brush = brush;
        }

        public Brush Brush { get; private set; }

        public static BrushResource CreateSolidBrush(Color color)
        {
            return new BrushResource(new SolidBrush(color));
        }

        public void Dispose()
        {
            Brush?.Dispose();
            Brush = null;
        }
    }
}
