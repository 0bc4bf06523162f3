namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download
{
    /// <summary>
    /// Provides the reason for forcing a reinit of a datablock.
    /// </summary>
    internal enum ReInitReason
    {
        /// <summary>
        /// The reason for reinit has not been defined
        /// </summary>
        Undefined,

        /// <summary>
        /// Online an offline structure are incompatible and must be prepared for reinit.
        /// </summary>
        IncompatibleStructure,

        /// <summary>
        /// The Variable name or Type Reference has changed in the sense of breaking structural compatibility.
        /// </summary>
        NameOrTypeChange,

        /// <summary>
        /// Online DB contains no reserve, offline DB has no fixed size and it doesn't fit into what is already available.
        /// </summary>
        ReInitDespiteReserve,

        /// <summary>
        /// Change of the retain attribute for a classic DB. With this, the entire DB is re-initialized.
        /// </summary>
        ClassicDbRetainAttributeChange,

        /// <summary>
        /// A user forces a reinit though no criteria is met.
        /// </summary>
        ForceDownloadWithReInit
    }
}
