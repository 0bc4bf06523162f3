using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport
{
    /// <summary>
    /// Interface for a service that managed the access to the ident depository data.
    /// </summary>
    [Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUse()]
    public interface IIdentDepositoryXml
    {
          
        /// <summary>
        /// Gets the ident reference id of an exported xml fragment.
        /// </summary>
        /// <param name="identXml">The xml fragment of the ident.</param>
        /// <returns>The ident reference id of an ident in a processing unit.</returns>
        int GetIdentRefIdForXml(string identXml);

        /// <summary>
        /// Gets idents in an xml with Information about the current use of the idents in a processing unit.
        /// </summary>        
        /// <param name="externalXml">The xml fragment of the idents.</param>
        /// <returns>A list of OperandUpdateInfos for all idents in the xml. </returns>
        List<OperandUpdateInfo> GetIdentsForXml(string externalXml);

        /// <summary>
        /// Gets the count of idents in an xml.
        /// </summary>        
        /// <param name="externalXml">The xml fragment of the idents.</param>
        /// <returns>The count of idents in the xml.</returns>
        int GetNumberofIdentsForXml(string externalXml);
    }    
}
