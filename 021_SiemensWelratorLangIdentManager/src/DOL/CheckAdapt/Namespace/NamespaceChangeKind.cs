namespace Siemens.Welrator.Lang.IdentManager.DOL.CheckAdapt.Namespace {
    /// <summary>
    /// Classifies a namespace change between the old and new value.
    /// </summary>
    enum NamespaceChangeKind {

        Unchanged,
        Set,
        Removed,
        Changed,
    }
}
