/*
 * Describes a block's compiled, loadable binary: when it was compiled, whether it is valid and
 * protected, its library conformance and its source object.
 */
using System;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The loadable (compiled) binary of a block, classic or plus.
    /// </summary>
    public interface IBaseLoadableBinary
    {
        DateTime CompileTime { get; set; }

        bool IsValid { get; }

        /// <summary>
        /// Takes the block interface results of a compile.
        /// </summary>
        void SetBlockInterfaceResults(CompileResult results);

        LibraryConformanceState LibraryConformance { get; set; }
        IIECPLObject SourceObject { get; }
        bool IsBlockSecure { get; }
    }
}
