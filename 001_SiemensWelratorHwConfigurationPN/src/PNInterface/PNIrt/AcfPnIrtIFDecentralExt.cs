/*
 * Adjusts decentral IRT interface handling of IO-system events: on connecting, it passes the IO
 * device, if one is given, to Utility.RemoveNotAssignedLink, and on disconnecting it does nothing.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt
{
    [Acf("AcfPnIrtIFDecentralExt", 12, 0, 0, 0)]
    internal class AcfPnIrtIFDecentralExt : AcfPnIrtIFDecentral
    {
        #region Constructor
        public AcfPnIrtIFDecentralExt(IAcfInfo acfInfo) : base(acfInfo)
        {
        }
        #endregion Constructor

        /// <summary>
        /// Does not call the base implementation, so only this handling runs when connecting.
        /// </summary>
        protected override void OnConnectedToIOSystem(IConfigBase deviceInterfaceSubmodule, IConfigBase controllerInterface, IConfigBase ioDevice)
        {
            // A null IO device is skipped rather than passed on.
            if(ioDevice != null)
            {
                Utility.RemoveNotAssignedLink(ioDevice);
            }
        }

        /// <summary>
        /// This empty override runs no base logic on disconnect.
        /// </summary>
        protected override void OnDisconnectedFromIOSystem(IConfigBase deviceInterfaceSubmodule, IConfigBase ioDevice)
        {
        }
    }
}
