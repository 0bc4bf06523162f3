/*
 * Force-table adapter for an entry's force value, reusing WatchTable_ModifyValuePropertyAdapter
 * unchanged except for the property's full name and short name, which the constructor sets after
 * the base constructor has run.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Umac.BL.Element.ObjectModel;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{ //StandardTabNoDebugging
    internal class ForceTable_ForceValuePropertyAdapter : WatchTable_ModifyValuePropertyAdapter
    {
		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="coreObject">core object</param>
		/// <param name="propertyAdapter">wrapped property adapter</param>
		/// <param name="engineeringState">engineering state</param>
		public ForceTable_ForceValuePropertyAdapter(ICoreObject coreObject, IPropertyAdapter propertyAdapter, IEngineeringStateOpns engineeringState)
            : base(coreObject, propertyAdapter, engineeringState)
        {
            if (coreObject == null)
                throw new ArgumentNullException("coreObject");
            if (propertyAdapter == null)
                throw new ArgumentNullException("propertyAdapter");
			// Assigned after the base constructor, so these overwrite any names the base may have
			// set; the full name ends in ForceValue rather than a modify-value name.
			m_PropFullName = "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.ForceValue";
            m_Name = "ForceValue";
        }
    }
}
