/*
 * Force-table adapter for an entry's tag name, derived from WatchTable_TagNamePropertyAdapter,
 * which is given the name adapter, the address adapter and the engineering state; this class adds
 * only argument checks and the force-table property names, so reading and writing the name behave
 * as in the watch-table adapter.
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
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.Lang.Infrastructure.Impl;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{ //StandardTabNoDebugging
	internal sealed class ForceTable_TagNamePropertyAdapter : WatchTable_TagNamePropertyAdapter
	{
		/// <summary>CTOR</summary>
		/// <param name="coreObject">core object</param>
		/// <param name="namePropertyAdapter">wrapped name property adapter</param>
		/// <param name="addressPropertyAdapter">wrapped address property adapter</param>
		/// <param name="engineeringState">engineering state</param>
		public ForceTable_TagNamePropertyAdapter(ICoreObject coreObject, IPropertyAdapter namePropertyAdapter, IPropertyAdapter addressPropertyAdapter, IEngineeringStateOpns engineeringState)
			: base(coreObject, namePropertyAdapter, addressPropertyAdapter, engineeringState)
		{
			// The parameter order differs from ForceTable_AddressPropertyAdapter: here the name
			// adapter comes before the address adapter, so callers building both adapters from the
			// same pair must swap them.
			if (coreObject == null)
				throw new ArgumentNullException("coreObject");
			if (namePropertyAdapter == null)
				throw new ArgumentNullException("namePropertyAdapter");
			if (addressPropertyAdapter == null)
				throw new ArgumentNullException("addressPropertyAdapter");
			m_PropFullName = "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableEntry.Name";
			m_Name = "Name";
		}
	}
}
