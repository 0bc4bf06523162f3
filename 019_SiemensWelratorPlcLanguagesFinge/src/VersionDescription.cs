namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    using System;
    using Siemens.Welrator.PlcLanguages.FingerprintService.Extensions;

    /// <summary>
    /// Provides both a <see cref="System.Version"/> and the string representation of the version or language.
    /// </summary>
    internal class VersionDescription : IVersionDescription
    {
        /// <summary>
        /// Fallback when neither form was given or the string did not yield a version.
        /// </summary>
        private static readonly Version s_EmptyVersion = new Version(0, 0);
        private static readonly string s_EmptyVersionString = s_EmptyVersion.ToString();
        private Version m_VersionBackingField;
        private string m_VersionStringBackingField;

        /// <summary>
        /// Initializes a new instance of the <see cref="VersionDescription"/> class.
        /// </summary>
        /// <param name="version">Version to use for the <see cref="VersionDescription"/>.</param>
        public VersionDescription(Version version)
        {
            this.m_VersionBackingField = version;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VersionDescription"/> class.
        /// </summary>
        /// <param name="versionString">Version or language to use for the <see cref="VersionDescription"/>.</param>
        public VersionDescription(string versionString)
        {
            this.m_VersionStringBackingField = versionString;
        }

        /// <summary>
        /// Gets a supported version. Contains a valid version if specified.
        /// Otherwise returns the version with the version and revision 0.0.
        /// </summary>
        Version IVersionDescription.Version
        {
            get
            {
                if (this.m_VersionBackingField == null)
                {
                    // Parsed lazily on first access; a string that is not a valid version, such as
                    // a language name, yields the empty version 0.0 instead.
                    this.m_VersionBackingField = this.m_VersionStringBackingField != null && Version.TryParse(this.m_VersionStringBackingField, out Version parsed) ? parsed : null;
                }

                return this.m_VersionBackingField ?? s_EmptyVersion;
            }
        }

        /// <summary>
        /// Gets a supported IEC language. Contains the IEC language string if specified. Otherwise returns <c>null</c>.
        /// </summary>
        string IVersionDescription.VersionString
        {
            get
            {
                // Derived once from the version and then cached; it can stay null if no version
                // was given either.
                this.m_VersionStringBackingField ??= this.m_VersionBackingField.ToMinimalLengthStringOrNull();
                return this.m_VersionStringBackingField ?? (string)null;
            }
        }
    }
}
