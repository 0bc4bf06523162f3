using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// This helper interface is used to dependency adding and getting in IECPLExtension.
    /// </summary>
    [PublicUse]
    public interface ILibraryDependencyHelper
    {
        /// <summary>
        /// Parses the additionalDependencyInfo of the dpendency object to check if it is a AdditonalInterfaceRole.
        /// </summary>
        /// <param name="additionalDependencyInfo">The additional dependency info.</param>
        /// <param name="role">Role name.</param>
        /// <returns>True if it is a AdditonalInterfaceRole.</returns>
        bool TryGetRole(string additionalDependencyInfo, out string role);

        /// <summary>
        /// Parses the additionalDependencyInfo of the dpendency object to check if it is a AdditonalInterfaceRole.
        /// </summary>
        /// <param name="additionalDependencyInfo">The additional dependency info.</param>
        /// <param name="crypticName">CrypticName.</param>
        /// <returns>True if it is a AdditonalInterfaceRole.</returns>
        bool TryGetCrypticName(string additionalDependencyInfo, out string crypticName);

        /// <summary>
        /// Creates an AdditonalInterfaceRole object according to the given interface role name, adds needed information into it, and add it as additionolInfo of the inidentifiers.  
        /// Add a dependency of the version object on the version object containing InterfaceID.
        /// </summary>
        /// <param name="role">The interface role name.</param>
        /// <param name="identName">The ident name which contains the interface role.</param>
        /// <param name="visiblePart">The visible part where the ident object is in.</param>
        /// <param name="dependencyGuid">The Guid of interface type.</param>
        /// <param name="additionalDependencyInfo">The additionoal dependency info for the dependency object.</param>
        /// <param name="versionObject">The version object.</param>
        void AddDependencyIdentifiers(string role, string identName, ICoreObject visiblePart, Guid dependencyGuid, string additionalDependencyInfo, IVersionObject versionObject);

        /// <summary>
        /// Gets the name from additional part name which may including an suffix.
        /// </summary>
        /// <param name="partName">The additional part name which may including an suffix.</param>
        /// <returns>The name of the additional part.</returns>
        string GetNameFromAdditionalPartName(string partName);
    }
}
