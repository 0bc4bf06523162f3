namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    using System;
    using Siemens.Welrator.Safety.Interface.KnowHow;

    /// <summary>
    /// Contains information to get the equivalent OpnsPropagationMacro from the
    /// mapping table, even if the released version has changed; for example
    /// contains the private CompilerSelector and the guid that helps identify the OSP version.
    /// </summary>
    internal class PropagationMacroSelector : IPropagationMacroSelector, IEquatable<IPropagationMacroSelector>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropagationMacroSelector" /> class.
        /// </summary>
        /// <param name="privateCompilerSelector">key of the OpnsPropagationMacro.</param>
        /// <param name="versionGuid">OSP version guid.</param>
        public PropagationMacroSelector(string privateCompilerSelector, string versionGuid)
        {
            // Both values must be non-null, because equality and hashing use them without checks.
            if (privateCompilerSelector == null)
            {
                throw new ArgumentNullException("privateCompilerSelector");
            }

            if (versionGuid == null)
            {
                throw new ArgumentNullException("versionGuid");
            }

            this.VersionGuid = versionGuid;
            this.PrivateCompilerSelector = privateCompilerSelector;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets privateCompilerSelector.
        /// </summary>
        public string PrivateCompilerSelector { get; }

        /// <summary>
        /// Gets the OSP version guid.
        /// </summary>
        public string VersionGuid { get; }

        #endregion

        #region IEquatable

        public override bool Equals(object obj)
        {
            // An object that is not an IPropagationMacroSelector becomes null here and so compares
            // unequal.
            return this.Equals(obj as IPropagationMacroSelector);
        }

        public override int GetHashCode()
        {
            // Equal selectors hold equal strings, so their hashes match; the constructor's null
            // checks keep these calls from throwing.
            return this.PrivateCompilerSelector.GetHashCode() + this.VersionGuid.GetHashCode();
        }

        public bool Equals(IPropagationMacroSelector other)
        {
            if (other == null)
            {
                return false;
            }

            // Comparison is ordinal and case-sensitive, so guids differing only in letter case are
            // different selectors. Any implementation of the interface with the same values counts
            // as equal.
            return this.PrivateCompilerSelector.Equals(other.PrivateCompilerSelector) &&
                this.VersionGuid.Equals(other.VersionGuid);
        }

        #endregion
    }
}
