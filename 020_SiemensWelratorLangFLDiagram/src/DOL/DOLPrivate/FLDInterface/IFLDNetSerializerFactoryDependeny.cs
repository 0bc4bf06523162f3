using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// interface between serialization and other parts of fld
    /// </summary>
    internal interface IFLDNetSerializerFactoryDependeny
    {
        /// <summary>
        /// A narrower set of dependencies than IFLDNetDependency, exposing only what serialization
        /// needs.
        /// </summary>
        ICompileUnit CompileUnit { get; }
        IIdentManager IdentManager { get; }
        IWorkingContext WorkingContext { get; }
        IBlock ParentBlock { get; }
        IOperandTypeStringConverter OperandTypeStringConverter { get; }
        /// <summary>
        /// When UseLegacySupport is set, serialization uses legacy handling during both read and
        /// write.
        /// </summary>
        IBlockLogicExtractionInterface BlockLogicExtractionInterface { get; }

        /// <summary>
        /// Serialization should use legacy support during read and write, if this flag is enabled
        /// </summary>
        bool UseLegacySupport { get; }
    }
}
