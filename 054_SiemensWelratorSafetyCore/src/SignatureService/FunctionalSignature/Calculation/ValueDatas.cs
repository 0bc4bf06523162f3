/*
 * Ordered list of value data, each paired with its description info, plus two settings the
 * calculators read: RotateCrc and CompensationValue. ConsumeAndVisualize walks the same tree the
 * calculators walk. It opens a Begin/Finish bracket for each entry and adds a display value for
 * each leaf element. Nested ValueDatas are visited inside the bracket of the entry that contains
 * them.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class ValueDatas : IVisualizationFormatterConsumer, IValueDatas
    {
        /// <summary>
        /// When set, the calculators end the CRC after the nested values: the sub-CRC in
        /// ValueDataCalculator, or the running CRC in the flat variant.
        /// </summary>
        public bool RotateCrc { get; set; }
        
        public IList<Tuple<IValueData, IMemberDescriptionInfo>> Data { get; private set; }

        /// <summary>
        /// Zero means no compensation. Otherwise it is XORed into the sub-CRC value, or fed as an
        /// extra value in the flat variant.
        /// </summary>
        public uint CompensationValue { get; set; }

        #region Construction

        public ValueDatas()
        {
            Data = new List<Tuple<IValueData, IMemberDescriptionInfo>>();
        }

        #endregion

        #region Interface Implementations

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

            foreach (var valueData in Data)
            {
                formatter.Begin(valueData.Item2);

                foreach (var valueDataElement in valueData.Item1.DataElements)
                {
                    // As in ValueDataCalculator, only the concrete ValueDatas class is recursed
                    // into; other values are shown as leaves.
                    var valueDatas = valueDataElement.Value as ValueDatas;
                    if (valueDatas != null)
                    {
                        valueDatas.ConsumeAndVisualize(formatter);
                    }
                    else
                    {                        
                        AddValues(formatter, valueDataElement);
                    }
                }

                formatter.Finish();
            }
        }
        #endregion

        #region helper methods

        private void AddValues(IVisualizationFormatter formatter, IValueDataElement element)
        {
            // ToString is called on both the value type and the value, so a null Value or null
            // description info throws here.
            formatter.AddDisplayValue(element.MemberDescriptionInfo.InterfaceMemberValueType.ToString(),
                element.Value.ToString());
        }
        #endregion

    }
}
