/*
 * Holds the values fed into signature calculation. A ValueData has a value data type and an
 * ordered list of elements, and each element pairs a raw value with its member description info.
 * Both types are built only through their static Create methods. Elements are read by the
 * calculators and formatter in the order they were added.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    [DebuggerDisplay("Content={Value}, InterfaceMemberValueType={MemberDescriptionInfo.InterfaceMemberValueType}, InfoData={MemberDescriptionInfo.InfoData}")]
    internal class ValueDataElement : IValueDataElement
    {        
        /// <summary>
        /// ValueDataCalculator accepts only a string, UInt32, byte, ulong or a nested ValueDatas
        /// here, and throws for anything else.
        /// </summary>
        public object Value { get; private set; }

        public IMemberDescriptionInfo MemberDescriptionInfo { get; private set; }

        private ValueDataElement(object value, IMemberDescriptionInfo memberDescriptionInfo)
        {            
            Value = value;
            MemberDescriptionInfo = memberDescriptionInfo;
        }

        public static IValueDataElement Create(object value, IMemberDescriptionInfo memberDescriptionInfo)
        {
            return new ValueDataElement(value, memberDescriptionInfo);
        }
    }

    internal class ValueData : IValueData
    {
        public ValueDataType ValueDataType { get; private set; }

        private readonly IList<IValueDataElement> m_DataElements;
        public IEnumerable<IValueDataElement> DataElements
        {
            get
            {
                // Returns the list itself, so elements added later are seen by anyone still
                // enumerating it afterwards.
                return m_DataElements;
            }
        }

        private ValueData(ValueDataType valueDataType)
        {
            ValueDataType = valueDataType;
            m_DataElements = new List<IValueDataElement>();
        }

        public void AddDataElement(IValueDataElement dataElement)
        {
            // No check is made, so a null element is accepted here and only fails when it is read.
            m_DataElements.Add(dataElement);
        }

        public static ValueData Create(ValueDataType valueDataType)
        {
            return new ValueData(valueDataType);
        }
    }
   
}
