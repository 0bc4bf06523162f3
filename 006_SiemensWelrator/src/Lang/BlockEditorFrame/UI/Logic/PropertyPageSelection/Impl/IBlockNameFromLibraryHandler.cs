using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.Impl
{
    /// <summary>
    /// Provides methods for handling block names from a library.
    /// </summary>
    /// <remarks>
    /// This interface is used to check if a block is a library block and to retrieve a read-only property adapter for the block name.
    /// </remarks>
    public interface IBlockNameFromLibraryHandler
    {
        /// <summary>
        /// The read-only adapter and container are for library blocks, whose name cannot be edited.
        /// </summary>
        bool IsLibraryBlock();

        IPropertyAdapter GetBlockNameFromLibraryReadOnlyPropertyAdapter();

        IPropertyContainer GetBlockNameFromLibraryReadOnlyPropertyContainer(IPropertyContainer internalContainer);
    }
}
