/*
 * Supplies a fixed unit text for property display: a unit is reported available for every context,
 * and the string given at construction is returned wrapped in a MultiLanguageString.
 */
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using System.ComponentModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Providers
{
    class UnitTextServiceProvider : IUnitTextServiceProvider
    {
        private readonly string m_UnitText;
        public UnitTextServiceProvider(string unitText)
        {
            m_UnitText = unitText;
          
        }
        public bool IsUnitAvailable(ITypeDescriptorContext typdeDescriptorContext)
        {
            return true;
        }

        public object GetUnitText(ITypeDescriptorContext typdeDescriptorContext, CultureInfo cultureInfo)
        {
            // A new wrapper is built on each call; neither the context nor the culture changes the
            // result.
            return new MultiLanguageString(m_UnitText); 
        }
    }
}
