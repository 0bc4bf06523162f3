/*
 * Supplies a property adapter whose value never changes. Reads return the default value of the
 * configured Type, and writes are discarded. The read-only and enabled flags passed to the
 * constructor are applied once, when the adapter is first built and cached.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Details
{
    /// <summary>
    /// Controller for the WPC-Key
    /// This key is only for the visibility of the WPC address field
    /// </summary>
    internal class IDeviceDummyController : DetailsPropertyControllerBase
    {
        private bool m_IsReadOnly = false;
        private bool m_IsEnabled = false;


        private ThinPropertyAdapter m_PropertyAdapter;

        /// <summary>
        /// addressKey is passed to the base constructor as the second argument, between prefix and
        /// suffix, which is not the order of this constructor's parameters.
        /// </summary>
        internal IDeviceDummyController(string prefix, string suffix, IDetailsControllerBase detailsController, string addressKey, Type type, bool isReadOnly, bool isEnabled)
            : base(prefix, addressKey, suffix, type, detailsController)
        {
            m_IsReadOnly = isReadOnly;
            m_IsEnabled = isEnabled;
        }

        

        protected override IPropertyAdapter PropertyAdapterInternal
        {
            get
            {

                if (m_PropertyAdapter == null)
                {
                    ThinPropertyAdapter result = CreateThinPropertyAdapter(null);
                    result.SetHandler = new SetPropertyCallback(SetHandler);
                    result.GetHandler = new GetPropertyCallback(GetHandler);

                    // These flags are copied only when the adapter is created; changing the fields
                    // afterwards has no effect on the cached adapter.
                    result.ReadOnly = m_IsReadOnly;
                    result.Enable = m_IsEnabled;

                    m_PropertyAdapter = result;
                }
                return m_PropertyAdapter;
            }
        }

 
        private object GetHandler(PropertyAdapterBase adapter)
        {
            if (Type.IsValueType)
            {
                // For value types, Activator.CreateInstance gives the zero value, for example 0
                // for int or false for bool.
                return Activator.CreateInstance(Type);
            }
            else
            {
                // Reference types such as string read as null.
                return null;
            }
        }


        /// <summary>
        /// Writes are discarded, so GetHandler keeps returning the default regardless of input.
        /// </summary>
        private void SetHandler(PropertyAdapterBase adapter, object propertyValue)
        {
        }   

    }
}
