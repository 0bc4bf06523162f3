using System.Windows.Forms;
using System.Xml;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Common.ImageProvider;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Operations;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces
{
    /// <summary>
    /// DXAddressMapController Interface to increase testability.
    /// </summary>
    public interface IPnDxAddressMapController
    {
        /// <summary>
        /// Gets the I image provider.
        /// </summary>
        /// <value>
        /// The I image provider.
        /// </value>
        IImageProvider GetIImageProvider { get; }

        /// <summary>
        /// checks the current state of the SdbStrategyType
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is active control; otherwise, <c>false</c>.
        /// </value>
        bool IsActiveControl { get; }

        /// <summary>
        /// If controller is activated create columns and stuff
        /// </summary>
        /// <param name="control">The control.</param>
        void OnInitializeControl(Control control);

        /// <summary>
        /// Component fill slot tree hierarchy entry.
        /// </summary>
        /// <param name="treeHierarchyEntry">The tree hierarchy entry.</param>
        void FillSlotNodes(ref XmlNode treeHierarchyEntry);

        /// <summary>
        /// Forces an updating of the DetailDataGrid with the current assigned OperationContext
        /// </summary>
        void CallUpdateGrid();
    }
}
