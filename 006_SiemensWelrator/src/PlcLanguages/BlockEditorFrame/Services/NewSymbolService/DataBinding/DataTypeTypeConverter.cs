/*
 * Converts between data type items and their names, and supplies the drop-down list of data types.
 * That list holds the types allowed for the symbol's current section, sorted by name, plus the
 * symbol's current type when it is not already among them.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.DataBinding
{
	internal sealed class DataTypeTypeConverter : TypeConverterBase<OperandSoftwareTypeItem>
	{
		#region Construction

		public DataTypeTypeConverter(NewSymbolObject newSymbolObject) 
			: base(newSymbolObject)
		{ }

		#endregion

		#region TypeConverterBase<OperandSoftwareTypeItem> overrides

		protected override string ConvertTo(OperandSoftwareTypeItem value)
		{
			return value.Type.Name;
		}

		protected override OperandSoftwareTypeItem ConvertFrom(string value)
		{
			// Parsing is delegated to the service's type converter; the text is not checked
			// against the allowed list here.
			return new OperandSoftwareTypeItem(NewSymbolObject.Service.TypeConverter, value);
		}

		protected override bool GetStandardValuesSupportedInternal()
		{
			return true;
		}

		protected override IEnumerable<OperandSoftwareTypeItem> GetStandardValuesInternal()
		{
			var standardValues = NewSymbolObject.PossibleTypes.ForSection(NewSymbolObject.Section)
										 .OrderedByName()
										 .Select(type => new OperandSoftwareTypeItem(type));

			IList<OperandSoftwareTypeItem> cb = standardValues.ToList();
			// A current type that is missing from the allowed list is appended at the end, so the
			// grid can still show the value held now. For example, allowed types A and B with
			// current type C give the list A, B, C.
			if (NewSymbolObject?.DataType.Name != null)
			{
				bool found = false;
				var datatype = NewSymbolObject.DataType.Name;
				foreach (var datatypeitem in cb) 
				{ 
					var default_item = datatypeitem.ToString();
					// Names are matched case-insensitively with the invariant culture, so a
					// current type name that differs from a list entry only in case is not added a
					// second time.
					found = string.Compare(datatype, default_item, true, CultureInfo.InvariantCulture) == 0;
					if (found)
					{
						break;
					}
				}

				if (!found)
				{
					//Default item was not found in the list so add it
					cb.Add(new OperandSoftwareTypeItem(NewSymbolObject.DataType));
				}
			}
		
			return cb;
		}

		#endregion
	}
}
