/*
 * Binds the symbol's name to a property grid entry as a plain string, editable only in rename
 * mode. Written names are trimmed before they are stored. Validation rejects names that contain
 * double quotes, are longer than 128 characters, are empty, or hold characters the data binding
 * utilities flag as invalid, and it records the outcome in IsValidName.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.ParserFacility.ParserUtilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.DataBinding
{
	internal sealed class NamePropertyAdapter : PropertyAdapterBase<string>
	{
		public const string NAME = "Name";
		const int MAXLENGTH = 128;

		#region Constructors

		public NamePropertyAdapter(NewSymbolObject newSymbolObject)
			: base(newSymbolObject, new StringTypeConverter(newSymbolObject))
		{ }

		#endregion

		#region Overrides

		protected override string Name
		{
			get { return NAME; }
		}

		protected override bool ReadOnly
		{
			// This is the reverse of the data type adapter: the name can be edited only while
			// renaming.
			get { return !NewSymbolObject.Service.Mode.IsRename(); }
		}

		protected override string Value
		{
			get { return NewSymbolObject.Name; }
			set 
			{
				// A null write is ignored and leaves the current name unchanged.
				if (value == null)
					return;
				NewSymbolObject.Name = value.Trim(); 
				
				NewSymbolObject.UpdateProperties(NAME);
			}
		}

		protected override void ValidateValue(string value, IErrorInfo errorInfo)
		{
            // The checks run in a fixed order and the first failure decides the message. value is
            // non-null here because the base class rejects null before calling this method.
            if (NewSymbolObject.Service.ParserUtilities.HasDoubleQuotes(value))
            {
                errorInfo.ErrorState = ErrorState.Error;
                errorInfo.ErrorDescription = new MultiLanguageString("Msg.NoQuotationsResX", "Siemens.Automation.DomainServices.dll", "Siemens.Automation.DomainServices.CommonTypeSystem.Parser.MetaInfo", 1);
                NewSymbolObject.IsValidName = false;
                return;
            }
			// The length is measured before trimming. A 126-character name with two spaces on each
			// side counts as 130 and fails, although the stored name would be 126 characters long.
			if (value.Length > MAXLENGTH)
			{
				errorInfo.ErrorState = ErrorState.Error;
				errorInfo.ErrorDescription = new MultiLanguageString("MsgTooLong", "Siemens.Automation.DomainServices.dll", "Siemens.Automation.DomainServices.TagService.AttributeAccessStrategy", MAXLENGTH, value.Length);
				NewSymbolObject.IsValidName = false;
			}
			else if (value.Length == 0)
			{
				errorInfo.ErrorState = ErrorState.Error;
				errorInfo.ErrorDescription = new MultiLanguageString("MsgEmptyString", "Siemens.Automation.DomainServices.dll", "Siemens.Automation.DomainServices.TagService.AttributeAccessStrategy");
				NewSymbolObject.IsValidName = false;
			}
			else if (Validate4InvalidCharacters(value, errorInfo) == ErrorState.Error)
			{
				NewSymbolObject.IsValidName = false;
			}
			else
			{
				errorInfo.ErrorState = ErrorState.Success;
				NewSymbolObject.IsValidName = true;
			}
		}

		#endregion
		private static ErrorState Validate4InvalidCharacters(string val, IErrorInfo errorInfo)
		{
			MultiLanguageString invalidCharacters;
			// An empty string returns Success here, because the caller's earlier branch already
			// handles empty names.
			if (!string.IsNullOrEmpty(val) &&
				Siemens.Automation.Basics.DataBinding.Utilities.ContainsInvalidChars(val, out invalidCharacters))
			{
				// set error info
				if (errorInfo != null)
				{
					errorInfo.ErrorState = ErrorState.Error;
					// When the utilities supply no message, only the error state is set and
					// ErrorDescription keeps its earlier content.
					if (invalidCharacters != null)
					{
						errorInfo.ErrorDescription = invalidCharacters.ToString(System.Globalization.CultureInfo.CurrentUICulture);
					}
				}

				// inform me, that value is not valid
				return ErrorState.Error;
			}

			// inform me, that value was valid
			return ErrorState.Success;
		}
	}
}
