using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Safety.OpcUa.Base.UI.Resources;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.OpcUa.Base.UI
{
   
    /// <summary>
    /// Factory class to create UI components related to Safety.
    /// </summary>
    internal class UiFactory: AbstractFactory, IUiFactory
    {
        public UiFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }
        protected override void RegisterServices()
        {
        }
        /// <summary>
        /// Creates an instance of ImageList with predefined size and image resource.
        /// </summary>
        /// <returns>ImageList instance.</returns>
        public ImageList CreateImageList()
        {
            // The list uses 16x16 images at 32-bit depth, so the failsafe icon keeps its alpha
            // channel.
            var imageList = new ImageList
            {
                ColorDepth = ColorDepth.Depth32Bit,
                ImageSize = new Size(16, 16),
                Images =
                {
                   UiResources.ICO_PE_OPC_UA_Failsafe
                }
            };
            return imageList;
        }
    }
}
