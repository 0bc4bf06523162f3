namespace Siemens.Welrator.Lang.IdentManager.DOL.CheckAdapt.Namespace {
    /// <summary>
    /// Classifies a namespace change between the old and new value.
    /// </summary>
    enum NamespaceChangeKind {

        Unchanged,
        Set,
        Removed,
        Changed,
        // Members the PLC languages name that this copy lacked: None is no change.
        None = Unchanged,
    }
}
