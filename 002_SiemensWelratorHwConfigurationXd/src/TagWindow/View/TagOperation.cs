namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    /// <summary>
    /// The operation which request the correspindig <see cref="TagInfo"/> object
    /// to the <see cref="TagViewUpdate"/> event subscriber.
    /// </summary>
    internal enum TagOperation
    {
        /// <summary>
        /// Updates the name of a tag in the grid.
        /// </summary>
        UpdateName = 0,

        /// <summary>
        /// Updates the comment of a tag in the grid.
        /// </summary>
        UpdateComment = 1,

        /// <summary>
        /// Updates the tag table of a tag in the grid.
        /// </summary>
        UpdateTagtable = 2,

        /// <summary>
        /// Deletes the comment of a tag in the grid.
        /// </summary>
        DeleteComment = 3,

        /// <summary>
        /// Deletes a tag in the grid.
        /// </summary>
        DeleteTag = 4
    }
}
