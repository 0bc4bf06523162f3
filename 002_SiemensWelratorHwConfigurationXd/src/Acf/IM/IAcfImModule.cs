using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    /// <summary>
    /// IM module interface
    /// </summary>
    public interface IAcfImModule
    {
        /// <summary>
        /// IM Module Interface ImPorts
        /// </summary>
        IConfigObjectCollection ImPorts
        {
            // Ports of this IM module through which racks are connected.
            get;
        }

        /// <summary>
        /// IM Module Interface property for interconnectible im type
        /// </summary>
        ImTypeGroupId ImTypeGroupIdProperty
        {
            // Flag set of the IM types this module can be connected with; Family300 and Family400
            // are the high bits shared by each family's members.
            get;
        }

        /// <summary>
        /// This function returns whether the partner port is a valid rack to be connected with THIS im module
        /// </summary>
        /// <param name="partnerPort">Partner Port</param>
        /// <returns>bool</returns>
        bool IsValidRackToConnect(IAcfImPort partnerPort);

        /// <summary>
        /// Disconnect methods
        /// </summary>
        void DisconnectImModule();
    }
}
