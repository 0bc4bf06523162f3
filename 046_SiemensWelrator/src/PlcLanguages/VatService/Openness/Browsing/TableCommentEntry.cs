/*
 * Wraps a comment line of a variable table as a browsable entry. Deletion state, object ID
 * writing, comment text access and service lookup all come from TableEntryBase. This sealed class
 * only fixes the type information and the resolver ID.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensibility;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;

using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Openness;
using Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;


namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
	/// <summary>
	/// Implementation of browsable entry - the generic implementation on BL is base class
	/// </summary>
	internal sealed class TableCommentEntry : TableEntryBase
	{
		/// <summary>
		/// The resolver ID passed here is the same string as the TypeName of
		/// TableCommentEntryTypeInfo, so the ID support and the type info report one name.
		/// </summary>
		public TableCommentEntry (IVarLineInternal line,IOpnsBrowsableVarTable parent)
			: base(new Openness.Browsing.TableCommentEntryTypeInfo(),line,"Siemens.Welrator.PlcLanguages.VatService.Openness.TableCommentEntry", parent)
		{

		}
	}
}
