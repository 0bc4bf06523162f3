namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler {
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using DOLExternalIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using PLInterface = Siemens.Welrator.PlcLanguages.PLInterface;

    /// <summary>
    /// Template data of a library instruction; the dictionaries are keyed by parameter or operation
    /// name.
    /// </summary>
    public interface IInstructionTemplates {
        IList<string> TemplateParameterNames { get; }

        IList<ISplSwType> TemplateParameterOperandSoftwareTypes { get; }

        IList<string> TemplateOperationNames { get; }

        IList<string> TemplateOperationTypes { get; }

        IDictionary<string, TypeClass> OperandTypeDict { get; }

        IDictionary<string, ISplSwType> OperandSoftwareTypeDict { get; }

        /// <summary>
        /// Holds the number of instances for each name, which is used when the template is
        /// expanded.
        /// </summary>
        IDictionary<string, int> CardinalityDict { get; }

        IDictionary<string, PLInterface.Condition> OperationDict { get; }

        IDictionary<string, PLInterface.ICallInfo> CallInfoDict { get; }

        DOLExternalIdent.IInstructionUsage InstructionUsage { get; }

        /// <summary>
        /// Filled only once the template has been expanded.
        /// </summary>
        PLInterface.ILibraryParameterInfo[] LibraryParameterInfosAfterExpand { get; }

        /// <summary>
        /// Creates a blockInterfaceInfo for the given library block.
        /// </summary>
        /// <param name="typeOfCompiler">Decides if post compiler or ident manager </param>
        DOLExternalIdent.IBlockInterfaceInfo CreateBlockInterfaceInfo(string typeOfCompiler);

        /// <summary>
        /// Returns the number of default values in the templateValueArray.
        /// The default values are the TemplateParameters, the TemplateOperationTypes
        /// and the TemplateOperationNames.
        /// </summary>
        int TemplateValueCount { get; }
    }
}
