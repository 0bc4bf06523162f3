using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Internal library element queries, most of them keyed by template name, code block name and
    /// compiler type.
    /// </summary>
    public interface ILibraryElementServicesInternal : ILibraryElementServices
    {
        /// <summary>
        /// The fill word text of the library element.
        /// </summary>
        string GetFillWord();
        /// <summary>
        /// Service id used for this element.
        /// </summary>
        string GetDlcServiceId();
        /// <summary>
        /// Tells whether the named template cardinality is set in the PLC array for the given
        /// compiler type.
        /// </summary>
        bool IsCardinalitySetInPlcArray(string templateCardinalityName, string typeOfCompiler);
        /// <summary>
        /// The parameter and operation lists are passed side by side, so entries at the same
        /// position belong together.
        /// </summary>
        int GetTemplateCardinality(string templateCardinalityName, IList<string> paramName, IList<ISplSwType> paramType, IList<string> operationName, IList<string> operationType, string typeOfCompiler);
        /// <summary>
        /// Whether ENO can be deactivated for this element.
        /// </summary>
        bool EnoIsDeactivateable { get; }
        /// <summary>
        /// With typeOfCompiler left null, the lookup is made without a compiler type.
        /// </summary>
        IList<ISplSwType> GetTemplateParameterTypesForCodeBlockAndCompilerType(string templateParameterName, string codeBlockName, string typeOfCompiler = null);

        /// <summary>
        /// Given a code block, this function queries for the TypeOfCompiler configured.
        /// A typeOfCompiler can be group wide identifier for a group of code blocks configured
        /// to use specific type of compiler.
        /// However, an additional configuration on the block level overrides it.
        /// </summary>
        IList<string> GetTypeOfCompilerForCodeBlock(string codeBlockName);
        /// <summary>
        /// Operations of the named template for one code block.
        /// </summary>
        IList<string> GetTemplateOperationsForCodeBlock(string templateOperationName, string codeBlockName);
        /// <summary>
        /// Names of the private compilers of this element.
        /// </summary>
        IList<string> GetPrivateCompiler();
        /// <summary>
        /// When it returns true, parentName and reqVersion describe the parent in conflict.
        /// </summary>
        bool ParentVersionConflictInfo(out string parentName, out string reqVersion);
        /// <summary>
        /// Version text meant for display.
        /// </summary>
        string DisplayVersion { get; }
    }
}
