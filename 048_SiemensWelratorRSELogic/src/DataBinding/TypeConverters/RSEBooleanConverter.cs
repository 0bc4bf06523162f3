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
    /// <summary>Converts the RSE settings' yes/no properties for the property grids (true and false, as a check box shows them).</summary>
    public class RSEBooleanConverter : BooleanConverter
    {
    }
}
