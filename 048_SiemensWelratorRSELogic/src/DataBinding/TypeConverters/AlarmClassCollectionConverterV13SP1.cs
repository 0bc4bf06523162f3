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
    /// <summary>Offers the alarm classes of the controller's project to choose from, as the V12 converter does.</summary>
    public class AlarmClassCollectionConverterV13SP1 : AlarmClassCollectionConverterV12
    {
        public AlarmClassCollectionConverterV13SP1(ICoreObject plcCoreObject, IServiceProvider serviceProvider)
            : base(plcCoreObject, serviceProvider)
        {
        }
    }
}
