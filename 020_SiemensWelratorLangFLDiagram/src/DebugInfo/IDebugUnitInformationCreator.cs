using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// factory interface for the creation from debug information for the specified framework version
    /// </summary>
    internal interface IDebugUnitInformationCreator
    {
        /// <summary>
        /// the compile unit for the debug information
        /// </summary>
        ICompileUnit CompileUnit { get; }

        /// <summary>
        /// aborts the actual creation and sets the DI as invalid
        /// </summary>
        void Abort();
    }
}
