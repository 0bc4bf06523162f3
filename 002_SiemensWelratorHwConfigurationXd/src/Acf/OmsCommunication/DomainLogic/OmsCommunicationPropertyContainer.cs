using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic
{
    /// <summary>
    /// This class collects the OmsCommunication property adapters
    /// </summary>
    internal class OmsCommunicationPropertyContainer : IOmsCommunicationPropertyContainer
    {
        #region Private Members

        private IOmsCommunicationAdapterFactory? m_AdapterFactory;

        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new instance of <see cref="OmsCommunicationPropertyContainer"/>.
        /// </summary>
        internal OmsCommunicationPropertyContainer(IOmsCommunicationAdapterFactory? communicationAdapter)
        {
            m_AdapterFactory = communicationAdapter;
        }
        #endregion

        #region IOmsCommunicationPropertyContainer Members
        /// <summary>
        /// Gets IPropertyAdapter based on name
        /// </summary>
        /// <param name="propertyNames"></param>
        public IDictionary<string, IPropertyAdapter?> GetConfigPropertyAdapters(IEnumerable<string> propertyNames)
        {
            // A new dictionary is built on every call, and empty input gives an empty dictionary.
            // If the same name is requested twice and has an adapter, Add throws
            // ArgumentException.
            IDictionary<string, IPropertyAdapter?> propertyAdapterDictionary = new Dictionary<string, IPropertyAdapter?>();
            foreach (string propertyName in propertyNames)
            {
                IPropertyAdapter? adapter = m_AdapterFactory!.GetPropertyAdapter(propertyName);

                // Missing property adapters will be ignored.
                // The requesting code has to handle these cases. 
                if (adapter != null)
                    propertyAdapterDictionary.Add(propertyName, adapter);
            }
            return propertyAdapterDictionary;
        }

        #endregion

    }
}
