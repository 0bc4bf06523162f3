using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.BasicsBrowsables
{
    /// <summary>
    /// A factory used to create Browsable Collections for property adapters. 
    /// </summary>
    internal static class HwcnGridBrowsableCollectionFactory
    {
        #region Public methods
        /// <summary>
        /// Creates a browsable collection for the attribute named propertyAdapterName.
        /// </summary>
        /// <param name="configObject">ConfigObject having the attribute.</param>
        /// <param name="propertyAdapterName">Name of attribute where to create browsable collection.</param>
        /// <returns>A browsable collection created by the provider configured for the attribute.</returns>
        internal static BrowsableCollection CreateBrowsableCollectionForGrid(IConfigObject configObject, string propertyAdapterName)
        {
            // The provider type for the attribute is configured in the generic meta data.
            string providerTypeName = configObject.ConfigObject.HwcnBasicsFacade.HwcnMetaService
                .GetGenericData("BrowsableGridServices", "BrowableCollectionProvider")
                .GetValue(propertyAdapterName);

            // The provider name must be assembly-qualified unless the type is in this assembly or
            // mscorlib. The provider needs a public constructor that takes the config object. A
            // result that is not a BrowsableCollection comes back as null.
            return Activator.CreateInstance(Type.GetType(providerTypeName), new object[] { configObject }) as BrowsableCollection;
        }

        #endregion
    }
}
