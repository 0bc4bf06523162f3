/*
 * Force-table adapter for an entry's display format built on WatchTable_FormatPropertyAdapter; the
 * constructor passes its arguments to the base, rejects a null core object or wrapped adapter, and
 * then sets the force-table property names.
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
    internal class ForceTable_FormatPropertyAdapter : WatchTable_FormatPropertyAdapter
    {
        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="coreObject">core object</param>
        /// <param name="formatPropertyAdapter">wrapped format property adapter</param>
        /// <param name="engineeringState">engineering state</param>
        public ForceTable_FormatPropertyAdapter(ICoreObject coreObject, IPropertyAdapter formatPropertyAdapter, IEngineeringStateOpns engineeringState) : base(coreObject, formatPropertyAdapter, engineeringState)
        {
            if (coreObject == null)
                throw new ArgumentNullException("coreObject");
            if (formatPropertyAdapter == null)
                throw new ArgumentNullException("formatPropertyAdapter");
			m_PropFullName = "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.DisplayFormat";
            m_Name = "DisplayFormat";
            // Replaces the converter held in m_OurTypeConverter with a DisplayFormatTypeConverter
            // after the base constructor has run, so conversions through this adapter use that
            // converter.
            m_OurTypeConverter = new OpnsTypeConverter.DisplayFormatTypeConverter();
        }
    }
}
