/*
 * Groups a library element's functional signatures and corrections, and creates each list on first
 * access.
 */
namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    using System.Collections.Generic;
    
    using Siemens.Welrator.Safety.Interface.KnowHow;

    public class LibElementFunctionalSignatureInfo : ILibElementFunctionalSignatureInfo
    {
        private IList<ILibElementFunctionalSignature> m_FunctionalSignatures;
        private IList<ILibElementFunctionalSignatureCorrection> m_Corrections;

        /// <summary>
        /// True as soon as the FunctionalSignatures getter has been read once, even if no entry was
        /// ever added; false only before that first read.
        /// </summary>
        public bool HasFunctionalSignatures { get { return m_FunctionalSignatures != null; } }
        public bool HasCorrections { get { return m_Corrections != null; } }

        public IList<ILibElementFunctionalSignature> FunctionalSignatures {
            get {
                return m_FunctionalSignatures ?? (m_FunctionalSignatures = new List<ILibElementFunctionalSignature>());
            }
        }

        public IList<ILibElementFunctionalSignatureCorrection> Corrections {
            get {
                return m_Corrections ?? (m_Corrections = new List<ILibElementFunctionalSignatureCorrection>());
            }
        }
    }
}
