/*
 * Feeds value data into a signature CRC. Each ValueData in the given ValueDatas is walked element
 * by element, and strings, UInt32, byte and ulong values go straight into the running CRC. A
 * nested ValueDatas is computed into a separate sub-CRC, optionally ended, XOR-compensated, and
 * then fed into the parent as a single value. Derived calculators override the public Calculate to
 * filter entries, or CalculateSubCrc to change how nested data is folded in.
 */
using System;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class ValueDataCalculator : IValueDataCalculator
    {
        public virtual void Calculate(IFSignatureFactory fSignatureFactory, IValueDatas valueDatas, ref IFSignatureCrc signatureCrc)
        {
            foreach (var valueDataItem in valueDatas.Data)
            {
                // Item1 is the value data and Item2 its description info.
                Calculate(fSignatureFactory, valueDataItem.Item1, valueDataItem.Item2, ref signatureCrc);
            }
        }

        protected void Calculate(IFSignatureFactory fSignatureFactory, IValueData valueData, IMemberDescriptionInfo memberDescriptionInfo, ref IFSignatureCrc signatureCrc)
        {
            // A null description info throws before any of this entry's elements are fed.
            if (memberDescriptionInfo == null)
            {
                throw new ArgumentNullException("memberDescriptionInfo");
            }

            foreach (var valueDataElement in valueData.DataElements)
            {
                Calculate(fSignatureFactory, valueDataElement, ref signatureCrc);
            }
        }

        private void Calculate(IFSignatureFactory fSignatureFactory, IValueDataElement valueDataElement, ref IFSignatureCrc signatureCrc)
        {
            // The cast targets the concrete ValueDatas class. Any other IValueDatas implementation
            // falls through to the type checks and ends in the exception.
            IValueDatas valueAsValueDatas = valueDataElement.Value as ValueDatas;
            if (valueAsValueDatas != null)
            {
                CalculateSubCrc(fSignatureFactory, valueAsValueDatas, valueDataElement.MemberDescriptionInfo.InfoData, ref signatureCrc);
            }
            else if (valueDataElement.Value is string)
            {
                // The checks match exact boxed types. For example, a boxed int 5 matches none of
                // them and reaches the exception.
                signatureCrc.CalcFuncSigCRC_NextValue((string)valueDataElement.Value);
            }
            else if (valueDataElement.Value is UInt32)
            {
                signatureCrc.CalcFuncSigCRC_NextValue((UInt32)valueDataElement.Value);
            }
            else if (valueDataElement.Value is byte)
            {
                signatureCrc.CalcFuncSigCRC_NextValue((byte)valueDataElement.Value);
            }
            else if (valueDataElement.Value is ulong)
            {
                signatureCrc.CalcFuncSigCRC_NextValue((ulong)valueDataElement.Value);
            }
            else
            {
                throw new FunctionalSignatureCalculationException("Unknown data type for valuedata detected");
            }
        }

        protected virtual void CalculateSubCrc(IFSignatureFactory fSignatureFactory, IValueDatas subDatas, string memberDescriptionInfoData, ref IFSignatureCrc signatureCrc)
        {
            // CreateNew gives a separate CRC, so the nested values do not enter the parent's
            // running value directly.
            var subSignatureCrc = signatureCrc.CreateNew();

            // This is the virtual public overload, so a derived calculator's filtering also
            // applies inside nested data.
            Calculate(fSignatureFactory, subDatas, ref subSignatureCrc);

            // The sub-CRC is ended before its value is taken only when RotateCrc is set.
            if (subDatas.RotateCrc)
            {
                subSignatureCrc.CalcFuncSigCRC_End(false);
            }

            var currentValue = subSignatureCrc.CurrentValue;

            // The compensation is applied to currentValue before that value is fed into the parent
            // CRC.
            Compensate(fSignatureFactory, subDatas.CompensationValue, currentValue);
                
            signatureCrc.CalcFuncSigCRC_NextValue(currentValue);
        }

        private void Compensate(IFSignatureFactory fSignatureFactory, uint compensationValue, IFSignatureValue signatureValue)
        {
            // Zero means no compensation. Any other value is turned into a signature value and
            // XORed with the sub-CRC value.
            if (compensationValue > 0)
            {
                signatureValue.Xor(fSignatureFactory.CreateFSignatureValue(compensationValue));
            }
        }
    }
}
