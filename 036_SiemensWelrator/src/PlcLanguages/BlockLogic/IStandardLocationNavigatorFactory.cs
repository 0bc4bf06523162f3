using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provides methods to create standard location navigators.
    /// </summary>
    public interface IStandardLocationNavigatorFactory
    {
        /// <summary>
        /// Creates a default navigator object for the supplied IECPLObject.
        /// </summary>
        ILocationNavigator Create(IIECPLObject iecplObject);

        /// <summary>
        /// Creates a location navigator object for the supplied IECPLObject.
        /// This navigator identifies a certain network and a certain UID (code location).
        /// </summary>
        ILocationNavigator Create(IIECPLObject iecplObject, int netId, int uid, int sortId = 1);

        /// <summary>
        /// Creates a location navigator for the supplied ICoreObject.
        /// The provided commandObject must implement ICommand in order to work properly, otherwise the command called by the location
        /// will have access to null public fields.
        /// </summary>
        ILocationNavigator Create(ICoreObject commandObject, NameObjectCollection arguments = null, ILocationNavigator forwardNavigator = null);

        /// <summary>
        /// Creates a location navigator for the supplied ICoreObject.
        /// The provided commandObject must implement ICommand in order to work properly, otherwise the command called by the location
        /// will have access to null public fields.
        /// </summary>
        ILocationNavigator Create(string commandId, ICoreObject commandObject, NameObjectCollection arguments = null, ILocationNavigator forwardNavigator = null);

        /// <summary>
        /// Creates a location locationNavigator that jumps to item of IIECPLObject in PNV.
        /// </summary>
        /// <param name="iecplObject">The IECPL object to show in PNV.</param>
        /// <param name="locationText">The location text to be shown as last linked location if any</param>
        ILocationNavigator SelectInPNV(IIECPLObject iecplObject, string locationText = null);

        /// <summary>
        /// Creates a location locationNavigator that jumps to item of ICordeObject in PNV.
        /// </summary>
        /// <param name="coreObject">The core object to show in PNV.</param>
        /// <param name="locationText">The location text to be shown as last linked location if any</param>
        ILocationNavigator SelectInPNV(ICoreObject coreObject, string locationText = null);
    }

}
