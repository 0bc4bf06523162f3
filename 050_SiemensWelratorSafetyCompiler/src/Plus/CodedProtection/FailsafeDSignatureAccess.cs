using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection
{
    /// <summary>
    /// Stellt das Vergleichswort für CRC-Prüfung zur Verfügung.
    /// </summary>
    public static class FailsafeDSignatureAccess
    {
        /// <summary>
        /// Erzeugt eine neue Safety Programvariable D-correction.
        /// </summary>
        /// <param name="fCpu">Die angeschlossene F-CPU. Kann der Failsafe Object Layer verwendet werden.</param>
        /// <returns>D-Korrektur-Variable für die externe Verwendung.</returns>
        public static IVariableDefinition CreateMappedDSignatureVariable(IFCpu fCpu)
        {
            // Uses the replaced name and operand type. CreateDCorrVariable uses the Dcorr name and
            // type instead. Both end in the same hidden variable creation.
            return CreateVariable(FailsafeDSignature.ReplacedName, FailsafeDSignature.ReplacedOperantType, fCpu);
        }

        /// <summary>
        /// Erzeugt eine neue Safety Programvariable D-correction.
        /// </summary>
        /// <param name="unspecificCpu">Die angeschlossene F-CPU. Kann der Failsafe Object Layer verwendet werden.</param>
        /// <returns>Erzeugt die Dcorr-Variable für den OOB-FOL.</returns>
        public static IVariableDefinition CreateDCorrVariable(IUnspecificCpu unspecificCpu)
        {
            return CreateVariable(FailsafeDSignature.DCorrName, FailsafeDSignature.DCorrOperandType, unspecificCpu);
        }

        /// <summary>
        /// Type and section arrive as strings. Enum.Parse throws ArgumentException if a string
        /// names no member, and it matches case-sensitively.
        /// </summary>
        private static IVariableDefinition CreateVariable(string name, string operant, IUnspecificCpu fCpu)
        {
            if (IsPlcType(fCpu))
            {
                // Created as hidden from the user, in the section named by
                // FailsafeDSignature.Section.
                return VariableDefinition.CreateUserHidden(name, (TypeClass)Enum.Parse(typeof(TypeClass), operant),
                    (Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section)Enum.Parse(typeof(Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section), FailsafeDSignature.Section));
            }
            // Reached for every controller family not listed in IsPlcType, and for a listed family
            // whose type string is missing from FailsafeDSignature.PlcTypes.
            throw new InvalidOperationException(string.Format("No mapping found for the specified cpu. {0}", fCpu));
        }

        private static bool IsPlcType(IProgrammableDevice unspecificCpu)
        {
            // Each supported scope is mapped to a family string, and that string must also appear
            // in the configured PlcTypes list. Any other scope gives false.
            switch (unspecificCpu.TypeInformation.PlcType)
            {
                case PlcLanguages.BlockLogic.PlcScope.S71200:
                    return PlcTypeExists("1200");
                case PlcLanguages.BlockLogic.PlcScope.S71500:
                    return PlcTypeExists("1500");
                case PlcLanguages.BlockLogic.PlcScope.S71200G2:
                    return PlcTypeExists("1200G2");
                default:
                    return false;
            }
        }

        /// <summary>
        /// The comparison ignores case and culture, so "1200g2" would match "1200G2".
        /// </summary>
        private static bool PlcTypeExists(string type)
        {
            return Array.Exists(FailsafeDSignature.PlcTypes, p => StringComparer.InvariantCultureIgnoreCase.Equals(p, type));
        }
    }
}
