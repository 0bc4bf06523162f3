/*
 * Produces functional and system-version identifiers for macros and library calls from the library
 * know-how for the CPU. Functional identifiers wrap the functional signature returned by the
 * know-how. System-version identifiers are a system-signature CRC over the library element's
 * upper-cased version guid. The know-how object is fetched from the factory on first use and
 * reused afterwards.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    using System;
    using System.Globalization;
    using Entities;
    using Entities.Components;
    using Factories;
    using Interface.FOM;
    using Interface.KnowHow;
    using Interface.KnowHow.Objects;
    using Interface.SignatureService;

    internal class PlainLibIdentifierAccessor : ILibIdentifierAccessor
    {
        private readonly IFCpu m_FCpu;
        private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;

        private IFSignatureFactory FSignatureFactory { get; }

        private ILibraryKnowHowPlus m_LibraryKnowHowPlus;

        private ILibraryKnowHowPlus LibraryKnowHowPlus
        {
            // The factory is asked only once, on first use, and the result is cached for the
            // lifetime of this accessor.
            get { return m_LibraryKnowHowPlus ?? (m_LibraryKnowHowPlus = m_FailsafeKnowHowFactory.LibraryKnowHowPlus); }
        }

        public PlainLibIdentifierAccessor(IFCpu cpu, IFailsafeKnowHowFactory failsafeKnowHowFactory, IFSignatureFactory fSignatureFactory)
        {
            this.FSignatureFactory = fSignatureFactory ?? throw new ArgumentNullException(nameof(fSignatureFactory));
            m_FCpu = cpu ?? throw new ArgumentNullException(nameof(cpu));
            m_FailsafeKnowHowFactory = failsafeKnowHowFactory ?? throw new ArgumentNullException(nameof(failsafeKnowHowFactory));
        }

        public IFSignatureValue GetMacroFunctionalIdentifier(ISourceElement sourceElement)
        {
             // Macros are keyed by gate type, ENO flag and source and destination types, all
             // passed as their string forms.
             uint funcSig = LibraryKnowHowPlus.GetFunctionalSignature(m_FCpu,
                                                                      sourceElement.GateType.ToString(),
                                                                      sourceElement.EnoIsEnabled,
                                                                      sourceElement.SrcType.ToString(),
                                                                      sourceElement.DestType.ToString());

             return FSignatureFactory.CreateFSignatureValue(funcSig);
        }

        public IFSignatureValue GetLibCallFunctionalIdentifier(IIdentDataAccess identDataAccess)
        {
            // The variable name is treated as the block's name in the knowledge base.
            return GetLibCallFunctionalIdentifier(identDataAccess.VariableName);
        }

        public IFSignatureValue GetLibCallFunctionalIdentifier(string nameInLibKb)
        {
            //always use the current name in the knowledgebase, not in the project
            uint funcSig = LibraryKnowHowPlus.GetFunctionalSignature(m_FCpu,
                                                                     nameInLibKb,
                                                                     false,
                                                                     string.Empty,
                                                                     string.Empty);
            
            return FSignatureFactory.CreateFSignatureValue(funcSig);
        }

        public IFSignatureValue GetMacroSystemVersionIdentifier(ISourceElement sourceElement)
        {
            // A macro is looked up by gate type only; unlike the library-call path, there is no
            // fallback lookup by guid.
            ILibElementInfo libElementInfo = LibraryKnowHowPlus.GetLibElementInfo(m_FCpu, sourceElement.GateType.ToString(), false);

            if (libElementInfo == null)
            {
                throw new FunctionalSignatureCalculationException(
                    $"The library element with the gate type '{sourceElement.GateType}' was not found in the knowledgebase");
            }

            // A new CRC is created per call and fed a single value, so the result depends only on
            // the upper-cased version guid string; invariant culture keeps the casing the same on
            // every machine.
            IFSignatureCrc signatureCRC = FSignatureFactory.CreateFSignatureCrc(FSignatureTypeGroup.SystemSignature);
            signatureCRC.CalcFuncSigCRC_NextValue(libElementInfo.VersionGuid.ToUpper(CultureInfo.InvariantCulture));

            return signatureCRC.CurrentValue;
        }

        public IFSignatureValue GetLibCallSystemVersionIdentifier(IIdentDataAccess identDataAccess)
        {
            string blockName = identDataAccess.VariableName;

            // The first attempt uses the block name from the project access.
            ILibElementInfo libElementInfo = LibraryKnowHowPlus.GetLibElementInfo(m_FCpu, blockName, false);

            if (libElementInfo == null)
            {
                // If the name is not found, the lookup falls back to the version guid. The cast
                // requires the access to implement ILibElementGUIDProvider, and throws
                // InvalidCastException otherwise.
                libElementInfo = LibraryKnowHowPlus.GetLibElementInfo(m_FCpu, ((ILibElementGUIDProvider)identDataAccess).GetVersionGuid(), false);
            }

            if (libElementInfo == null)
            {
                // Reached only when both the name lookup and the guid lookup fail.
                throw new FunctionalSignatureCalculationException("The library element with the id '" + blockName + "' was not found in the knowledgebase");
            }

            IFSignatureCrc signatureCRC = FSignatureFactory.CreateFSignatureCrc(FSignatureTypeGroup.SystemSignature);
            signatureCRC.CalcFuncSigCRC_NextValue(libElementInfo.VersionGuid.ToUpper(CultureInfo.InvariantCulture));

            return signatureCRC.CurrentValue;
        }
    }
}
