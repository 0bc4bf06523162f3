/*
 * Decides whether a library file belongs to a version that was already released, using a fixed map
 * from block name to released version tags. The file name, without its extension, is split by a
 * regex into a block name and a tag of the form V<digit>_<digit>. The block name selects a list
 * from the map, and the tag is looked up in that list with ordinal, case-sensitive comparison.
 */
namespace Siemens.Welrator.Safety.Utilities.Runtime {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text.RegularExpressions;

    public static class MobilePanelLibraryFileNames {
        /// <summary>
        /// The keys are constants declared below. Compile-time constants already hold their values
        /// when this static initializer runs, so the order of declarations does not matter.
        /// </summary>
        public static readonly Dictionary<string, List<string>> AlreadyReleasedMobilePanelVersionsMap = new Dictionary<string, List<string>> {
                {
                    F_FB_KTP_Mobile, new List<string> {
                        "V1_2",
                        "V1_3",
                        "V1_4",
                        "V2_0",
                        "V3_0"
                    }
                },
                {
                    F_FB_KTP_RNG, new List<string> {
                        "V1_2",
                        "V1_3",
                        "V1_4",
                        "V2_0",
                        "V3_0"
                    }
                },
                {
                    F_FB_MP, new List<string> {
                        "V1_0",
                        "V1_2",
                        "V1_3",
                        "V1_4",
                        "V2_0",
                        "V3_0"
                    }
                },
                {
                    F_FB_RNG_16, new List<string> {
                        "V1_0",
                        "V1_2",
                        "V1_3",
                        "V1_4",
                        "V2_0",
                        "V3_0"
                    }
                },
                {
                    F_FB_RNG_4, new List<string> {
                        "V1_0",
                        "V1_2",
                        "V1_3",
                        "V1_4",
                        "V2_0",
                        "V3_0"
                    }
                }
            };
        public const   string F_FB_KTP_Mobile = "F_FB_KTP_Mobile";
        public const   string F_FB_KTP_RNG    = "F_FB_KTP_RNG";
        public const   string F_FB_MP         = "F_FB_MP";
        public const   string F_FB_RNG_4      = "F_FB_RNG_4";
        public const   string F_FB_RNG_16     = "F_FB_RNG_16";

        public static bool IsAlreadyReleasedLibraryVersion(string libraryFile) {
            var fileName = Path.GetFileNameWithoutExtension(libraryFile);
            // The lazy block-name group, together with the $ anchor, takes the version from the
            // end of the name. "F_FB_RNG_16_V2_0.xml" yields BlockName "F_FB_RNG_16" and Version
            // "V2_0", which gives true. Each part allows a single digit, so "V10_0" does not
            // match.
            var regex = new Regex(@"^(?<BlockName>.*?)_(?<Version>V\d_\d)$");
            var match = regex.Match(fileName);
            if (!match.Success) {
                // A file name without such a suffix throws instead of returning false.
                throw new InvalidOperationException($"Filename {fileName} does not match expected name behaviour");
            }
            if (AlreadyReleasedMobilePanelVersionsMap.TryGetValue(match.Groups["BlockName"].Value, out var listOfVersions)) {
                return listOfVersions.Contains(match.Groups["Version"].Value);
            }
            // Block names that are not in the map count as not released.
            return false;
        }
    }
}
