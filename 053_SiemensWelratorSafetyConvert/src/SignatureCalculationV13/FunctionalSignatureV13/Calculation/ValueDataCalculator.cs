/*
 * Feeds a tree of value collections into a functional signature CRC in list order. Each entry's
 * elements are dispatched by runtime type, and primitives go straight into the running CRC. A
 * nested ValueDatas is hashed into a CRC obtained from CreateNew, then optionally finished and
 * compensated. Its resulting value is then fed into the outer CRC as a single value.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Interfaces;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary>
    /// Generic calculator class to calculate function signatures for
    /// fail safe programs
    /// </summary>
    class ValueDataCalculator : IValueDataCalculator
    {
        /// <inheritdoc />
        public virtual void Calculate(IFSignatureFactory fSignatureFactory, IValueDatas valueDatas, ref IFSignatureCrc signatureCrc)
        {
            if (valueDatas == null)
            {
                throw new ArgumentNullException("valueDatas");
            }

            // Entries are processed in Data order, so reordering them changes the resulting CRC.
            foreach (Tuple<IValueData, IMemberDescriptionInfo> valueData in valueDatas.Data)
            {
                Calculate(fSignatureFactory, valueData.Item1, valueData.Item2, ref signatureCrc);
            }
        }

        protected void Calculate(IFSignatureFactory fSignatureFactory, IValueData valueData, IMemberDescriptionInfo memberDescriptionInfo, ref IFSignatureCrc signatureCrc)
        {
            if (valueData == null)
            {
                throw new ArgumentNullException("valueData");
            }

            // The description takes no part in the calculation, but a null one is still rejected.
            if (memberDescriptionInfo == null)
            {
                throw new ArgumentNullException("memberDescriptionInfo");
            }

            foreach (IValueDataElement dataElement in valueData.DataElements)
            {
                Calculate(fSignatureFactory, dataElement, ref signatureCrc);
            }
        }

        private void Calculate(IFSignatureFactory fSignatureFactory, IValueDataElement valueDataElement, ref IFSignatureCrc signatureCrc)
        {
            // Only the concrete ValueDatas class is treated as nested; any other value falls
            // through to the primitive checks below.
            IValueDatas innerValueDatas = valueDataElement.Value as ValueDatas;
            if (innerValueDatas != null)
            {
                IFSignatureCrc newCrc = signatureCrc.CreateNew();
                Calculate(fSignatureFactory, innerValueDatas, ref newCrc);
                 
                // When RotateCrc is set on the nested collection, its CRC is finished with
                // CalcFuncSigCRC_End before the value is taken.
                if (innerValueDatas.RotateCrc)
                {
                    newCrc.CalcFuncSigCRC_End();
                }

                IFSignatureValue currentCrc = newCrc.CurrentValue;

                // A compensation value of 0 leaves the nested result unchanged. Any other value is
                // XORed into it before it reaches the outer CRC.
                Compensate(fSignatureFactory, innerValueDatas.CompensationValue, currentCrc);
                signatureCrc.CalcFuncSigCRC_NextValue(currentCrc);
                return;
            }

            if (valueDataElement.Value is string)
            {
                signatureCrc.CalcFuncSigCRC_NextValue((string)valueDataElement.Value);
                return;
            }

            if (valueDataElement.Value is uint)
            {
                signatureCrc.CalcFuncSigCRC_NextValue((uint)valueDataElement.Value);
                return;
            }

            if (valueDataElement.Value is byte)
            {
                signatureCrc.CalcFuncSigCRC_NextValue((byte)valueDataElement.Value);
                return;
            }

            if (valueDataElement.Value is ulong)
            {
                signatureCrc.CalcFuncSigCRC_NextValue((ulong)valueDataElement.Value);
                return;
            }

            // Only string, uint, byte and ulong are accepted. A boxed int 5, for example, matches
            // none of the checks and ends up here.
            throw new FunctionalSignatureCalculationException("Unknown data type for valuedata detected");
        }

        private void Compensate(IFSignatureFactory fSignatureFactory, uint compensationValue, IFSignatureValue signatureValue)
        {
            if (compensationValue > 0)
            {
                signatureValue.Xor(fSignatureFactory.CreateFSignatureValue(compensationValue));
            }
        }
    }
}
