using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    /// <summary>
    /// The TagWindow will use this structure to request changes in the TagView.
    /// </summary>
    internal struct TagInfo
    {
        /// <summary>
        /// The name of the tag.
        /// </summary>
        internal string Name;

        /// <summary>
        /// The address of the tag.
        /// </summary>
        internal string Address;

        /// <summary>
        /// The tag table of the tag.
        /// </summary>
        internal string TagTable;

        /// <summary>
        /// The comment of the tag.
        /// </summary>
        internal string Comment;

        /// <summary>
        /// The operation which must be executed by the TagView.
        /// </summary>
        internal TagOperation TagOperation;

        /// <summary>
        /// The <see cref="PropertyContainer"/> of the tag.
        /// </summary>
        internal TagPropertyContainer Container;
    }
}
