/*
 * Converts tag tables to and from their names. The symbol's possible tag tables serve both for
 * parsing and as the drop-down list.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.DataBinding
{
	internal sealed class TagTableTypeConverter : TypeConverterBase<ICoreObject>
	{
		#region Construction

        public TagTableTypeConverter(NewSymbolObject newSymbolObject) 
			: base(newSymbolObject)
		{}

		#endregion

		#region TypeConverterBase<ICoreObject> overrides

		protected override ICoreObject ConvertFrom(string value)
		{
			// Matching is exact and case-sensitive. The first table with that name wins, and an
			// unknown name yields null instead of an error.
			return (from tagTable in NewSymbolObject.PossibleTagTables
					where tagTable.GetName() == value
					select tagTable).FirstOrDefault();
		}

		protected override string ConvertTo(ICoreObject value)
		{
			// Null is shown as an empty string.
			return value == null ? string.Empty : value.GetName();
		}

		protected override bool GetStandardValuesSupportedInternal()
		{
			return true;
		}

		protected override IEnumerable<ICoreObject> GetStandardValuesInternal()
		{
			return NewSymbolObject.PossibleTagTables;
		}

		#endregion
	}
}
