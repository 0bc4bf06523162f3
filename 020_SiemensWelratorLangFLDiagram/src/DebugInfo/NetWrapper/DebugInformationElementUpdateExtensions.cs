namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

    /// <summary>
    /// The link updates of the debug information wrappers (which implement them explicitly), as the
    /// debug information net calls them on each wrapper.
    /// </summary>
    internal static class DebugInformationElementUpdateExtensions
    {
        public static void UnlinkDebugInformationElement(this IDebugInformationElementUpdate element)
        {
            element.UnlinkDebugInformationElement();
        }

        public static bool IsLinkedToFldElement(this IDebugInformationElementUpdate element, IFLDNetElement netElement)
        {
            return element.IsLinkedToFldElement(netElement);
        }

        /// <summary>
        /// Relinks the wrapper with the given connection wrappers; without any, it keeps none (as for null).
        /// </summary>
        public static void RelinkDebugInformationElement(this IDebugInformationElementUpdate element, params DebugInformationElementBase[] newConnections)
        {
            element.RelinkDebugInformationElement(newConnections.Length == 0 ? null : newConnections);
        }
    }
}
