/*
 * Force-table adapter for an entry's force intention, derived from
 * WatchTable_IntentionPropertyAdapter; unlike the other force-table adapters here, its constructor
 * takes no engineering state and forwards only the core object and wrapped adapter.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.VatService.Businesslogic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Umac.BL.Element.ObjectModel;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{ //StandardTabNoDebugging
    internal class ForceTable_IntentionPropertyAdapter : WatchTable_IntentionPropertyAdapter
    {
        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="coreObject">core object</param>
        /// <param name="propertyAdapter">wrapped property adapter</param>
        public ForceTable_IntentionPropertyAdapter(ICoreObject coreObject, IPropertyAdapter propertyAdapter)
            : base(coreObject, propertyAdapter)
        {
            if (coreObject == null)
                throw new ArgumentNullException("coreObject");
            if (propertyAdapter == null)
                throw new ArgumentNullException("propertyAdapter");
			// Set after the base constructor, so the property is exposed as ForceIntention
			// whatever name the base assigned.
			m_PropFullName = "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.ForceIntention";
            m_Name = "ForceIntention";
        }
    }
}
