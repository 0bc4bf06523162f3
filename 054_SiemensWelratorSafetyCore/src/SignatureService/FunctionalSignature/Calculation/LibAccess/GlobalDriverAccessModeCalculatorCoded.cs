/*
 * Decides the CRC-seed-supported value for a global DB member access. Only accesses to a black,
 * standard-origin F_Cover block qualify. For those, the coded identification of the first module
 * driver block in the cover instance's schema is read from library know-how in the SafetyConcept
 * context, and 223 is returned only when its start values include Driver, otherwise 0.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    /// <summary>
    /// Represents the calculator for the crc seed supported value for coded.
    /// </summary>
    internal class GlobalDriverAccessModeCalculatorCoded : GlobalDriverAccessModeCalculatorBase
    {
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalDriverAccessModeCalculatorCoded"/> class.
        /// </summary>
        /// <param name="libraryKnowHowPlus">The library know how plus.</param>
        /// <exception cref="ArgumentNullException">
        /// libraryKnowHowPlus
        /// </exception>
        public GlobalDriverAccessModeCalculatorCoded(ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            if (libraryKnowHowPlus == null)
            {
                throw new ArgumentNullException(nameof(libraryKnowHowPlus));
            }

            m_LibraryKnowHowPlus = libraryKnowHowPlus;
        }

        /// <inheritdoc />
        public override uint GetCrcSeedSupportedValue(IGlobalDbMemberIdentDataAccess identDataAccess)
        {
            if (!IsRelevantAccess(identDataAccess))
            {
                // Irrelevant accesses get 0 without touching the cover instance or library
                // know-how.
                return 0;
            }

            var schema = GetCoverInstance(identDataAccess).Schema;
            // First() throws InvalidOperationException when the schema lists no module driver
            // schemata, and only the first one is consulted.
            var codedSafetyConceptInput = GetCodedIdentificationInput(schema.ModuleDriverSchemata.First().Block);
            if (!codedSafetyConceptInput.StartValues.Contains(CodedIdentificationContentValue.Driver))
            {
                return 0;
            }

            // Same value as the active seed in CodedIdentificationStartValues.
            return 223;
        }

        private ICodedIdentificationInput GetCodedIdentificationInput(IFFunctionBlock fblock)
        {
            // A failed lookup and an entry without coded identification info both raise
            // FailsafeException, so a relevant access never falls back to 0 here.
            if (!m_LibraryKnowHowPlus.TryGetLibElementInfo(fblock, out var libElementInfo, false) || libElementInfo.CodedIdentificationInfo == null)
            {
                throw new FailsafeException("KLB error : Cannot get CodedIdentification for block '" + fblock.Name + "' ");
            }

            return libElementInfo.CodedIdentificationInfo.GetCodedIdentification(CodedIdentificationContext.SafetyConcept);
        }
    }
}
