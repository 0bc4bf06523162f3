namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Menu items to be used in methods which require the reference
    /// to the originating menu item.
    /// </summary>
    internal enum MenuItems
    {
        DefaultCut,
        DefaultCopy,
        DefaultPaste,
        DefaultDelete,
        DefaultAddNew,
        NewOleObject,
        Edit,
        LoadFromFile,
        /// <summary>
        /// Count is the last member, so its value equals the number of items before it (8). Add new
        /// items above it.
        /// </summary>
        Count
    }
}
