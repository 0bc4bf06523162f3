namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the arguments provided with a <see cref="PLDebugInterface.MarkJobResult"/>event.
    /// </summary>
    [PublicUse]
    public class MarkJobResultArgs : JobResultArgs
    {
        /// <summary>
        /// Gets or sets the list of idents which are equivalent to the event arguments.
        /// </summary>
        /// <value>
        /// The list of idents which are equivalent to the event arguments.
        /// </value>
        public List<IIdent> Idents
        {
            // Null until assigned; it is not initialized to an empty list.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the mark job changes, which were calculated if a configurefilterjob has been entered.
        /// </summary>
        public MarkJobChanges MarkJobChanges
        {
            // Only calculated when a configure filter job was entered, so it may stay at its
            // default.
            get;
            set;
        }
    }
}
