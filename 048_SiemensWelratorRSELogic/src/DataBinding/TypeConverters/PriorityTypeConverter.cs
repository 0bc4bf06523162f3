using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

namespace Siemens.Welrator.AlarmServices.DataBinding.TypeConverters
{
    /// <summary>Converts an alarm's priority for the property grids.</summary>
    public class PriorityTypeConverter : Int32Converter
    {
    }
}
