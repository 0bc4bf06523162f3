namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using System;

    /// <summary>
    /// Internal code block view that adds compile unit handling, library data and register passing.
    /// </summary>
    public interface ICodeBlockInternal : ICodeBlock, IBlockInternal
    {
        /// <summary>
        /// Gets or sets the offset of the block name (first character) of the code block
        /// </summary>
        int BlockNameOffset { get; set; }

        /// <summary>
        /// Resets the variable blob and removes all compile unit list items.
        /// </summary>
        void ResetCompileUnits();

        /// <summary>
        /// Gets the library element namespace.
        /// </summary>
        /// <value>The library element namespace.</value>
        LibraryElementNamespace LibraryElementNamespace { get; }

        /// <summary>
        /// Gets or sets whether the code block is global.
        /// </summary>
        bool IsGlobal { get; set; }

        /// <summary>
        /// Gets if block uses implicit register passing (ie. library type or new type created in V17 FB)
        /// </summary>
        bool UsesImplicitRegisterPassingDirect { get; }

        /// <summary>
        /// Returns true if this type of block may use implicit register passing
        /// that means not a BRIVOBEX FB.
        /// </summary>
        bool SupportsImplicitRegisterPassing();

        /// <summary>
        /// Gives access to library conformance checks for this block.
        /// </summary>
        ILibraryConformanceProvider LibraryConformanceProvider { get; }

        /// <summary>
        /// General binding data, can be null if not supported
        /// </summary>
        IGeneralBindingData GeneralBindingData { get; }

        /// <summary>
        /// Dispose the result to end the compiling indication.
        /// </summary>
        IDisposable IndicateCompiling();

        /// <summary>
        /// Gets the original library name.
        /// </summary>
        string OriginalLibraryName { get; set; }
    }
}
