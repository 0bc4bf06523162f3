using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>Values the block interface uses in several places.</summary>
    internal static class Constants
    {
        /// <summary>The elements of a view that finds any member by its id: those a data view takes by default.</summary>
        public const ViewElements defaultViewElements = ViewElements.All;
    }
}
