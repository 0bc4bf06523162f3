/*
 * Maps each functional signature part type listed here to a short text code. The static
 * constructor builds the dictionary once, and GetAbbreviation reads from it. A part type without
 * an entry yields an empty string instead of an exception, so callers must treat an empty result
 * as "no abbreviation" rather than as an error.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    /// <summary>
    /// Abbreviations for the f signature part types  
    /// </summary>
    internal static class FSignaturePartTypeAbbreviations
    {
        /// <summary>
        /// Keyed by part type. It is assigned only in the static constructor and is never modified
        /// afterwards, so after type initialization it is effectively read-only.
        /// </summary>
        private static readonly IDictionary<FSignaturePartType, string> s_Abbreviations;

        /// <summary>
        /// initializes the <see cref="FSignaturePartTypeAbbreviations"></see> 
        /// </summary>
        static FSignaturePartTypeAbbreviations()
        {
            // Each key may appear only once. A duplicate key here would make the collection
            // initializer's Add throw, which would fail the static constructor and make every
            // later use of the class raise a TypeInitializationException.
            s_Abbreviations = new Dictionary<FSignaturePartType, string>
            {
                {FSignaturePartType.DataType, "DT"},
                {FSignaturePartType.ElementType, "ET"},
                {FSignaturePartType.NegationProperty, "NEG"},
                {FSignaturePartType.SignatureList, "PSL"},
                {FSignaturePartType.ImpactList, "PIL"},
                {FSignaturePartType.LocalRefPosition, "LRP"},
                {FSignaturePartType.ParentRefPosition, "GRP"},
                {FSignaturePartType.IdentityValue, "ID"},
                {FSignaturePartType.Interface, "IF"},
                {FSignaturePartType.ReferenceResolution, "REF"},
                {FSignaturePartType.SystemIdentityValue, "SID"},
                {FSignaturePartType.RuntimegroupProperties, "RTG"},
                {FSignaturePartType.RuntimegroupSystemProperties, "RTGS"},
                {FSignaturePartType.FOBProperties, "FOB"},
                {FSignaturePartType.JumpProperties, "JMP"},
                {FSignaturePartType.LabelAssignedElements, "LAB"},
                {FSignaturePartType.PropagationSignature, "PRP"},
                {FSignaturePartType.CompileSignatureExpectationData, "CSE"},
                {FSignaturePartType.CompileSignatureStartValue, "CSS"},
                {FSignaturePartType.UdtInterface, "UDT"},
                {FSignaturePartType.LibBlockIdentifier, "LBI"},
                {FSignaturePartType.CalleeParameterIdentity, "CPI"},
                {FSignaturePartType.Operator, "OPR"},
                {FSignaturePartType.OperandData, "OPE"},
                {FSignaturePartType.SystemHardwareSignature, "SHS"},
                {FSignaturePartType.ModuleDriverHWData, "MDHW"},
                {FSignaturePartType.MacroVersionGuid, "MVG"},
                {FSignaturePartType.MacroFunctionalSignature, "MFS"},
                {FSignaturePartType.LibBlockVersionGuid, "LBVG"},
                {FSignaturePartType.LibBlockFunctionalSignature, "LBFS"},
                {FSignaturePartType.LibBlockFunctionalSignatureByDisplayName, "LBFSD"},
                {FSignaturePartType.BlockName, "BN"},
                {FSignaturePartType.PlainBlockName, "PBN"},
                {FSignaturePartType.FElementName, "FEN"},
                {FSignaturePartType.RestoredIdentity, "REID"},
                {FSignaturePartType.RestoredSystemIdentity, "RESID"},
                {FSignaturePartType.OpcUaProviderProperties, "OPCP"},
                {FSignaturePartType.OpcUaConsumerProperties, "OPCC"},
                {FSignaturePartType.ModuleDriverInitData, "FMINIT"}
            };
        }

        /// <summary>
        /// Gets the abbreviation for a given f signature part type
        /// </summary>
        /// <param name="fSignaturePartType">type to be abbreviated</param>
        /// <returns>abbreviation, if not abbreviatable returns an empty string</returns>
        public static string GetAbbreviation(FSignaturePartType fSignaturePartType)
        {
            // Checking the key first sends an unmapped type to the empty-string return instead of
            // the KeyNotFoundException the indexer would raise. For example, ElementType returns
            // "ET", while a type with no entry returns an empty string.
            if (s_Abbreviations.ContainsKey(fSignaturePartType))
            {
                return s_Abbreviations[fSignaturePartType];
            }

            return string.Empty;
        }
    }
}
