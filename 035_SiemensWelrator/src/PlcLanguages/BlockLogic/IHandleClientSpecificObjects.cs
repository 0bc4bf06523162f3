using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for handling client specific objects.
    /// </summary>
    [PublicUse]
    public interface IHandleClientSpecificObjects : IHandleClientSpecificObjectsBase
    {
        /// <summary>
        /// Gets the client id.
        /// </summary>
        Guid ClientID { get; }

        /// <summary>
        /// Gets the role.
        /// </summary>
        uint Role { get; }

        /// <summary>
        /// Determines whether the client is responsible for the given instance.
        /// </summary>
        /// <param name="instanceCoreObject">The instance.</param>
        /// <returns>True if responsible, false otherwise.</returns>
        bool IsResponsible(ICoreObject instanceCoreObject);

        /// <summary>
        /// Gets the program folder of the client.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <returns>The program folder.</returns>
        ICoreObject GetClientProgramFolder(ICoreObject controllerTarget);

        /// <summary>
        /// Gets the suggested name for the given visible part.
        /// </summary>
        /// <param name="visiblePart">The visible part.</param>
        /// <returns>The suggested name.</returns>
        string GetSuggestedName(ICoreObject visiblePart);

        /// <summary>
        /// Determines whether the given block is a client block.
        /// </summary>
        /// <param name="blockCoreObject">The block.</param>
        /// <returns>True if it is a client block, false otherwise.</returns>
        bool IsClientBlock(ICoreObject blockCoreObject);
    }

    /// <summary>
    /// Base interface for handling client specific objects.
    /// </summary>
    [PublicUse]
    public interface IHandleClientSpecificObjectsBase
    {
        /// <summary>
        /// Gets additional objects to be released together with the instance.
        /// </summary>
        /// <param name="instanceCoreObject">The instance.</param>
        /// <returns>The additional objects.</returns>
        IEnumerable<ICoreObject> GetAdditionalObjectsForRelease(ICoreObject instanceCoreObject);

        /// <summary>
        /// Gets additional objects for a PLC update.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The additional objects.</returns>
        IEnumerable<ICoreObject> GetAdditionalObjectsForPlcUpdate(ICoreObject coreObject);

        /// <summary>
        /// Called after the version content was created.
        /// </summary>
        /// <param name="copyInstanceCoreObject">The copied instance.</param>
        void AfterCreateVersionContent(ICoreObject copyInstanceCoreObject);

        /// <summary>
        /// Called after an instance was created.
        /// </summary>
        /// <param name="instanceCoreObject">The instance.</param>
        /// <param name="additionalCoreObjects">The additional objects.</param>
        void AfterCreateInstance(ICoreObject instanceCoreObject, IEnumerable<ICoreObject> additionalCoreObjects);

        /// <summary>
        /// Relinks the instance with the additional objects.
        /// </summary>
        /// <param name="instanceCoreObject">The instance.</param>
        /// <param name="additionalCoreObjects">The additional objects.</param>
        void RelinkInstanceWithAdditionalObjects(ICoreObject instanceCoreObject, IEnumerable<ICoreObject> additionalCoreObjects);

        /// <summary>
        /// Determines whether the additional object can be instantiated on the controller.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="additionalObject">The additional object.</param>
        /// <returns>True if it can be instantiated, false otherwise.</returns>
        bool CanInstantiateAdditionalObject(ICoreObject controllerTarget, ICoreObject additionalObject);

        /// <summary>
        /// Determines whether the source object has client specific usages in the type library.
        /// </summary>
        /// <param name="sourceObject">The source object.</param>
        /// <returns>True if usages exist, false otherwise.</returns>
        bool HasTypeLibraryClientSpecificUsage(ICoreObject sourceObject);

        /// <summary>
        /// Updates the client specific usages in the type library.
        /// </summary>
        /// <param name="sourceObject">The source object.</param>
        /// <param name="targetObject">The target object.</param>
        /// <returns>True if updated, false otherwise.</returns>
        bool UpdateTypeLibraryClientSpecificUsages(ICoreObject sourceObject, ICoreObject targetObject);
    }
}
