using Siemens.Automation.ObjectFrame.Meta;

namespace  Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Describes one link to watch: the kind of change, the relation id, and an optional filter of
    /// object types.
    /// </summary>
    public interface ILinkChangeDescription
    {
        /// <summary>
        /// Gets the type of the link change.
        /// </summary>
        /// <value>The type of the link change.</value>
        LinkChangeTypes LinkChangeType { get; }
        /// <summary>
        /// Gets the relation id.
        /// </summary>
        /// <value>The relation id.</value>
        int RelationId { get; }

        /// <summary>
        /// Gets the type filter.
        /// </summary>
        /// <value>The type filter.</value>
        TypeId[] TypeFilter { get; }

    }
}
