using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{

    /// <summary>
    /// This interface contains all function that can be used to manage the blocks of implementation and instantiation
    /// of the implementaion options
    /// </summary>
    [PublicUse]
    [SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1517:EnclosingBracesMustBeFollowedByBlankLine", Justification = "Locked in StyleCop version is outdated.")]
    public partial interface ILibraryElementServices
    {
        /// <summary>
        ///  Gets the state of the IEN/EN and Q0/ENO pins
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Too much clutter for all elements")]
        bool EnEno { get; }

        /// <summary>
        /// Returns the implemeted block of the Instruction based on the template values given
        /// </summary>
        /// <param name="paramName">List of paramName of templateValue</param>
        /// <param name="paramType">List of paramTypes of templateValue</param>
        /// <param name="operationName">List of operationName of templateValue</param>
        /// <param name="operationType">List of operationTypes of templateValue</param>
        /// <param name="typeOfCompiler">Name of the type of Compiler</param>
        /// <param name="copyBlockToPnv">This parameter controls whether the instantiation of the block shall be placed in the Pnv</param>
        /// <returns>
        /// returns the CodeBlock Object
        ///</returns>
        ICoreObject GetCodeBlock(IList<string> paramName, IList<ISplSwType> paramType, IList<string> operationName, IList<string> operationType, string typeOfCompiler = null, bool copyBlockToPnv = false);

        /// <summary>
        /// Copies the current code block to target. If a code block already exists in target, it is removed and a new one is placed.
        /// </summary>
        /// <param name="originalPartName">Specifies the code block in SPL.</param>
        /// <param name="templateParameter">The template parameter.</param>
        /// <param name="typeOfCompiler">The type of compiler.</param>
        /// <returns>
        ///   <c>true</c> if [is copy to target active]; otherwise, <c>false</c>.
        /// </returns>
        bool CopyCurrentCodeBlockToTarget(string originalPartName, ITemplateParameterLists templateParameter, string typeOfCompiler);

        /// <summary>
        /// Returns the implemeted block of the Instruction based on the template values given
        /// </summary>
        /// <param name="paramName">List of paramName of templateValue</param>
        /// <param name="paramType">List of paramTypes of templateValue</param>
        /// <param name="operationName">List of operationName of templateValue</param>
        /// <param name="operationType">List of operationTypes of templateValue</param>
        /// <param name="typeOfCompiler">Name of the type of Compiler</param>
        /// <returns>DataTypeName of Block
        ///</returns>
        string GetDataTypeName(IList<string> paramName, IList<ISplSwType> paramType, IList<string> operationName, IList<string> operationType, string typeOfCompiler = null);

        /// <summary>
        /// Gets the default name.
        /// </summary>
        /// <param name="partName">Name of the part to which the default name should be created.</param>
        /// <returns></returns>
        MultiLanguageString GetDefaultName(string partName);

        /// <summary>
        /// Gets the data type conditions.
        /// </summary>
        /// <param name="paramNamesList">The param names list.</param>
        /// <param name="paramTypesList">The parameter types list.</param>
        /// <param name="operationNamesList">The operation names list.</param>
        /// <param name="operationTypesList">The operation types list.</param>
        /// <param name="typeOfCompiler">The type of compiler.</param>
        /// <param name="paramNameToLookup">The parameter name to lookup.</param>
        /// <returns></returns>
        IList<DataTypeConditions> GetDataTypeConditions(IList<string> paramNamesList, IList<ISplSwType> paramTypesList, IList<string> operationNamesList, IList<string> operationTypesList, string typeOfCompiler, string paramNameToLookup);

        /// <summary>
        /// Gets the template cardinality.
        /// </summary>
        /// <param name="templateCardinalityName">The template cardinality name.</param>
        /// <param name="typeOfCompiler">The type of compiler.</param>
        /// <returns></returns>
        int GetTemplateCardinality(string templateCardinalityName, string typeOfCompiler);

        /// <summary>
        /// Gets the template parameter types.
        /// </summary>
        /// <param name="templateParameterName">Name of the template parameter.</param>
        /// <param name="typeOfCompiler">The type of compiler.</param>
        /// <returns></returns>
        IList<ISplSwType> GetTemplateParameterTypes(string templateParameterName, string typeOfCompiler);

        /// <summary>
        /// Gets the template parameter types.
        /// </summary>
        /// <param name="templateParameterName1">The template parameter name1.</param>
        /// <param name="templateParameterName2">The template parameter name2.</param>
        /// <param name="templateParameterTyp2">The template parameter typ2.</param>
        /// <param name="typeOfCompiler">The type of compiler.</param>
        /// <returns></returns>
        IList<ISplSwType> GetTemplateParameterTypes(string templateParameterName1, string templateParameterName2, string templateParameterTyp2, string typeOfCompiler);

        /// <summary>
        /// Gets the template operations.
        /// </summary>
        /// <param name="templateOperationName">Name of the template operation.</param>
        /// <param name="typeOfCompiler">The type of compiler.</param>
        /// <returns></returns>
        List<string> GetTemplateOperations(string templateOperationName, string typeOfCompiler);
    }
}
