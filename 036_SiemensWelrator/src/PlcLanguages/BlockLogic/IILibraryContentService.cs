using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.TieControls;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.SwTarget.Internal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Browses installed library content for trees, version dependencies and type information.
    /// Several members return null for software libraries, because the MDD there does not support
    /// them, and an empty result when a version is not found. Callers must tell these two results
    /// apart.
    /// </summary>
    public interface ILibraryContentService
    {
        /// <summary>
        /// Occurs when [project profile changed event].
        /// </summary>
        event EventHandler<ProjectProfileChangedEventArgs> ProjectProfileChangedEvent;

        /// <summary>
        /// Gets the basic tree.
        /// </summary>
        /// <param name="filterCallBack">The filter call back.</param>
        /// <param name="controllerTarget">The controller target.</param>
        /// <returns>Siemens.Welrator.PlcLanguages.BlockLogic.IGuiNode[].</returns>
        IGuiNode[] GetBasicTree(LCSDefines.FilterCallBack filterCallBack, ICoreObject controllerTarget);
        /// <summary>
        /// Gets the unprofiled basic tree.
        /// </summary>
        /// <param name="filterCallBack">The filter call back.</param>
        /// <param name="libraryPlcFamily">The library PLC family.</param>
        /// <returns>Siemens.Welrator.PlcLanguages.BlockLogic.IGuiNode[].</returns>
        IGuiNode[] GetUnprofiledBasicTree(LCSDefines.FilterCallBack filterCallBack, string libraryPlcFamily);

        /// <summary>
        /// Gets the version dependency information for an element. For SW underlying MDD the function does not work.
        /// </summary>
        /// <param name="versionGuid">GUID for the version</param>
        /// <returns>array of dependant GUID. Empty if the version does not exist in the environment.
        /// Null if it concerns a software library (MDD is not supported.)
        /// </returns>
        Guid[] GetDependantElementVersions(Guid versionGuid);

        /// <summary>
        /// Gets the version dependency information for an element. For SW underlying MDD the function does not work.
        /// </summary>
        /// <param name="versionGuid">GUID for the version</param>
        /// <returns>array of needed GUID. Empty if the version does not exist in the environment.
        /// Null if it concerns a software library (MDD is not supported).
        /// </returns>
        Guid[] GetNeededElementVersions(Guid versionGuid);

        /// <summary>
        /// Gets the library type information.
        /// </summary>
        /// <param name="versionGuid">GUID for the version</param>
        /// <returns>empty IILibraryInfoElement object. null if it concerns a software library (MDD is not supported) or the software library does not support programming sae and type safety.</returns>
        ILibraryInfoElement GetLibraryInfoElement(Guid versionGuid);
        /// <summary>
        /// Gets the PLC classic name to version GUID hash table.
        /// </summary>
        /// <param name="libNamespace">library name space the requirements for  1. PLC classic Srt</param>
        /// <returns>Hash table with keys as PLC classic names and Values as HashTable of VersionGUID_new as string and  typeGUID_new as string
        ///  returns null if no element type block with the PLC classic name string was found
        /// </returns>
        /// <remarks>PLC classic name string must be non empty, and of minumum length 1, assume strings have been trimmed</remarks>
        IDictionary<string, IDictionary<string, Guid>> PlcClassicNameHtTypeGuidHt(LibraryElementNamespace libNamespace);

        /// <summary>
        /// Retrieves all versions.
        /// </summary>
        /// <param name="typeGuid">The type GUID.</param>
        /// <param name="controllerTarget">The controller target.</param>
        /// <returns>List&lt;Guid&gt;.</returns>
        List<Guid> RetrieveAllVersions(Guid typeGuid, ICoreObject controllerTarget);
    }

    /// <summary>
    /// Internal extension that resolves the version GUID which a type GUID maps to for one
    /// controller target. It is visible only inside this assembly, so outside callers reach it only
    /// through the public ILibraryContentService members.
    /// </summary>
    internal interface ILibraryContentServiceInternal : ILibraryContentService
    {
        /// <summary>
        /// The result depends on the controller target, so the same type GUID can yield different
        /// version GUIDs on different targets.
        /// </summary>
        Guid GetVersionGuid(Guid typeGuid, ICoreObject controllerTarget);
    }
}
