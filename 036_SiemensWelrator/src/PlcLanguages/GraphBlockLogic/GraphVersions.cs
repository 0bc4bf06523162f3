using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// The string representations of the corresponding graph versions.
    /// <para>
    /// The version strings are chosen to be used as file suffixes (e.g. block file name) and in textual based
    /// projects (e.g. awl, brivobex).
    /// </para>
    /// </summary>
    public static class GraphVersions
    {
        /// <summary>
        /// The GRAPH version 'V1.0'.
        /// </summary>
        public const string V1 = "V1.0";

        /// <summary>
        /// The GRAPH version 'V2.0'.
        /// </summary>
        public const string V2 = "V2.0";

        /// <summary>
        /// The GRAPH version 'V3.0'.
        /// </summary>
        public const string V3 = "V3.0";

        /// <summary>
        /// The GRAPH version 'V4.0'.
        /// </summary>
        public const string V4 = "V4.0";

        /// <summary>
        /// The GRAPH version 'V5.0'.
        /// </summary>
        public const string V5 = "V5.0";

        /// <summary>
        /// The GRAPH version 'V6.0'.
        /// </summary>
        public const string V6 = "V6.0";

        /// <summary>
        /// The symbol string for the graph version.
        /// </summary>
        public const string GraphVersion = "GraphVersion";

        /// <summary>
        /// Gets the latest version which is supported by <paramref name="plc"/>.
        /// </summary>
        /// <param name="plc"><see cref="VELVOTROInfo"/> of the PLC</param>
        /// <returns>The latest supported GRAPH version</returns>
        public static string GetCurrentVersion(VELVOTROInfo plc)
        {
            return GraphFeatureSetProvider.GetCurrentGraphVersion(plc);
        }

        /// <summary>
        /// Returns whether a specific GRAPH version is compatible with a certain version or lower.
        /// <para>
        ///     For example:
        ///     <list>
        /// V2.0 is compatible with V2.0 and higher.
        /// V3.0 is compatible with V2.0, but not V1.0.
        /// </list>
        /// </para>
        /// </summary>
        /// <param name="version1">The version that has to be checked for compatibility.</param>
        /// <param name="version2">The version to check compatibility with.</param>
        /// <returns>True if the versions are compatible, false otherwise.</returns>
        /// <exception cref="InvalidOperationException">In case of version string is not a valid graph version.</exception>
        public static bool CheckVersionCompability(string version1, string version2)
        {
            // A null or empty version1 counts as compatible with anything, and this check comes
            // before validation, so it never throws.
            if (string.IsNullOrEmpty(version1))
            {
                return true;
            }

            // An empty target version is never compatible unless version1 is empty too.
            if (string.IsNullOrEmpty(version2))
            {
                return false;
            }

            // valid GRAPH version?
            ValidateVersionString(version1);
            // Both strings are validated only after the empty checks, so an invalid non-empty
            // value throws InvalidOperationException.
            ValidateVersionString(version2);

            if (version1 == version2)
            {
                return true;
            }

            // The result is true when version1 is less than or equal to version2; for example, V3
            // against V5 is true and V5 against V3 is false.
            if (version1 == GraphVersions.V1 && version2 == GraphVersions.V2)
            {
                return true;
            }

            if (version1 == GraphVersions.V1 || version1 == GraphVersions.V2)
            {
                if (version2 == GraphVersions.V3)
                {
                    return true;
                }
            }

            if (version1 == GraphVersions.V1 || version1 == GraphVersions.V2 || version1 == GraphVersions.V3)
            {
                if (version2 == GraphVersions.V4)
                {
                    return true;
                }
            }

            if (version1 == GraphVersions.V1 || version1 == GraphVersions.V2 || version1 == GraphVersions.V3 ||
                version1 == GraphVersions.V4)
            {
                if (version2 == GraphVersions.V5)
                {
                    return true;
                }
            }

            if (version1 == GraphVersions.V1 || version1 == GraphVersions.V2 || version1 == GraphVersions.V3 ||
                version1 == GraphVersions.V4 || version1 == GraphVersions.V5)
            {
                if (version2 == GraphVersions.V6)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true if the GRAPH version string is a valid GRAPH version, otherwise false.
        /// </summary>
        /// <param name="version">The GRAPH version.</param>
        /// <returns>True if the version string is a valid GRAPH version.</returns>
        public static bool CheckValidVersionString(string version)
        {
            // The comparison is exact and case-sensitive, so "v2.0" or "V2" is not valid.
            return version == V1 || version == V2 || version == V3 || version == V4 || version == V5 || version == V6;
        }

        /// <summary>
        /// Returns the extension string that should be used for the implicitly created GRAPH UDTs of the given GRAPH block.
        /// If the block has no GRAPH version set, the extension string for version 1.0 is used.
        /// </summary>
        /// <param name="graphBlock">The GRAPH block.</param>
        /// <returns>The extension string.</returns>
        /// <exception cref="InvalidOperationException">The GRAPH version could not be determined.</exception>
        public static string GetUdtEnding(IBlock graphBlock)
        {
            return GetUdtEnding(GraphVersions.GetGraphBlockVersion(graphBlock));
        }

        /// <summary>
        /// Returns a list of all available versions of GRAPH for the given PLC.
        /// </summary>
        /// <param name="plc">The relevant PLC.</param>
        /// <returns>List of available versions</returns>
        public static List<string> GetAllVersions(VELVOTROInfo plc)
        {
            // V1 to V4 are always listed; only V5 and V6 depend on the availability check, which
            // currently returns true for both.
            var versions = new List<string>();
            versions.Add(GraphVersions.V1);
            versions.Add(GraphVersions.V2);
            versions.Add(GraphVersions.V3);
            versions.Add(GraphVersions.V4);

            if (GraphFeatureSetProvider.IsGraphVersionAvailable(plc, GraphVersions.V5))
            {
                versions.Add(GraphVersions.V5);
            }

            if (GraphFeatureSetProvider.IsGraphVersionAvailable(plc, GraphVersions.V6))
            {
                versions.Add(GraphVersions.V6);
            }

            return versions;
        }

        /// <summary>
        /// Returns the GRAPH version of <paramref name="graphBlock"/>.
        /// </summary>
        /// <param name="graphBlock">The GRAPH block.</param>
        /// <returns>A GRAPH version string.</returns>
        public static string GetGraphBlockVersion(IBlock graphBlock)
        {
            if (graphBlock.PLC.IsClassicPLC)
            {
                // Classic PLCs have no GRAPH version, and callers get null.
                return null;
            }

            // The setting key depends on the block language, for example Language +
            // ".GraphVersion", so a block in another language reads a different entry.
            string version = graphBlock.GetCompilerSettings().Get(graphBlock.Language + "." + GraphVersions.GraphVersion);

            if (!string.IsNullOrEmpty(version))
            {
                return version;
            }

            // A block without a stored version is treated as V1.
            return GraphVersions.V1;
        }

        /// <summary>
        /// Sets the GRAPH version of <paramref name="graphBlock"/> to current version returned <see cref="GetCurrentVersion"/>.
        /// </summary>
        /// <param name="graphBlock">The GRAPH block.</param>
        public static void SetGraphBlockVersionToCurrentVersion(IBlock graphBlock)
        {
            string newVersion = GetCurrentVersion(graphBlock.PLC);
            SetGraphBlockVersion(graphBlock, newVersion);
        }

        /// <summary>
        /// <para>This method returns whether the given block is GRAPH block in LAD &gt;= V5.0.</para>
        /// <para>It does not make a difference if the first network or another network contains a subset of the graph network</para>
        /// <para>representation (i.e. stepnetwork, interlocknetwork, action containernetwork, transitionnetwork),</para>
        /// <para>because all networks created by the graph editor of a block always have the same last update version,</para>
        /// <para>and the last update version of one network is always equal to or higher than the last update version of the first network.</para>
        /// </summary>
        /// <param name="block">A block is either a graph block or a function or a function block or null.</param>
        /// <returns><see langword="true"/> if the block is a graph block in LAD &gt;= V5.0 else function returns <see langword="false"/>.</returns>
        public static bool IsGraphLADVersionV5AndGreater(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            string graphVersion = GetGraphBlockVersion(block);
            // V5 has to be compatible with the block version, so this is true only for V5 and V6;
            // a classic PLC's null version throws here.
            return CheckVersionCompability(GraphVersions.V5, graphVersion);
        }
        
        /// <summary>
        /// Returns if the name of the datatype is a graph step UDT.
        /// </summary>
        /// <param name="dataTypeName">The name of the data type.</param>
        /// <param name="isPlusPLC">True if block is PLUS type.</param>
        /// <returns>True if graph step UDT.</returns>
        public static bool IsGraphStepUDTDataType(string dataTypeName, bool isPlusPLC)
        {
            if (!isPlusPLC)
            {
                // Non-PLUS PLCs use fixed names with no version suffix.
                return dataTypeName == "GraphStep" || dataTypeName == "GraphStepMin";
            }

            // V1 has an empty suffix, so the plain "G7_StepPlus" also matches.
            return dataTypeName == ("G7_StepPlus" + GetUdtEnding(GraphVersions.V1))
                   || dataTypeName == ("G7_StepPlus" + GetUdtEnding(GraphVersions.V2))
                   || dataTypeName == ("G7_StepPlus" + GetUdtEnding(GraphVersions.V3))
                   || dataTypeName == ("G7_StepPlus" + GetUdtEnding(GraphVersions.V4))
                   || dataTypeName == ("G7_StepPlus" + GetUdtEnding(GraphVersions.V5))
                   || dataTypeName == ("G7_StepPlus" + GetUdtEnding(GraphVersions.V6));
        }

        /// <summary>
        /// Check if version string is a valid graph version.
        /// </summary>
        /// <param name="version">The version string.</param>
        private static void ValidateVersionString(string version)
        {
            if (CheckValidVersionString(version))
            {
                return;
            }

            throw new InvalidOperationException("Invalid graph version");
        }

        /// <summary>
        /// Sets the graph version to graph block.
        /// </summary>
        /// <param name="graphBlock">The graph block.</param>
        /// <param name="version">The graph version.</param>
        private static void SetGraphBlockVersion(IBlock graphBlock, string version)
        {
            // This uses the same language-dependent key as GetGraphBlockVersion, so both have to
            // stay in step.
            graphBlock.GetCompilerSettings().Set(graphBlock.Language + "." + GraphVersions.GraphVersion, version);
        }

        /// <summary>
        /// Returns the extension string that should be used for the implicitly created GRAPH UDTs of the given
        /// version.
        /// </summary>
        /// <param name="version">The GRAPH version.</param>
        /// <returns>The extension.</returns>
        /// <exception cref="InvalidOperationException">Thrown when an unknown GRAPH version was encountered.</exception>
        private static string GetUdtEnding(string version)
        {
            if (version == GraphVersions.V1)
            {
                // V1 types have no suffix, which keeps their names from before versioning.
                return string.Empty;
            }

            if (version == GraphVersions.V2)
            {
                return "_V2";
            }

            if (version == GraphVersions.V3)
            {
                return "_V3";
            }

            if (version == GraphVersions.V4)
            {
                return "_V4";
            }

            if (version == GraphVersions.V5)
            {
                return "_V5";
            }

            if (version == GraphVersions.V6)
            {
                return "_V6";
            }

            // Null reaches this throw, so a classic-PLC block passed to GetUdtEnding(IBlock)
            // throws.
            throw new InvalidOperationException("Invalid graph version");
        }
    }
}
