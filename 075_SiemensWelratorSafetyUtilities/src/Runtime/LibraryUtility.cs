/*
 * Prepares generated blocks: it finds a block's coded interface members and writes into each one a
 * comment holding the value of its plain counterpart. It also stamps fixed header data and build
 * text on a plain block. GetCodedDataMembers feeds CreatePlainValueComments, which maps each coded
 * member to a plain name through PlainCodedVariableConventions. That name is then looked up in a
 * snapshot of the plain block's interface values. EnabledSettingsForCodedGeneration yields four
 * DevelopmentSettings values in a fixed order.
 */
namespace Siemens.Welrator.Safety.Utilities.Runtime {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;

    using global::Siemens.Welrator.Safety.Compiler.Plus.MainCompile;
    using global::Siemens.Welrator.Safety.Interface;
    using global::Siemens.Welrator.Safety.Interface.Common;
    using global::Siemens.Welrator.Safety.Interface.FOM;

    public static class LibraryUtility {
        /// <summary>
        /// Matches names ending in "_C", case-sensitively: "Speed_C" matches, while "Speed_c" and
        /// "Speed_Cx" do not.
        /// </summary>
        public static readonly Regex CodedSuffixRegex = new Regex("_C$");
        public const           string PLAIN_VALUE     = "PLAIN_VALUE";

        public static IEnumerable<DevelopmentSettings> EnabledSettingsForCodedGeneration {
            get {
                yield return DevelopmentSettings._2020_4;
                yield return DevelopmentSettings._2020_3;
                yield return DevelopmentSettings._2021_2;
                yield return DevelopmentSettings._2023_6;
            }
        }

        public static void CreatePlainValueComments(IOfflineBlockBase plainBlock, IOfflineBlockBase codedBlock) {
            if (plainBlock == null) {
                throw new ArgumentNullException(nameof(plainBlock));
            }
            if (codedBlock == null) {
                throw new ArgumentNullException(nameof(codedBlock));
            }
            // The plain values are read once into a list before the coded members are walked, and
            // each later lookup scans this list.
            var plainValues = plainBlock.BlockInterface.Children.Select(t => new Tuple<string, int>(t.Name, t.GetValue<int>())).ToList();
            foreach (var codedDataMember in GetCodedDataMembers(codedBlock)) {
                // Any earlier comment is overwritten. If the plain member found for a coded member
                // holds 5, the comment becomes "PLAIN_VALUE(5)"; if no plain member is found, it
                // becomes "PLAIN_VALUE(0)".
                codedDataMember.Comment = $"{PLAIN_VALUE}({codedDataMember.GetPlainValue(plainValues)})";
            }
        }

        public static IEnumerable<IFDataMember> GetCodedDataMembers(IOfflineBlockBase block) {
            if (block == null) {
                throw new ArgumentNullException(nameof(block));
            }
            // This iterator is lazy. Only top-level members are filtered, and Output-section
            // members are skipped. Each kept member is followed by its direct children whatever
            // their names; deeper levels are not visited.
            foreach (var dataMember in block.BlockInterface.Children.Where(t => CodedSuffixRegex.IsMatch(t.Name) && t.Section != Lang.BlockInterface.DOLExternal.Section.Output)) {
                yield return dataMember;
                foreach (var structMember in dataMember.Children) {
                    yield return structMember;
                }
            }
        }

        public static void UpdateHeaderInformations(IOfflineBlockBase plainBlock) {
            if (plainBlock == null) {
                throw new ArgumentNullException(nameof(plainBlock));
            }
            // Overwrites the header fields with fixed values and replaces any existing block
            // comment with the build text.
            plainBlock.HeaderVersion = "1.0";
            plainBlock.HeaderAuthor  = "Safety";
            plainBlock.HeaderFamily  = "F_IMAGE";
            plainBlock.HeaderName    = plainBlock.Name;
            plainBlock.Comment       = GetCurrentBuildInformation();
        }

        private static string GetCurrentBuildInformation() {
            // Reads AssemblyDescriptionAttribute from the assembly that contains MainCompileBl.
            // Without it, a fixed fallback text is returned.
            var assemblyDescriptionAttribute = typeof(MainCompileBl).Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false).OfType<AssemblyDescriptionAttribute>().FirstOrDefault();
            if (assemblyDescriptionAttribute != null) {
                return assemblyDescriptionAttribute.Description;
            }
            return $"No official Library build, {typeof(AssemblyDescriptionAttribute).Name} not on found on assembly ";
        }

        private static int GetPlainValue(this IFDataMember codedDataMember, IEnumerable<Tuple<string, int>> plainValues) {
            // SingleOrDefault throws InvalidOperationException if two plain entries share the
            // name. No match gives null, which ?? turns into 0.
            return plainValues.SingleOrDefault(t => t.Item1 == codedDataMember.GetPlainName())?.Item2 ?? 0;
        }

        private static string GetPlainName(this IFDataMember codedDataMember) {
            var targetNomenclature = new PlainCodedVariableConventions("\"");
            //no GV_ prefix and interface / local block tags no special prefix handling needed.
            return targetNomenclature.GetPlainVariableName(codedDataMember.Name, false, false);
        }
    }
}
