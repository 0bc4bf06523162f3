using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.UtahDependencies;

/// <summary>
/// Common Cell Painter, without custom attributes
/// </summary>
public class PropertyViewCellPainter : UITypeCellPainter
{
    public PropertyViewCellPainter(IContext context, object prototypeObject, string memberName) : base(context, prototypeObject, memberName)
    {
    }

    #region Routines

    protected override void InitializeOnPaint()
    {
        // A cell without data (the grid's margin cell, painted with a clone of this painter) is left to the base,
        // which paints it without data.
        IGridPropertyViewLine pvLine = base.AssociatedCell.CellData?.Content?.ReferringObject as IGridPropertyViewLine;
        if (pvLine != null)
        {
            // The painter reads the selected object's named property rather than the cell's bound
            // content, matching what PropertyViewCellEditor edits.
            this.cellContent = new Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.ObjectAttribute(pvLine.SelectedObject, pvLine.Name);
            this.uiTypeAdapter.SelectedObject = pvLine.SelectedObject;
            this.uiTypeAdapter.PropertyName = pvLine.Name;
        }
        else
        {
            base.InitializeOnPaint();
        }
    }

    #endregion
}
