/*
 * Exposes a single shared 12-pixel regular font for callers to reuse.
 */
using System.Deployment.Internal;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.TransferTool
{
    public class Helper
    {
        public static readonly Font DefaultFont = new Font("SiemensSans Pro GlobalCS", 12, FontStyle.Regular, GraphicsUnit.Pixel);
    }
}
