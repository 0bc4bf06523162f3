// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface ICreateParameterProviderSupport: what the object model lends a create-parameter provider, e.g. type converters by name.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.Openness.ObjectModel
{
    public interface ICreateParameterProviderSupport
    {
        TypeConverter GetTypeConverter(string typeConverterName);
    }
}
