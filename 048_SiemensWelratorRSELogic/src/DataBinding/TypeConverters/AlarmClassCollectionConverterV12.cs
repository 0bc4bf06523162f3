/*
 * Supplies an alarm class property's drop-down values: the global id of each alarm class that the
 * base class's alarm service returns for the controller core object.
 */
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
    /// <summary>Offers the alarm classes of the controller's project (by their global ids, shown by name) to choose from.</summary>
    public class AlarmClassCollectionConverterV12 : AlarmClassCollectionConverter
    {
        public AlarmClassCollectionConverterV12(ICoreObject plcCoreObject, IServiceProvider serviceProvider)
            : base(plcCoreObject, serviceProvider)
        {
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // A null result from the service becomes an empty array, so the grid shows an empty
            // list instead of failing.
            IAlarmClass[] alarmClasses = theRseAlarmService.GetAllAlarmClasses(PlcCoreObject) ?? new IAlarmClass[0];
            // Only the global ids are handed out, one standard value per class, in the order the
            // service returns them.
            return new StandardValuesCollection(alarmClasses.Select(alarmClass => alarmClass.GlobalId).ToArray());
        }
    }
}
