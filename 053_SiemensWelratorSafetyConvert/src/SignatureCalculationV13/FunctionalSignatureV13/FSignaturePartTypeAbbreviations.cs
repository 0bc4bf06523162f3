using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    /// Holds the lists of abbreviations for F-signatures.
    /// </summary>
    internal static class FSignaturePartTypeAbbreviations
    {
        private static readonly IDictionary<FSignaturePartType, string> s_Abbreviations;

        /// <summary>
        /// Adding a duplicate key here throws inside the static constructor. That makes the whole
        /// type unusable through a TypeInitializationException.
        /// </summary>
        static FSignaturePartTypeAbbreviations()
        {
            s_Abbreviations = new Dictionary<FSignaturePartType, string>();

            // functional element type
            // data type (locals)
            s_Abbreviations.Add(FSignaturePartType.DataType, "DT");
            // element type
            s_Abbreviations.Add(FSignaturePartType.ElementType, "ET");
            // negation property
            s_Abbreviations.Add(FSignaturePartType.NegationProperty, "NEG");
            // signature list
            s_Abbreviations.Add(FSignaturePartType.SignatureList, "PSL");
            // impact list
            s_Abbreviations.Add(FSignaturePartType.ImpactList, "PIL");
            // local reference position
            s_Abbreviations.Add(FSignaturePartType.LocalRefPosition, "LRP");
            // parent reference position
            s_Abbreviations.Add(FSignaturePartType.ParentRefPosition, "GRP");
            // addressing (GUID)
            s_Abbreviations.Add(FSignaturePartType.IdentityValue, "ID");
            // interface
            s_Abbreviations.Add(FSignaturePartType.Interface, "IF");
            // system identity value
            s_Abbreviations.Add(FSignaturePartType.SystemIdentityValue, "SID");
            // Runtimegroup - ID, Runtimegroup priority and monitoring time
            s_Abbreviations.Add(FSignaturePartType.RuntimegroupProperties, "RTG");
            // FOB - sequence position (location) and addressing of HostRuntimegroups
            s_Abbreviations.Add(FSignaturePartType.FOBProperties, "FOB");
            // JMP FTarget addressing and execution condition
            s_Abbreviations.Add(FSignaturePartType.JumpProperties, "JMP");
            // Label and assigned elements
            s_Abbreviations.Add(FSignaturePartType.LabelAssignedElements, "LAB");
            // PropagationSignature
            s_Abbreviations.Add(FSignaturePartType.PropagationSignature, "PRP");
            // UDT interface
            s_Abbreviations.Add(FSignaturePartType.UdtInterface, "UDT");
            // Lib-block-identifier
            s_Abbreviations.Add(FSignaturePartType.LibBlockIdentifier, "LBI");
        }

        /// <summary>
        /// Gets the abbreviation for a functional signature part type.
        /// </summary>
        /// <param name="fSignaturePartType">Type of the functional signature part.</param>
        /// <returns>Abbreviation.</returns>
        public static string GetAbbreviation(FSignaturePartType fSignaturePartType)
        {
            // A part type without an entry yields an empty string rather than throwing.
            if (s_Abbreviations.ContainsKey(fSignaturePartType))
            {
                return s_Abbreviations[fSignaturePartType];
            }
            return string.Empty;
        }
    }
}
