using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.AlarmServices.Interfaces.AlarmClasses;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

namespace Siemens.Welrator.Rse.Logic.DataBinding.TypeConverters
{
    /// <summary>Converts an alarm's acknowledgement group for the property grids.</summary>
    public class AlarmAcknowledgmentGroupConverter : Int32Converter
    {
    }
}
