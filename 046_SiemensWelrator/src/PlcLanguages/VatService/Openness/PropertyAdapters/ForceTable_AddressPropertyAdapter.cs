/*
 * Force-table counterpart of the watch-table address adapter: the constructor hands the core
 * object, the wrapped address and name adapters and the engineering state to
 * WatchTable_AddressPropertyAdapter, then checks its arguments and replaces the property's full
 * name and short name with the force-table entry's ones, so all other behaviour comes from the
 * base class.
 */
using System;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.Lang.VatService.Businesslogic.Status;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Umac.BL.Element.ObjectModel;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{ //StandardTabNoDebugging
	internal sealed class ForceTable_AddressPropertyAdapter : WatchTable_AddressPropertyAdapter
	{
		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="coreObject">core object</param>
		/// <param name="addressPropertyAdapter">wrapped address property adapter</param>
		/// <param name="namePropertyAdapter">wrapped name property adapter</param>
		/// <param name="engineeringState">engineering state</param>
		public ForceTable_AddressPropertyAdapter(ICoreObject coreObject, IPropertyAdapter addressPropertyAdapter, IPropertyAdapter namePropertyAdapter, IEngineeringStateOpns engineeringState)
			: base(coreObject, addressPropertyAdapter, namePropertyAdapter, engineeringState)
		{
			// The base constructor has already run with these arguments when these checks execute,
			// so a null here is caught only after the base has received it.
			if (coreObject == null)
				throw new ArgumentNullException("coreObject");
			if (addressPropertyAdapter == null)
				throw new ArgumentNullException("addressPropertyAdapter");
			if (namePropertyAdapter == null)
				throw new ArgumentNullException("namePropertyAdapter");
			m_PropFullName = "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.Address";
			m_Name = "Address";
		}
	}
}
