/*
 * Binds the symbol's data type to a property grid entry. Values travel as OperandSoftwareTypeItem,
 * DataTypeTypeConverter renders and parses them, and writes go back into NewSymbolObject.
 * Validation checks the chosen type against the types allowed for the current section and records
 * the outcome in IsValidDatatype.
 */
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.DataBinding
{
	internal sealed class DataTypePropertyAdapter : PropertyAdapterBase<OperandSoftwareTypeItem>
	{
		public const string NAME = "Datatype";

		#region Construction

		public DataTypePropertyAdapter(NewSymbolObject newSymbolObject)
			: base(newSymbolObject, new DataTypeTypeConverter(newSymbolObject))
		{ }

		#endregion

		#region PropertyAdapterBase overrides

		protected override string Name
		{
			get { return NAME; }
		}

		protected override bool ReadOnly
		{
			get
			{
				// The data type is locked while the service is in rename mode.
				return NewSymbolObject.Service.Mode.IsRename();
			}
		}

		protected override OperandSoftwareTypeItem Value
		{
			get { return new OperandSoftwareTypeItem(NewSymbolObject.DataType); }
			set
			{
                // The address is released before the type changes and initialized again
                // afterwards, so the address allocation follows the new type.
                NewSymbolObject.UnreserveAddress();
                NewSymbolObject.DataType = value.Type;
                NewSymbolObject.InitializeAddress();

				NewSymbolObject.UpdateProperties(NAME);
			}
		}

		protected override void ValidateValue(OperandSoftwareTypeItem value, IErrorInfo errorInfo)
		{
			if (!ReadOnly)
			{
				// Contains uses the default equality of ISplSwType, so only a type from the
				// section's allowed list passes.
				var istypeok = NewSymbolObject.PossibleTypes.ForSection(NewSymbolObject.Section).Contains(value.Type);
				if (!istypeok)
				{
					errorInfo.ErrorState = ErrorState.Error;
					errorInfo.ErrorDescription = new MultiLanguageString("Msg.DataTypeSyntaxResX", "Siemens.Automation.DomainServices.dll", "Siemens.Automation.DomainServices.CommonTypeSystem.Parser.MetaInfo", 1);
					NewSymbolObject.IsValidDatatype = false;
					return;
				}
			}

			// In rename mode the check is skipped and the value always counts as valid.
			errorInfo.ErrorState = ErrorState.Success;
			NewSymbolObject.IsValidDatatype = true;
		}

		#endregion
	}
}
