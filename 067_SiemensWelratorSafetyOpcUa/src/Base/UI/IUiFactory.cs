using System.Drawing.Design;
using System.Windows.Forms;

namespace Siemens.Welrator.Safety.OpcUa.Base.UI
{
    /// <summary>
    /// All the things that are not specified in the SafetyProfile interface cannot be used in a different package than the root.
    /// Those things should extracted to a dedicated package that can be reused in all later packages to avoid duplicated code.
    /// </summary>
    public interface IUiFactory
    {
        /// <summary>
        /// Creates an ImageList for the tree icons. The caller owns it and must dispose it.
        /// </summary>
        ImageList CreateImageList();
    }
}
