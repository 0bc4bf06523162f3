/*
 * Produces functional and system-version identifiers for macros and library calls on one F-CPU by
 * querying the library knowledge base. Functional identifiers come straight from
 * GetFunctionalSignature and are wrapped by FSignatureFactory. System-version identifiers look up
 * the library element info and feed its version GUID, upper-cased with the invariant culture, into
 * a fresh system-signature CRC, returning that CRC's current value. The knowledge-base object is
 * taken from the know-how factory on first use and then reused.
 */
using System;
using System.Globalization;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Calls;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Modules;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Serialization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess {
    internal class PlainLibIdentifierAccessor : ILibIdentifierAccessor {
        private readonly IFCpu m_FCpu;
        private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;
        /// <summary>
        /// Filled by the LibraryKnowHowPlus getter on first use, not in the constructor.
        /// </summary>
        private ILibraryKnowHowPlus m_LibraryKnowHowPlus;

        private IFSignatureFactory FSignatureFactory { get; }

        /// <summary>
        /// All three arguments are required, and each null throws ArgumentNullException.
        /// </summary>
        public PlainLibIdentifierAccessor(IFCpu cpu, IFailsafeKnowHowFactory failsafeKnowHowFactory, IFSignatureFactory fSignatureFactory ) {
            if (cpu == null) {
                throw new ArgumentNullException("cpu");
            }
            if( null == failsafeKnowHowFactory ) {
                throw new ArgumentNullException( "failsafeKnowHowFactory" );
            }
            if( null == fSignatureFactory ) {
                throw new ArgumentNullException( "fSignatureFactory" );
            }

            FSignatureFactory = fSignatureFactory;
            m_FCpu = cpu;
            m_FailsafeKnowHowFactory = failsafeKnowHowFactory;
        }

        public IFSignatureValue GetMacroFunctionalIdentifier(ISourceElement sourceElement) {
            // The gate type, the overflow flag and the source and destination types are passed to
            // the knowledge base as their ToString names.
            uint functionalSignature = LibraryKnowHowPlus.GetFunctionalSignature(m_FCpu, sourceElement.GateType.ToString(), sourceElement.IsOverflowGate, sourceElement.SrcType.ToString(), sourceElement.DestType.ToString());
            return FSignatureFactory.CreateFSignatureValue(functionalSignature);
        }

        public IFSignatureValue GetLibCallFunctionalIdentifier(IIdentDataAccess identDataAccess) {
            // Only VariableName is used as the knowledge-base name of the called block.
            return GetLibCallFunctionalIdentifier(identDataAccess.VariableName);
        }

        public IFSignatureValue GetLibCallFunctionalIdentifier(string nameInLibKb) {
            // Library calls have no overflow variant or typed operands, so false and empty type
            // strings are passed.
            uint functionalSignature = LibraryKnowHowPlus.GetFunctionalSignature(m_FCpu, nameInLibKb, false, "", "");
            return FSignatureFactory.CreateFSignatureValue(functionalSignature);
        }

        public IFSignatureValue GetMacroSystemVersionIdentifier(ISourceElement sourceElement) {
            // Looks up by gate type name. A null result throws, because no version GUID is
            // available to hash.
            ILibElementInfo libElementInfo = LibraryKnowHowPlus.GetLibElementInfo(m_FCpu, sourceElement.GateType.ToString(), false);
            if (libElementInfo == null) {
                throw new FunctionalSignatureCalculationException(string.Format("The library element with the gate type '{0}' was not found in the knowledgebase", sourceElement.GateType));
            }
            // A new CRC is created for each call, so values never carry over from earlier
            // identifiers.
            IFSignatureCrc systemVersionCrc = FSignatureFactory.CreateFSignatureCrc(FSignatureTypeGroup.SystemSignature);
            // Upper-casing with the invariant culture makes a GUID written in either letter case
            // give the same CRC.
            systemVersionCrc.CalcFuncSigCRC_NextValue(libElementInfo.VersionGuid.ToUpper(CultureInfo.InvariantCulture));
            return systemVersionCrc.CurrentValue;       
        }

        public IFSignatureValue GetLibCallSystemVersionIdentifier(IIdentDataAccess identDataAccess) {
            string nameInLibKb = identDataAccess.VariableName;
            ILibElementInfo libElementInfo =  LibraryKnowHowPlus.GetLibElementInfo( m_FCpu, nameInLibKb, false );

            if( null == libElementInfo ){
                // This fallback looks up by version GUID. The explicit cast throws
                // InvalidCastException if identDataAccess does not implement
                // ILibElementGUIDProvider.
                libElementInfo = LibraryKnowHowPlus.GetLibElementInfo( m_FCpu, ((ILibElementGUIDProvider)identDataAccess).GetVersionGuid(), false );
            }

            if( null == libElementInfo ) {
                // The message names the variable name even when the GUID lookup also failed.
                throw new FunctionalSignatureCalculationException("The library element with the id '" + nameInLibKb + "' was not found in the knowledgebase");
            }

            IFSignatureCrc systemVersionCrc = FSignatureFactory.CreateFSignatureCrc( FSignatureTypeGroup.SystemSignature );
            systemVersionCrc.CalcFuncSigCRC_NextValue( libElementInfo.VersionGuid.ToUpper(CultureInfo.InvariantCulture) );
            return systemVersionCrc.CurrentValue;
        }

        private ILibraryKnowHowPlus LibraryKnowHowPlus {
            get { return m_LibraryKnowHowPlus ?? (m_LibraryKnowHowPlus = m_FailsafeKnowHowFactory.LibraryKnowHowPlus); }
        }
    }
}
