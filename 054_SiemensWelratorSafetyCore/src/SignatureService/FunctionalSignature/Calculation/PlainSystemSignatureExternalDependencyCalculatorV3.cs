/*
 * Adds failsafe NVT values to the external-dependency signature and hashes text as UTF-8 bytes for
 * CRC calls made from this class. OnCalculateNvtReferences collects every NVT used by the block
 * and turns each into a signature with GetSignatureFor. It scrambles them into the running CRC in
 * the order the collector returns them. CrcCalc is declared with new rather than override, so only
 * calls compiled in this class use the UTF-8 variant; CrcCalc calls inside the base classes, such
 * as GetSignatureForDbOfUdt, keep the inherited one.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    using System;
    using System.Text;
    using FOM;
    using NamedValueTypes;
    using Interface.Common;
    using Interface.FOM.SafetyDiversity;
    using IFBlock = global::Siemens.Welrator.Safety.Interface.FOM.IFBlock;

    internal class PlainSystemSignatureExternalDependencyCalculatorV3 : PlainSystemSignatureExternalDependencyCalculatorV2
    {
        private IFailsafeNvtCollector m_FailsafeNvtCollector;

        private readonly UTF8Encoding m_CharEncoding = new UTF8Encoding();

        public PlainSystemSignatureExternalDependencyCalculatorV3(IDiverseModuleBitAddresses diverseModuleBitAddresses)
            : base(diverseModuleBitAddresses)
        {
        }

        protected override uint OnCalculateNvtReferences(IFBlock fBlock, uint crc)
        {
            // A fresh collector is created on each call, so no collected NVT data carries over
            // between blocks.
            m_FailsafeNvtCollector = new FailsafeNvtCollector();
            // The explicit cast in foreach throws InvalidCastException if the collector yields
            // anything other than FailsafeNvtData.
            foreach (FailsafeNvtData nvt in m_FailsafeNvtCollector.GetAllUsedNvts(fBlock))
            {
                crc = Scramble(GetSignatureFor(nvt), crc);
            }

            return crc;
        }

        protected new uint CrcCalc(object value, uint crc, int level = 1)
        {
            // ToString throws NullReferenceException on a null value; the debug text is only
            // produced when DebugWrite invokes the delegate.
            var valueString = value.ToString();
            DebugWrite(level, () => valueString);

            return Crc32.Calc(ConvertToCharArray(valueString), crc);
        }

        private byte[] ConvertToCharArray(string info)
        {
            return m_CharEncoding.GetBytes(info);
        }

        private uint GetSignatureFor(FailsafeNvtData nvt)
        {
            if (nvt == null)
            {
                throw new ArgumentNullException("nvt");
            }

            // Seed 53, then namespace, name and type source. A value name, if present, is hashed
            // together with the value; otherwise only the value is hashed, and with neither only
            // the type goes in.
            uint crc = 53u;

            crc = CrcCalc(nvt.Type.Namespace, crc);
            crc = CrcCalc(nvt.Type.Name, crc);
            crc = CrcCalc(nvt.Type.Type.Source, crc);
            if (nvt.HasValueName)
            {
                crc = CrcCalc(nvt.ValueName, crc);
                crc = CrcCalc(nvt.Value, crc);
            }
            else if (nvt.HasValue)
            {
                crc = CrcCalc(nvt.Value, crc);
            }

            return crc;
        }
    }
}
