namespace Siemens.Welrator.Rse.Logic.Services
{
    using System;
    using System.IO;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Rse.Interfaces.Exceptions;
    using Siemens.Welrator.Rse.Interfaces.Logic.Services;
    using Siemens.Welrator.RSE;
    using Siemens.Welrator.RSE.Interfaces;
    using Siemens.Welrator.SystemDiagnosis.Sdel.Interface.Graph;

    /// <summary>
    /// This services provides the access to TIA SystemDiagnosis information 
    /// using the Object Frame interface.
    /// </summary>
    public class ObjectFrameAccessorService : IObjectFrameAccessorService
    {
        /// <summary>
        /// The relationship from the device to its diagnosis item.
        /// </summary>
        private const string DeviceItem2DiagItem = "DeviceItem2DiagItem";

        /// <summary>
        /// The flags used to resolve the diagnosis item.
        /// </summary>
        private const GetLinkedObjectsFlags DiagItemLinkFlags = (GetLinkedObjectsFlags)3;

        /// <summary>
        /// Gets the system diagnosis graph for the specified automation system.
        /// </summary>
        /// <param name="plcCoreObject">The PLC core object.</param>
        /// <returns>
        /// In case of the automation system did not provide such graph description null is returned.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">Thrown in case the specified object is null.</exception>
        public MemoryStream GetSysdiagGraph(IRSECoreObject plcCoreObject)
        {
            if (plcCoreObject == null)
            {
                throw new ArgumentNullException("plcCoreObject");
            }

            MemoryStream memoryStream = null;

            // A null link result means the device has no diagnosis item, for example when system
            // diagnosis is disabled; that path returns null without throwing.
            IRSECoreObject diagnosisProfileCoreObject = plcCoreObject.GetLinkedObject(DeviceItem2DiagItem, DiagItemLinkFlags);
            if (diagnosisProfileCoreObject != null)
            {
                // Acess the system diagnosis graph description.
                try
                {
                    // If the business logic is not an IHostDescriptionProvider, the cast yields
                    // null and the next call throws, which the catch below turns into a null
                    // result.
                    IHostDescriptionProvider provider = diagnosisProfileCoreObject.IBusinessLogicConnector.GetBusinessLogic() as IHostDescriptionProvider;
                    // The whole station description is requested for the PLC object itself, not
                    // for the linked diagnosis item.
                    Byte[] buffer = provider.GetHostDescription(plcCoreObject.TheObject, TargetPlattform.Station, null);

                    // An empty or null buffer is treated as an error so that it reaches the same
                    // catch-and-assert path as a failing provider.
                    if (buffer != null && buffer.Length > 0)
                    {
                        memoryStream = new MemoryStream(buffer);
                    }
                    else
                    {
                        // Thrown only to be caught by the handler below; it never leaves this
                        // method.
                        throw new RseException(
                            "No SysDiag information in the host description.");
                    }
                }
                catch (Exception e)
                {
                    // currently the sysdiag service encapsulates the sysdiag part of the host description
                    // Unfortunately it will occur any exception in if the station does not provide such information
                    // because the "system diagnosis" engineering is not activated.
                    // To get rid of that dependency the RSE has to access the host description directly.
                    // These leads to the conclusion not to depend anymore on this service.

                    memoryStream = null;

                    // Report the exception but do not cancel to be able to instantiate the modules without SystemDiagnosis Information.
                    RseHelper.Assert(false, "Exception while access sysdiag graph description. " + e.Message);
                }
            }
            else
            {
                // May occur, because system diagnosis disabled.
                memoryStream = null;
            }

            // Null here means no graph; callers must continue without system diagnosis information
            // rather than stop.
            return memoryStream;
        }
    }
}
