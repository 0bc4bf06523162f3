using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>The view elements the members of a block change are looked up in.</summary>
    internal static class PEViewProvider
    {
        /// <summary>The full member: every element of the interface.</summary>
        public const ViewElements FullMember = ViewElements.Full;
    }
}
