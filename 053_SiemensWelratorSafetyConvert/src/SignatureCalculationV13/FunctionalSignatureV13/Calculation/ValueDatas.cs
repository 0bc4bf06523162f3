/*
 * Holds an ordered list of value entries, each paired with its description, and renders that tree
 * through a visualization formatter. Two settings on it are applied by ValueDataCalculator when
 * the list is hashed as a nested value.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    class ValueDatas : IVisualizationFormatterConsumer, IValueDatas
    {
        /// <summary>
        /// When true, the nested CRC is finished with CalcFuncSigCRC_End. CompensationValue, if
        /// non-zero, is XORed into the nested result.
        /// </summary>
        public bool RotateCrc { get; set; }
        public uint CompensationValue { get; set; }

        public IList<Tuple<IValueData, IMemberDescriptionInfo>> Data { get; }

        public ValueDatas()
        {
            Data = new List<Tuple<IValueData, IMemberDescriptionInfo>>();
        }

        public void Add(IValueData valueData, IMemberDescriptionInfo memberDescriptionInfo)
        {
            Data.Add(new Tuple<IValueData, IMemberDescriptionInfo>(valueData, memberDescriptionInfo));
        }

        public void ConsumeAndVisualize(IVisualizationFormatter formatter)
        {
            if (formatter == null)
            {
                throw new ArgumentNullException("formatter");
            }

            // Each entry is bracketed by Begin and Finish. A nested collection among its elements
            // gets its own bracket, opened with the enclosing entry's description, and is rendered
            // recursively.
            foreach (var data in Data)
            {
                formatter.Begin(data.Item2);

                foreach (var dataElement in data.Item1.DataElements)
                {
                    var dataDatas = dataElement.Value as IValueDatas;
                    if (dataDatas != null)
                    {
                        formatter.Begin(data.Item2);
                        dataDatas.ConsumeAndVisualize(formatter);
                        formatter.Finish();
                        continue;
                    }

                    AddValues(formatter, dataElement);
                }

                formatter.Finish();
            }
        }

        private void AddValues(IVisualizationFormatter formatter, IValueDataElement element)
        {
            // Shows the name of the element's value type and the ToString text of its value.
            formatter.AddDisplayValue(element.MemberDescriptionInfo.InterfaceMemberValueType.ToString(), element.Value.ToString());
        }
    }
}
