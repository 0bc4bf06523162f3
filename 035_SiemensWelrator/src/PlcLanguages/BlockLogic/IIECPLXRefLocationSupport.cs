using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for obtaining a xref location description for an user variable on the on the content of a callers code block.
    /// </summary>
    [PublicUse]
    public interface IIECPLXRefLocationSupport
    {
        /// <summary>
        /// Get a description of the location for a given block and ident.
        /// </summary>
        /// <param name="blockObject">The block to get the description for.</param>
        /// <param name="identObject">Variable ident.</param>
        /// <param name="locationIndex">Index of ident occurrence.</param>
        /// <returns>An description for the given ident.</returns>
        string GetLocationText(ICoreObject blockObject, ICoreObject identObject, int locationIndex);

        /// <summary>
        /// Executes goto for a given location of a block and ident.
        /// </summary>
        /// <param name="blockObject">The block to navigate to.</param>
        /// <param name="identObject">Variable ident.</param>
        /// <param name="locationIndex">Index of ident location.</param>
        /// <param name="arguments">Additional arguments (mainly used to transport xRefCache value).</param>
        void GotoLocation(ICoreObject blockObject, ICoreObject identObject, int locationIndex, NameObjectCollection arguments);
    }
}
