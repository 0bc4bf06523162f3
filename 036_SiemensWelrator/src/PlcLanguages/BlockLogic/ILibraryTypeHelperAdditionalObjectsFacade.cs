using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.Library;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Collects the extra objects that client components attach to a library type, so they travel
    /// together with it. The client list returned by RetrieveClientDlcsAddingDependencies is meant
    /// to be passed back into the retrieval methods for the same core object. GetBlock returns null
    /// when no block matches the ident, so callers must check the result.
    /// </summary>
    public interface ILibraryTypeHelperAdditionalObjectsFacade
    {
        /// <summary>
        /// Retrieves the client DLCS adding dependencies.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>System.Collections.Generic.IList&lt;Siemens.Welrator.PlcLanguages.BlockLogic.IHandleClientSpecificObjects&gt;.</returns>
        IList<IHandleClientSpecificObjects> RetrieveClientDlcsAddingDependencies(
            ICoreObject coreObject);

        /// <summary>
        /// Retrieves the additional objects with guid from clients.
        /// </summary>
        /// <param name="clientDlcsAddingDependencies">The client DLCS adding dependencies.</param>
        /// <param name="coreObject">The core object.</param>
        /// <param name="additionalObjectsRetrivalMode">The additional objects retrival mode.</param>
        /// <returns>System.Collections.Generic.IDictionary&lt;System.Guid, Siemens.Automation.ObjectFrame.ICoreObject&gt;.</returns>
        IDictionary<Guid, ICoreObject> RetrieveAdditionalObjectsWithGuidFromClients(
            IList<IHandleClientSpecificObjects> clientDlcsAddingDependencies, ICoreObject coreObject, AdditionalObjectsRetrivalMode additionalObjectsRetrivalMode = AdditionalObjectsRetrivalMode.Normal);

        /// <summary>
        /// Retrieves the additional object from client.
        /// </summary>
        /// <param name="clientDlcAddingDependencies">The client DLC adding dependencies.</param>
        /// <param name="coreObject">The core object.</param>
        /// <param name="additionalObjectsRetrivalMode">The additional objects retrival mode.</param>
        /// <returns>Siemens.Automation.ObjectFrame.ICoreObject.</returns>
        ICoreObject RetrieveAdditionalObjectFromClient(
            IHandleClientSpecificObjectsBase clientDlcAddingDependencies,
            ICoreObject coreObject, AdditionalObjectsRetrivalMode additionalObjectsRetrivalMode);


        /// <summary>
        /// Retrieves the all additional objects from client.
        /// </summary>
        /// <param name="clientDlcAddingDependencies">The client DLC adding dependencies.</param>
        /// <param name="coreObject">The core object.</param>
        /// <param name="additionalObjectsRetrievalMode">The additional objects retrieval mode.</param>
        /// <returns>System.Collections.Generic.IList&lt;Siemens.Automation.ObjectFrame.ICoreObject&gt;.</returns>
        IList<ICoreObject> RetrieveAllAdditionalObjectsFromClient(
            IHandleClientSpecificObjectsBase clientDlcAddingDependencies,
            ICoreObject coreObject, AdditionalObjectsRetrivalMode additionalObjectsRetrievalMode);



        /// <summary>
        /// Gets the block.
        /// </summary>
        /// <param name="ident">The block ident.</param>
        /// <returns>ICoreObject - the block to be found, null if no block could be found.</returns>
        ICoreObject GetBlock(TypeLibElementDependency ident);
    }
}
