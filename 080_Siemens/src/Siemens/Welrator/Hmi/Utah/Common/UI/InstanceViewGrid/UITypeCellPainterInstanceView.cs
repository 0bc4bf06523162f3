/*
 * Cell painter for instance views that paints like UITypeCellPainter but copies ForeColor into
 * readOnlyColorForeColor on every paint, so the field holds the current fore color when the base
 * OnPaint runs.
 */
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;
using System.Drawing.Drawing2D;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid
{
    public class UITypeCellPainterInstanceView : UITypeCellPainter
    {
        /// <summary>
        /// Passes no prototype object and an empty member name.
        /// </summary>
        public UITypeCellPainterInstanceView(IContext context)
            : this(context, null, string.Empty)
        {
        }
        public UITypeCellPainterInstanceView(IContext context, object prototypeObject, string memberName)
            : base(context, prototypeObject, memberName)
        {
        }

        public override System.Drawing.Graphics OnPaint(object sender, CellPaintEventArgs e)
        {
            // Set readonlyColorForeColor during painting to realize backupable color property.
            readOnlyColorForeColor = this.ForeColor;
            // The graphics object from the base painter is returned unchanged.
            return base.OnPaint(sender, e);
        }
    }
}
