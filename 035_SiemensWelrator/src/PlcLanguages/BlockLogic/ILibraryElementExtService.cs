using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for handling IECPL-specific library element data.
    /// </summary>
    [PublicUse]
    public interface ILibraryElementExtService
    {
        /// <summary>
        /// Import the SMC packages from IECPLExtension.
        /// </summary>
        /// <param name="codeBlock">The code block</param>
        /// <param name="extensionXml">The SMC desription of IECPL extension.</param>
        void HandleClientExtensionData(ICoreObject codeBlock, CoreXmlBlob extensionXml);

        /// <summary>
        /// Export the SMC packages from IECPLExtension.
        /// </summary>
        /// <param name="codeBlock">The code block</param>
        /// <returns>The SMC desription of IECPL extension.</returns>
        CoreXmlBlob UpdateClientExtensionData(ICoreObject codeBlock);

        /// <summary>
        /// When part is updated and file is compiled, FindOrCreatePackageContainerHandler will be called. If part contains visible part or additional MCs, it will call to see if there is any block need to be updated.
        /// </summary>
        /// <param name="block">Block to check.</param>
        /// <param name="partNameOfUpdatedPart">Part that is updated and its FindOrCreatePackageContainerHandler is called.</param>
        /// <param name="partNameList">List of all part names like PRG_Body, PRG_Docu .... Additional parts shall return "AdditionalPart{AdditionalPartName}".</param>
        /// <returns>The part in block to update. Return a empty list or null if no block should be updated.</returns>
        List<string> NeedToUpdateClientExtensionData(ICoreObject block, string partNameOfUpdatedPart, List<string> partNameList);
    }
}
