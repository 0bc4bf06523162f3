/*
 * Holds the computed sizes of the time axis and both value axes, along with the bounds and sizes
 * of the curve view and curve axis areas.
 */
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.GraphX.Render
{
    internal struct ViewGeometry
    {
        public Size SizeTimeAxis { get; set; }
        public Size SizeLeftYAxis { get; set; }
        public Size SizeRightYAxis { get; set; }
        public Rectangle CurveViewBounds { get; set; }     
        public Rectangle CurveAxisBounds { get; set; }
        public Size CurveViewSize { get; set; }
        public Size CurveAxisSize { get; set; }    
    }
}
