/*
 * Collects the reserved identifier strings of coded protection. Most are "dn"-prefixed names with
 * "ln" long forms, and some are "{0}" patterns filled in by string.Format. GetValues gathers every
 * constant into one array. Because each field is static readonly, the values are set once per type
 * initialization and shared by all callers.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Attributes;

namespace Siemens.Welrator.Safety.Flx.Compiler.Plus
{
    [CrcCheck(0x63E5E6C6)]
    public class CodedProtectionId
    {
        /// <summary>
        /// DName and DCorrName are the "dn" forms, and DNameLong and DCorrNameLong below are the
        /// "ln" forms of the same pair.
        /// </summary>
        public static readonly string DName = "dnD";
        public static readonly string DCorrName = "dnD_CORR";

        public static readonly string DNameLong = "lnD";
        public static readonly string DCorrNameLong = "lnD_CORR";
        public static readonly string PropagationLocalName = "dnP_LOCAL";
        public static readonly string PropagationGlobalName = "dnP";
        public static readonly string PropagationGlobalStorageName = "dnP_FOB";
        public static readonly string CallCheckVariableName = "dnCALLCHECK_C";
        public static readonly string TrCheckName = "dnTR_CHECK_C";
        public static readonly string TrStartName = "dnTRACER_START";
        public static readonly string TrName = "dnTRACER_T";
        public static readonly string GlobalContextDbNumberVariableName = "dnGCTX_DBNUMBER";
        public static readonly string GlobalContextDIntOffsetInDbVariableName = "dnGCTX_DINT_OFFSET";
        public static readonly string GlobalContextDIntCorrectionVariableName = "GCTX_DINT";
        /// <summary>
        /// Example: string.Format(CorrectionDbEntriesPattern, "X") gives "CORR_X_DB_ENTRIES". The
        /// three patterns carry exactly one "{0}" placeholder each.
        /// </summary>
        public static readonly string CorrectionDbEntriesPattern = "CORR_{0}_DB_ENTRIES";
        public static readonly string CorrectionDbValuesPattern = "CORR_{0}_VALUE_ENTRIES";
        public static readonly string GlobalContextDbPattern = "{0}_GCTX_DB";
        public static readonly string DbNumberTempVariableName = "dbnr_t";
        public static readonly string GrantLengthTempVariableName = "grantLength_t";
        public static readonly string BaseBitOffsetTempVariableName = "baseBitOffset_t";
        /// <summary>
        /// "FIRD_ARRAY_I" and "FIRD_ARRAY_DI" are spelled like the Block members FIRD_ARRAY_I and
        /// FIRD_ARRAY_DI, so a name parsed from these strings meets those members.
        /// </summary>
        public static readonly string ReadFromArrayIntBlockNameCoded = "FIRD_ARRAY_I";
        public static readonly string ReadFromArrayDIntBlockNameCoded = "FIRD_ARRAY_DI";
        public static readonly string ReadFromArrayMemberOfCodedArrayName = "vARRAY_C";
        public static readonly string ReadFromArrayMemberOfCodedIndexName = "lnINDEX_C";

        /// <summary>
        /// Keyed by operand type, as in FailsafeDSignature: "DInt" maps to "dnD_T" and "LInt" to
        /// "lnD_T". Lookup is case-sensitive.
        /// </summary>
        public static readonly Dictionary<string, string> TempDVariables = new Dictionary<string, string>
        {
            {"DInt","dnD_T"},
            {"LInt","lnD_T"}            
        };


        /// <summary>
        /// Returns 26 strings. Patterns are returned with their literal "{0}", so only the
        /// unformatted text appears, never a filled-in name such as "CORR_X_DB_ENTRIES".
        /// </summary>
        public static string[] GetValues()
        {
            // The last two entries read TempDVariables by enumeration position. A third dictionary
            // entry would not be listed unless a matching ElementAt line is added here.
            var values = new List<string>
            {
                DName,
                DCorrName,
                DNameLong,
                DCorrNameLong,
                PropagationLocalName,
                PropagationGlobalName,
                PropagationGlobalStorageName,
                CallCheckVariableName,
                TrCheckName,
                TrStartName,
                TrName,
                GlobalContextDbNumberVariableName,
                GlobalContextDIntOffsetInDbVariableName,
                GlobalContextDIntCorrectionVariableName,
                CorrectionDbEntriesPattern,
                CorrectionDbValuesPattern,
                GlobalContextDbPattern,
                DbNumberTempVariableName,
                GrantLengthTempVariableName,
                BaseBitOffsetTempVariableName,
                ReadFromArrayIntBlockNameCoded,
                ReadFromArrayDIntBlockNameCoded,
                ReadFromArrayMemberOfCodedArrayName,
                ReadFromArrayMemberOfCodedIndexName,
                TempDVariables.ElementAt(0).Value,
                TempDVariables.ElementAt(1).Value,
            };
            
            // ToArray builds a new array on every call, so a caller changing its copy affects
            // neither the shared fields nor other callers.
            return values.ToArray();
        }

    }
}
