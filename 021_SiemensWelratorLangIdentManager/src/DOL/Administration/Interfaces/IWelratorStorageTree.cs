namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {
    /// <summary>
    /// Tree of the storage idents (tags and data block members) keyed by path, like the tree of
    /// interface accesses.
    /// </summary>
    interface IWelratorStorageTree {
    }
}
