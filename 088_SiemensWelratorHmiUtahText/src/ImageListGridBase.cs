/*
 * Grid for image lists. It passes the image list type and a resource manager for its own type to
 * ListGridBase, supplies view data wrapping the current object collection, and reports a fixed
 * adapter id.
 */
using System.Resources;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.ScrollControl;
using Siemens.Welrator.Hmi.Utah.Project;
using ListGridBase = Siemens.Welrator.Hmi.Utah.Text.UI.ListGridBase;

namespace Siemens.Welrator.Hmi.Utah.Text;

public class ImageListGridBase : ListGridBase
{
    #region Public properites

    public ImageListGridBase()
        :
        base(TypeResolver.ImageList, new ResourceManager(typeof(ImageListGridBase)))
    {
    }

    protected override IViewData GridViewData
    {
        // Each read builds new view data from a freshly fetched collection.
        get { return new ImageListGridViewData(GetHmiObjectCollection()); }
    }

    // Specific for the ImageList adapter.
    protected override string UtahGridAdapterId
    {
        get { return "910D39CE-4789-46e8-9144-6A53EC09A631"; }
    }
    #endregion
}
