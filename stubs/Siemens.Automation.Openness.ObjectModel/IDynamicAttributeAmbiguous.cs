// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface IDynamicAttributeAmbiguous: an ambiguous attribute that picks its classes from the provider support.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.Openness.ObjectModel
{
    public interface IDynamicAttributeAmbiguous
    {
        void SetSupportedClasses(IAttributeProviderSupport attributeProviderSupport);
    }
}
