// Stand-in for the host framework: Siemens.Automation.Basics class PenResource, a pen kept as a resource (created once,
// shared by its users, disposed with the resource).
using System;
using System.Drawing;

namespace Siemens.Automation.Basics
{
    public sealed class PenResource : IDisposable
    {
        private PenResource(Pen pen)
        {
            Pen = pen;
        }

        public Pen Pen { get; private set; }

        public static PenResource CreatePen(Color color, float width)
        {
            return new PenResource(new Pen(color, width));
        }

        public void Dispose()
        {
            Pen?.Dispose();
            Pen = null;
        }
    }
}
