using System;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess
{
    /// <summary>
    /// The V13 periphery identification: the coded identification of the accessed I/O, and the
    /// module and F-periphery test of the coded identification calculator. (054's newer copy also
    /// extends the identification of a UDT accessed over I/O by the UDT's layout; the V13 factory
    /// gives it no block interface calculator for that.)
    /// </summary>
    internal class PeripheryIdentificationAccessor : IPeripheryIdentificationAccessor
    {
        private readonly ICodedIdentificationCalculator m_CodedIdentificationCalculator;
        private readonly IFSignatureFactory m_FSignatureFactory;

        public PeripheryIdentificationAccessor(ICodedIdentificationCalculator codedIdentificationCalculator, IFSignatureFactory fSignatureFactory)
        {
            if (codedIdentificationCalculator == null)
                throw new ArgumentNullException("codedIdentificationCalculator");
            if (fSignatureFactory == null)
                throw new ArgumentNullException("fSignatureFactory");

            m_CodedIdentificationCalculator = codedIdentificationCalculator;
            m_FSignatureFactory = fSignatureFactory;
        }

        public IFSignatureValue GetPeripheryIdentification(ISimpleAccessIdentDataAccess identDataAccess)
        {
            return m_CodedIdentificationCalculator.GetCodedIdentification(identDataAccess);
        }

        public IFModule GetFModule(ISimpleAccessIdentDataAccess identDataAccess)
        {
            return m_CodedIdentificationCalculator.FindModule(identDataAccess);
        }

        public bool IsFPeriphery(ISimpleAccessIdentDataAccess identDataAccess)
        {
            return m_CodedIdentificationCalculator.IsFPeriphery(identDataAccess);
        }
    }
}
