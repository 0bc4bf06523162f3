using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    /// <summary>
    /// This interface is a marker for the favorites view.
    /// </summary>
    internal interface IFavoritesView : IView
    {
        /// <summary>
        /// Access to the favorites control (hosted by the view).
        /// </summary>
        FavouritesControl FavoritesControl { get; }
    }
}
