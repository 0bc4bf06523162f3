namespace Siemens.Welrator.Hmi.Utah.Text;

/// <summary>
/// The editor of the image lists: the image lists in the left grid, the ranges of the selected
/// list in the right grid.
/// </summary>
public class ImageListControl : TextImageListControl
{
    public ImageListControl()
        : base(new ImageListGridBase(), new ImageRangeGrid())
    {
    }
}
