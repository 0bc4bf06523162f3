/*
 * View data for image lists that adds nothing to ListGridViewData and passes the collection
 * straight through.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Text;

public class ImageListGridViewData : ListGridViewData
{
    #region Public Constructors

    public ImageListGridViewData(IHmiObjectCollection collection) : base(collection)
    {
    }
    #endregion
}
