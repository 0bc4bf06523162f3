/*
 * Force-table adapter for an entry's monitor trigger on top of
 * WatchTable_MonitorTriggerPropertyAdapter: after the base constructor runs, it rejects a null
 * core object or trigger adapter, renames the property to the force-table MonitorTrigger names and
 * installs its own trigger converter.
 */
using System;
using Siemens.Welrator.Lang.VatService.Businesslogic;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.Lang.VatService.Businesslogic.Status;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Umac.BL.Element.ObjectModel;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;
using Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters.OpnsTypeConverter;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{ //StandardTabNoDebugging
    internal class ForceTable_MonitorTriggerPropertyAdapter : WatchTable_MonitorTriggerPropertyAdapter
    {
		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="coreObject">core object</param>
		/// <param name="triggerPropertyAdapter">wrapped trigger property adapter</param>
		/// <param name="engineeringState">engineering state</param>
		public ForceTable_MonitorTriggerPropertyAdapter(ICoreObject coreObject, IPropertyAdapter triggerPropertyAdapter, IEngineeringStateOpns engineeringState)
            : base(coreObject, triggerPropertyAdapter, engineeringState)
        {
            // Because these checks follow the base constructor call, a null argument reaches the
            // base first; any exception thrown there takes precedence over these
            // ArgumentNullExceptions.
            if (coreObject == null)
                throw new ArgumentNullException("coreObject");
            if (triggerPropertyAdapter == null)
                throw new ArgumentNullException("triggerPropertyAdapter");
			m_PropFullName = "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.MonitorTrigger";
            m_Name = "MonitorTrigger";
            // A new TriggerTypeConverter per adapter instance replaces whatever converter the base
            // left in m_OurTypeConverter.
            m_OurTypeConverter = new TriggerTypeConverter();
        }
    }
}
