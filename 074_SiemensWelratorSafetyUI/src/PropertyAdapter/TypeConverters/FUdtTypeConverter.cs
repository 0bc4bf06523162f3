/*
 * Converts between an existing-UDT object and its name, handing creation and the list of
 * candidates to a communication property adapter factory bound to one F-CPU. The CPU and factory
 * are fixed at construction and reused on every call. TypeCoverterBase does the type checks and
 * routes the object-based calls to the typed ConvertFrom and ConvertTo here.
 */
namespace Siemens.Welrator.Safety.UI.PropertyAdapter.TypeConverters
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.UI.PropertyAdapter.Factory;

    /// <summary>
    /// Converter class that converts an existing UDT value to a string
    /// and vice versa.
    /// </summary>
    internal class FUdtTypeConverter : TypeCoverterBase<IExistingUdt, string>
    {
        private readonly IFCpu m_FCpu;

        private readonly ICommunicationPropertyAdapterFactory m_PropertyAdapterFactory;
        
        /// <summary>
        /// Initializes a new instance of the FUdtTypeConverter class.
        /// </summary>
        public FUdtTypeConverter(IFCpu fCpu, ICommunicationPropertyAdapterFactory propertyAdapterFactory)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }
            if (propertyAdapterFactory == null)
            {
                throw new ArgumentNullException("propertyAdapterFactory");
            }

            m_FCpu = fCpu;
            m_PropertyAdapterFactory = propertyAdapterFactory;
        }

        #region TypeCoverterBase

        protected override IExistingUdt ConvertFrom(string value)
        {
            // Each call asks the factory for a new object for the typed name. Whether the name
            // matches a UDT is left to that object, which FUdtValueValidator inspects through
            // HasUdt.
            return m_PropertyAdapterFactory.CreateExistingUdt(m_FCpu, value);
        }

        protected override string ConvertTo(IExistingUdt value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // The text form is the name only, so two objects with the same UdtName convert to the
            // same text.
            return value.UdtName;
        }

        /// <summary>
        /// Not exclusive: names outside the offered list can still be typed.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The candidate list is fetched from the factory on every request, so it reflects the
            // CPU's current UDTs. ToArray gives the collection a fixed snapshot.
            return new StandardValuesCollection(m_PropertyAdapterFactory.GetExistingUdts(m_FCpu).ToArray());
        }

        #endregion

    }
}
