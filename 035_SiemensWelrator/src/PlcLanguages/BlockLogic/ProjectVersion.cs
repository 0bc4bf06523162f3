using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using StructuringLevel = Siemens.Automation.CommonServices.StructuringLevel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Automation.CommonServices.ReleaseManagement;
    using Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// Information about the versions.
    /// </summary>
    [PublicUse]
    public static class ProjectVersionConstants
    {
        /// <summary>
        /// Default format for backwards compatibility project format, depends on ES settings.
        /// </summary>
        public const ProjectVersion BackwardCompatibilityProject = ProjectVersion.V21_00;

        /// <summary>
        /// Default format for backwards compatibility online format, depends on ES settings.
        /// </summary>
        public const ProjectVersion BackwardCompatibilityOnline = ProjectVersion.V21_00;
        
        /// <summary>
        /// Default format for backwards compatibility online format, depends on ES settings.
        /// </summary>
        public const ProjectVersion BackwardCompatibilityCardReader = ProjectVersion.V21_00;

        /// <summary>
        /// This constant is used for video engines, as well as ITD and PLCopen ST export/import.  
        /// Version 15 = Project Format is V16.    
        /// for further information please see <see cref="StructuringLevel"/>
        /// </summary>
        public const long ESFunctionalityLevel = 15;

        /// <summary>
        /// This constant is used for BRIVOBEX language version.
        /// Version 15 = BRIVOBEX language version V16.   
        /// for further information please see <see cref="StructuringLevel"/>
        /// </summary>
        public const long ESLanguageLevel = 15;

        /// <summary>
        /// V14.0 = 14.0.0.0
        /// </summary>
        public static readonly Version V14_00 = ProjectVersionUtil.ToNewVersionObject(ProjectVersion.V14_00);

        /// <summary>
        /// V14.0.1 = 14.0.0.1
        /// </summary>
        public static readonly Version V14_01 = ProjectVersionUtil.ToNewVersionObject(ProjectVersion.V14_01);

        /// <summary>
        /// V15.0 = 15.0.0.0
        /// </summary>
        public static readonly Version V15_00 = ProjectVersionUtil.ToNewVersionObject(ProjectVersion.V15_00);

        /// <summary>
        /// V15.1 = 15.1.0.0
        /// </summary>
        public static readonly Version V15_10 = ProjectVersionUtil.ToNewVersionObject(ProjectVersion.V15_10);       

        /// <summary>
        /// V16.0 = 16.0.0.0
        /// </summary>
        public static readonly Version V16_00 = ProjectVersionUtil.ToNewVersionObject(ProjectVersion.V16_00);

        /// <summary>
        /// V17.0 = 17.0.0.0
        /// </summary>
        public static readonly Version V17_00 = ProjectVersionUtil.ToNewVersionObject(ProjectVersion.V17_00);

        /// <summary>
        /// V18.0 = 18.0.0.0
        /// </summary>
        public static readonly Version V18_00 = ProjectVersionUtil.ToNewVersionObject(ProjectVersion.V18_00);

        /// <summary>
        /// V18.1 = 18.1.0.0
        /// </summary>
        public static readonly Version V18_01 = ProjectVersionUtil.ToNewVersionObject(ProjectVersion.V18_01);

        /// <summary>
        /// V19.0 = 19.0.0.0
        /// </summary>
        public static readonly Version V19_00 = ProjectVersionUtil.ToNewVersionObject(ProjectVersion.V19_00);

        /// <summary>
        /// V20.0 = 20.0.0.0
        /// </summary>
        public static readonly Version V20_00 = ProjectVersionUtil.ToNewVersionObject(ProjectVersion.V20_00);

        /// <summary>
        /// V21.0 = 21.0.0.0
        /// </summary>
        public static readonly Version V21_00 = ProjectVersionUtil.ToNewVersionObject(ProjectVersion.V21_00);

        /// <summary>
        /// The current version = Max
        /// </summary>
        public static readonly Version Current = ProjectVersionUtil.ToNewVersionObject(ProjectVersion.V21_00);
    }

    /// <summary>
    /// Utility class for the handling of versions.
    /// </summary>
    [PublicUse]
    public static class ProjectVersionUtil
    {
        /// <summary>
        /// Gets the file extension from a given project version. (Name of the extension without dot.)
        /// </summary>
        /// <param name="projectVersion">The version to parse.</param>
        /// <returns>The extension.</returns>
        public static string GetProjectFileExtension(ProjectVersion projectVersion)
        {
            // Only major and minor are used; build and revision are ignored. Substring(1) drops
            // the leading dot. For example, 15.1 gives "ap15_1" and 16.0 gives "ap16".
            Version version = projectVersion.ToVersion();
            if (version.Minor > 0)
            {
                return string.Format("{0}{1}_{2}", PortalProjectExtension.Substring(1), version.Major, version.Minor);
            }

            return string.Format("{0}{1}", PortalProjectExtension.Substring(1), version.Major);
        }

        /// <summary>
        /// Returns the project directories correspond within a project (e.g. used in <see cref="PLC.PLCProjectSystem"/>.
        /// </summary>
        /// <returns>String - normalized project directory string.</returns>
        public static string GetProjectDirectorySuffix(ProjectVersion projectVersion)
        {
            // V18_01 shares the directory of V18_00.
            if (projectVersion == ProjectVersion.V18_01) {
                return GetProjectDirectorySuffix(ProjectVersion.V18_00);
            }
            Version version = projectVersion.ToVersion();
            var dirName = new System.Text.StringBuilder("V"); // add 'V' as prefix
            dirName.Append(version.Major);
            if (version.Minor > 0)
            {
                dirName.Append(".").Append(version.Minor); // versions below 15.0 do not have Minor
            }
            if (version.Build > 0)
            {
                dirName.Append("_SP").Append(version.Build); // versions below 15.1_update1 do not have Build
            }
            return dirName.ToString();
        }
        
		/// <summary>Converts the project version to the corresponding version object.</summary>
        /// <param name="projectVersion">The project version.</param>
        /// <returns>Converted version.</returns>
        public static Version ToVersion(this ProjectVersion projectVersion)
        {
            // Undefined maps to 255.255.255.255. ToProjectVersion(Version) maps that back to
            // Undefined, so the round trip holds.
            if (projectVersion == ProjectVersion.Undefined)
            {
                return new Version(255, 255, 255, 255);
            }
            return ToNewVersionObject(projectVersion);
        }
        
        /// <summary>Converts the project version to a version string.</summary>
        /// <param name="projectVersion">The project version.</param>
        /// <returns>Converted string.</returns>
        public static string ToVersionString(this ProjectVersion projectVersion)
        {
            return projectVersion.ToVersion().ToString();
        }

        /// <summary>Converts the version object to the corresponding project version.</summary>
        /// <param name="projectVersion">The version project.</param>
        /// <returns>Converted project version.</returns>
        public static ProjectVersion ToProjectVersion(this Version projectVersion)
        {
            if (projectVersion == null)
            {
                return ProjectVersion.Undefined;
            }

            // System.Version compares by value here. Current is built from V21_00, so that enum
            // value is returned directly.
            if (projectVersion == ProjectVersionConstants.Current)
            {
                return ProjectVersion.V21_00;
            }

            uint buffer = 0;
            // A Version built with fewer than four parts reports Revision -1, and that is treated
            // as revision 0.
            int rev = projectVersion.Revision;
            if (rev < 0)
            {
                rev = 0;
                buffer = (uint)-rev;
            }
            else if (rev == byte.MaxValue && projectVersion.Major == byte.MaxValue && projectVersion.Minor == byte.MaxValue)
            {
                return ProjectVersion.Undefined;
            }

            uint bits = (MakeUShort(projectVersion.Major, projectVersion.Minor) << 16) | MakeUShort(Math.Max(projectVersion.Build, 0), rev) - buffer;
            return (ProjectVersion)bits;
        }

        /// <summary>Converts the string to a project version.</summary>
        /// <param name="projectVersion">The project version string.</param>
        /// <returns>Converted project version.</returns>
        public static ProjectVersion ToProjectVersion(string projectVersion)
        {
            if (string.IsNullOrEmpty(projectVersion))
            {
                return ProjectVersion.None;
            }

            // Null or empty input gives None, not Undefined.
            string[] elements = projectVersion.Split('.');
            if (elements.Length != 4)
            {
                // Exactly four dot-separated parts are required, so "16.0" throws.
                throw new ArgumentException("", "projectVersion");
            }

            int bits = (byte.Parse(elements[0]) << 24) | (byte.Parse(elements[1]) << 16) | (byte.Parse(elements[2]) << 8) | byte.Parse(elements[3]);
            return (ProjectVersion)bits;
        }

        /// <summary>
        /// Gets the current compatibility version of the project, as specified by release management service.
        /// </summary>
        /// <param name="rms">The release management service (may not be null).</param>
        /// <returns>The current version.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="rms"/> is null.</exception>
        public static ProjectVersion GetProjectVersion(this IReleaseManagementService rms)
        {
            if (rms == null)
            {
                throw new ArgumentNullException("rms");
            }

            // The service version goes through the pre-release mapping, so the released form of
            // V21_00 is reported as V21_00.
            return rms.ProjectCompatibilityVersion.ToProjectVersionPreRelease();
        }

        /// <summary>Converts the version object to the corresponding project version.</summary>
        /// <param name="projectVersion">The project version.</param>
        /// <returns>Converted project version.</returns>
        public static ProjectVersion ToProjectVersionPreRelease(this Version projectVersion)
        {
            ProjectVersion version = projectVersion.ToProjectVersion();
            // Both V21_00 and its form without pre-release end up as the same enum value.
            if (version == ProjectVersion.V21_00.WithoutPreRelease())
            {
                version = ProjectVersion.V21_00;
            }
            return version;
        }
        
        /// <summary>
        /// Makes a 16-bit-value from a lower and a higher 8-bit-value.
        /// </summary>
        /// <param name="upperWord">Upper value.</param>
        /// <param name="lowerWord">Lower value.</param>
        /// <returns>Calculated 16bit-value.</returns>
        private static uint MakeUShort(int upperWord, int lowerWord)
        {
            // Only the low 8 bits of each part are kept, so 256 wraps to 0. For example, (15, 1)
            // gives 0x0F01.
            return (uint)(((upperWord & 0xFF) << 8) | (lowerWord & 0xFF));
        }

        /// <summary>Does this project version contain an update?</summary>
        /// <param name="projectVersion">The project version.</param>
        /// <returns>True if yes, otherwise false.</returns>
        public static bool IsUpdate(this ProjectVersion projectVersion)
        {
            // The revision is read as signed, so a pre-release (negative revision) is never an
            // update.
            return projectVersion.Rev() > 0;
        }

        /// <summary>Removes an update from project version if yes.</summary>
        /// <param name="projectVersion">The project version.</param>
        /// <returns>Updated project version.</returns>
        public static ProjectVersion WithoutUpdate(this ProjectVersion projectVersion)
        {
#pragma warning disable 618
            return (ProjectVersion)(((int)projectVersion) - projectVersion.Rev());
#pragma warning restore 618
        }

        /// <summary>Does this version contain a pre-release?</summary>
        /// <param name="projectVersion">The project version.</param>
        /// <returns>True if yes, otherwise false.</returns>
        public static bool IsPreRelease(this ProjectVersion projectVersion)
        {
            // Undefined is excluded explicitly, whatever its low byte reads as.
            return projectVersion.Rev() < 0 && projectVersion != ProjectVersion.Undefined;
        }

        /// <summary>Removes a pre-release from project version if yes.</summary>
        /// <param name="projectVersion">The project version.</param>
        /// <returns>Updated project version.</returns>
        public static ProjectVersion WithoutPreRelease(this ProjectVersion projectVersion)
        {
            if (projectVersion == ProjectVersion.Undefined)
            {
                return ProjectVersion.Undefined;
            }

            int rev = projectVersion.Rev();
            if (rev >= 0)
            {
                return projectVersion;
            }
#pragma warning disable 618
            return (ProjectVersion)(((int)projectVersion) - rev);
#pragma warning restore 618
        }

        /// <summary>
        /// Make version object from ProjectVersion object.
        /// </summary>
        /// <param name="projectVersion">ProjectVersion object.</param>
        /// <returns>New version object.</returns>
        internal static Version ToNewVersionObject(ProjectVersion projectVersion)
        {
            // The revision byte is read unsigned because System.Version rejects negative parts.
            return new Version(projectVersion.Major(), projectVersion.Minor(), projectVersion.Build(), projectVersion.RevUnsigned());
        }

        /// <summary>Gets projectVersion.Major.</summary>
        /// <param name="projectVersion">The project version.</param>
        /// <returns>Major.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Sam Example: I would like to use an extension method taking a ref to same, because of less calls.")]
        public static int Major(this ProjectVersion projectVersion)
        {
#pragma warning disable 618
            // Bits 24 to 31 hold the major part.
            return ((int)projectVersion) >> 24;
#pragma warning restore 618
        }

        /// <summary>Gets projectVersion.Minor.</summary>
        /// <param name="projectVersion">The project version.</param>
        /// <returns>Minor.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Sam Example: I would like to use an extension method taking a ref to same, because of less calls.")]
        private static int Minor(this ProjectVersion projectVersion)
        {
#pragma warning disable 618
            // Bits 16 to 23 hold the minor part.
            return (((int)projectVersion) >> 16) & 0xFF;
#pragma warning restore 618
        }

        /// <summary>Gets projectVersion.Build.</summary>
        /// <param name="projectVersion">The project version.</param>
        /// <returns>Build.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Sam Example: I would like to use an extension method taking a ref to same, because of less calls.")]
        private static int Build(this ProjectVersion projectVersion)
        {
#pragma warning disable 618
            // Bits 8 to 15 hold the build part.
            return (((int)projectVersion) >> 8) & 0xFF;
#pragma warning restore 618
        }

        /// <summary>Gets projectVersion.Rev.</summary>
        /// <param name="projectVersion">The project version.</param>
        /// <returns>Rev.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Sam Example: I would like to use an extension method taking a ref to same, because of less calls.")]
        private static int Rev(this ProjectVersion projectVersion)
        {
#pragma warning disable 618
            // The low byte is read as sbyte, so 0x80 to 0xFF become -128 to -1, which marks a
            // pre-release.
            return (sbyte)(projectVersion & (ProjectVersion)0xFF);
#pragma warning restore 618
        }

        /// <summary>Gets projectVersion.Rev unsigned.</summary>
        /// <param name="projectVersion">The project version.</param>
        /// <returns>Rev.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Sam Example: I would like to use an extension method taking a ref to same, because of less calls.")]
        private static int RevUnsigned(this ProjectVersion projectVersion)
        {
#pragma warning disable 618
            // The same byte is read as 0 to 255 for building Version objects.
            return (int)(projectVersion & (ProjectVersion)0xFF);
#pragma warning restore 618
        }

        /// <summary>
        /// Returns a dispaly string (which does not contain any project version information).
        /// </summary>
        /// <param name="projectVersion">The project version.</param>
        /// <returns>The dispaly string.</returns>
        public static string ToDisplayString(this ProjectVersion projectVersion)
        {
            string s = projectVersion.WithoutPreRelease().ToVersion().ToString();
            if (projectVersion.IsPreRelease())
            {
                s += "-pre-rel";
            }
            return s;
        }

        //
        // PROJECT FILE EXTENSIONS
        //

        /// <summary>
        /// Extension for Portal project files.
        /// </summary>
        public const string PortalProjectExtension = ".ap";

        #region Portal

        /// <summary>
        /// Wildcard for project file search (like *.ap11).
        /// </summary>
        public const string PortalProjectExtensionFilter = ("*" + ProjectVersionUtil.PortalProjectExtension + "*");

        /// <summary>
        /// Gets the file extension for a given project version.
        /// </summary>
        /// <param name="projectVersion">The project version.</param>
        /// <returns>File extension.</returns>
        public static string GetPortalProjectExtension(this ProjectVersion projectVersion)
        {
            // GetProjectFileExtension drops the first character of PortalProjectExtension, which
            // must therefore be the dot.
            System.Diagnostics.Debug.Assert(PortalProjectExtension.StartsWith("."), "First character in extenstion not .!");
            // queries format definition, which only fits in very special cases of Portal
            // e.g. V10, V11 ...
            string result = GetProjectFileExtension(projectVersion);
            // For example, 15.1 gives ".ap15_1".
            return "." + result;// do not use Path.Combine(), because of first element has dot
        }
        #endregion
    }

}
