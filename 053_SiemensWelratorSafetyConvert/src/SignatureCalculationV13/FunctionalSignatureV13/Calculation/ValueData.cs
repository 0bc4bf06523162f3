using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Interfaces;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary>
    /// This class contains data values that contribute to a calculation
    /// in established order
    /// </summary>
    class ValueData : IValueData
    {
        /// <summary>
        /// Insertion order is the order the checksum consumes the elements, so adding elements in a
        /// different order gives a different signature.
        /// </summary>
        private readonly IList<IValueDataElement> m_DataElements;
        public ValueDataType ValueDataType { get; }

        public IEnumerable<IValueDataElement> DataElements
        {
            get { return m_DataElements; }
        }

        /// <summary>
        /// Private, so instances are created only through Create.
        /// </summary>
        private ValueData(ValueDataType valueDataType)
        {
            ValueDataType = valueDataType;
            // Starts empty. An empty ValueData adds nothing to the checksum.
            m_DataElements = new List<IValueDataElement>();
        }

        /// <summary>
        /// Adds data element to value 
        /// </summary>
        public void AddDataElement(IValueDataElement dataElement)
        {
            m_DataElements.Add(dataElement);
        }

        /// <summary>
        /// Creates new instance of value
        /// </summary>
        public static ValueData Create(ValueDataType valueDataType)
        {
            return new ValueData(valueDataType);
        }
    }
}
