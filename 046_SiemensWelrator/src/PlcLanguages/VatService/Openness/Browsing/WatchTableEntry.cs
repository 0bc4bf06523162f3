/*
 * Wraps a watch table line that is not a comment line, as chosen by WatchTableEntryFactory, as a
 * browsable entry. Deletion state, object ID writing, comment access and service lookup all come
 * from TableEntryBase. This sealed class only fixes the type information to
 * WatchTableEntryTypeInfo and sets the resolver ID.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensibility;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;

using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;
using Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
	/// <summary>
	/// Implementation of browsable entry - the generic implementation on BL is base class
	/// </summary>
	internal sealed class WatchTableEntry : TableEntryBase
	{
		/// <summary>
		/// The resolver ID passed here is the same string as the TypeName of
		/// WatchTableEntryTypeInfo.
		/// </summary>
		public WatchTableEntry(IVarLineInternal line, IOpnsBrowsableVarTable parent)
			: base(new WatchTableEntryTypeInfo(),line,"Siemens.Welrator.PlcLanguages.VatService.Openness.WatchTableEntry", parent)
		{

		}
	}
}
