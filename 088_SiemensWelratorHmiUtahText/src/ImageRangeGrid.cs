/*
 * Range grid for the image list type. It passes its own type to RangeGridBase and reports a fixed
 * adapter id.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text;

internal class ImageRangeGrid : RangeGridBase
{
    #region Construction
    public ImageRangeGrid(): base(TypeResolver.ImageList, typeof (ImageRangeGrid))
    {
    }
    #endregion

    // Specific for the ImageList adapter.
    protected override string UtahGridAdapterId
    {
        get { return "54979D27-38EC-496C-BA1B-793CEB47D0BD"; }
    }
}
