namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    /// <summary>The access function result</summary>
    [PublicUse]
    [System.Diagnostics.DebuggerDisplay("lookup: {State} - {Member}")]
    public struct AccessResult
    {
        /// <summary>Gets the result state</summary>
        public AccessLookupResult State { get; private set; }

        /// <summary>Gets the resulting member if found.</summary>
        public IMember Member { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="AccessResult"/> struct.</summary>
        /// <param name="member">The member.</param>
        /// <param name="state">The lookup result state.</param>
        public AccessResult(IMember member, AccessLookupResult state)
            : this()
        {
            // The this() call in the header lets the auto-properties be assigned in a struct
            // constructor. Member stays null when only a state is given.
            Member = member;
            State = state;
        }

        /// <summary>Initializes a new instance of the <see cref="AccessResult"/> struct.</summary>
        /// <param name="state">The lookup result state.</param>
        public AccessResult(AccessLookupResult state)
            : this(null, state)
        { }
    }
}
