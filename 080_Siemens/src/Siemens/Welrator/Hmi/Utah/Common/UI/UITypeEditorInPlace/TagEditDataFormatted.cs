/*
 * Holds the editable settings of a formatted tag field: its display type, format pattern, field
 * length and whether a control tag is active. Changing the format pattern or display type
 * recomputes the stored length through TagFieldTextFragment.GetCalcLength for every display type
 * except String. Validation of FormatPattern is routed through the explicit IPropertyValid
 * overloads, which all lead to one overload that picks a FormattedTextChecker method by display
 * type. Other properties go to the inherited checks. The constructor applies decimal defaults
 * after the base constructor runs.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Text;

#nullable enable
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;

public class TagEditDataFormatted : TagEditData, ITagEditDataFormatted, IPropertyValid
{
	/// <summary>
	/// Default pattern for decimal display. InitDefaults uses it, so a new instance starts with a
	/// length of 7, the character count of this string.
	/// </summary>
	public static string DefaultValueDecimalFloat => "999.999";

	public static string DefaultValueDecimalInt => "999";

	public static string DefaultValueHexadecimal => "FFFF";

	public static string DefaultValueBinary => "11111111";

	public static string DefaultValueString => "";

	public static string DefaultValueControlTag => "s99999";

	public static string DefaultValueDate => "";

	public static string DefaultValueTime => "";

	public static string DefaultValueDateTime => "";

	private string formatPattern = string.Empty;

	private bool controlTagActive;

	[Editor(typeof(UISpinEditorPrxLimits), typeof(UITypeEditor))]
	[RefreshProperties(RefreshProperties.Repaint)]
	public int StringFieldLength
	{
		get
		{
			return length;
		}
		set
		{
			if (length != value)
			{
				length = value;
				OnPropertyChanged("StringFieldLength");
			}
		}
	}

	[TypeConverter(typeof(UIEnumTypeConverter))]
	[Range(DisplayTypes.Decimal, DisplayTypes.Hex, DisplayTypes.Binary, DisplayTypes.String, DisplayTypes.Date, DisplayTypes.Time, DisplayTypes.DateTime)]
	[Editor(typeof(UIEnumComboEditorFormattedText), typeof(UITypeEditor))]
	public override DisplayTypes DisplayType
	{
		get
		{
			return base.DisplayType;
		}
		set
		{
			base.DisplayType = value;
		}
	}

	[Editor(typeof(UIFormatPatternEditor), typeof(UITypeEditor))]
	[TypeConverter(typeof(UIFormatPatternTypeConverter))]
	public string FormatPattern
	{
		get
		{
			return formatPattern;
		}
		set
		{
			if (formatPattern != value)
			{
				formatPattern = value;
				OnPropertyChanged("FormatPattern");
			}
		}
	}

	public bool ControlTagActive
	{
		get
		{
			return controlTagActive;
		}
		set
		{
			if (controlTagActive != value)
			{
				controlTagActive = value;
				OnPropertyChanged("ControlTagActive");
			}
		}
	}

	IUserInputConstraints IPropertyValid.GetUserInputConstraints(string propertyName)
	{
		return GetUserInputConstraints(propertyName);
	}

	/// <summary>
	/// This overload checks FormatPattern only under Decimal, Hex or Binary display, using the
	/// FormattedTextChecker method that matches the current DisplayType. Every other combination
	/// falls back to the inherited IsValid. The value is cast to string, so a non-string value
	/// throws InvalidCastException.
	/// </summary>
	bool IPropertyValid.IsValid(string propertyName, object valueToValidate, out MultiLanguageStringData? invalidReason, ValidationScenario reason)
	{
		if (propertyName == "FormatPattern")
		{
			switch (DisplayType)
			{
			case DisplayTypes.Decimal:
				return FormattedTextChecker.CheckFormatPatternDecimal(TagHandle, hmiObject.Context, (string)valueToValidate, out invalidReason);
			case DisplayTypes.Hex:
				return FormattedTextChecker.CheckFormatPatternHex(TagHandle, hmiObject.Context, (string)valueToValidate, out invalidReason);
			case DisplayTypes.Binary:
				return FormattedTextChecker.CheckFormatPatternBinary(TagHandle, hmiObject.Context, (string)valueToValidate, out invalidReason);
			}
		}
		return IsValid(propertyName, valueToValidate, out invalidReason, reason);
	}

	bool IPropertyValid.IsValid(string propertyName, object valueToValidate, out MultiLanguageStringData? invalidReason)
	{
		// Supplies ValidationScenario.Default so this overload shares the display-type check
		// above.
		return ((IPropertyValid)this).IsValid(propertyName, valueToValidate, out invalidReason, ValidationScenario.Default);
	}

	bool IPropertyValid.IsValid(string propertyName, object valueToValidate)
	{
		if (propertyName == "FormatPattern")
		{
			// FormatPattern goes through the interface chain so the display-type check applies;
			// the reason is discarded.
			return ((IPropertyValid)this).IsValid(propertyName, valueToValidate, out var _);
		}
		return IsValid(propertyName, valueToValidate);
	}

	bool IPropertyValid.IsValid(string propertyName, out MultiLanguageStringData? invalidReason)
	{
		if (propertyName == "FormatPattern")
		{
			// Validates the current FormatPattern value rather than a proposed one.
			return ((IPropertyValid)this).IsValid(propertyName, FormatPattern, out invalidReason);
		}
		return IsValid(propertyName, out invalidReason);
	}

	bool IPropertyValid.IsValid(string propertyName)
	{
		if (propertyName == "FormatPattern")
		{
			return ((IPropertyValid)this).IsValid(propertyName, FormatPattern);
		}
		return IsValid(propertyName);
	}

	public bool IsIntTagConnected()
	{
		// Returns false unless both a tag handle and an owner object exist.
		if (TagHandle != HmiObjectHandle.Empty && hmiObject != null)
		{
			return FormattedTextChecker.IsIntTagConnected(hmiObject.Context!, TagHandle);
		}
		return false;
	}

	public bool IsUIntTagConnected()
	{
		if (TagHandle != HmiObjectHandle.Empty && hmiObject != null)
		{
			return FormattedTextChecker.IsUIntTagConnected(hmiObject.Context!, TagHandle);
		}
		return false;
	}

	public override void OnPropertyChanged(string property)
	{
		// Only FormatPattern and DisplayType changes lead to work here. Any other name, including
		// StringFieldLength, returns at once.
		if (!(property == "FormatPattern") && !(property == "DisplayType"))
		{
			return;
		}
		// String fields keep the length the user set. Other types get a length computed from the
		// current length, the display type and the pattern.
		if (DisplayType != DisplayTypes.String)
		{
			SetLength(TagFieldTextFragment.GetCalcLength(GetLength(), DisplayType, FormatPattern));
		}
	}

	public bool IsDisplayTypeAllowed(DisplayTypes displayType)
	{
		bool result = true;
		// While a control tag is active, String, Date, DateTime and Time are refused. When it is
		// inactive, every type passes.
		if (ControlTagActive && (displayType == DisplayTypes.String || displayType == DisplayTypes.Date || displayType == DisplayTypes.DateTime || displayType == DisplayTypes.Time))
		{
			result = false;
		}
		return result;
	}

	private int GetLength()
	{
		return length;
	}

	private void SetLength(int length)
	{
		// Assigns the field without a notification, so the recalculation in OnPropertyChanged
		// cannot set itself off again.
		this.length = length;
	}

	private void InitDefaults()
	{
		DisplayType = DisplayTypes.Decimal;
		// Writes the field directly, skipping the FormatPattern setter and its notification.
		// StringFieldLength then becomes 7, the length of "999.999".
		formatPattern = DefaultValueDecimalFloat;
		StringFieldLength = formatPattern.Length;
		controlTagActive = false;
	}

	public TagEditDataFormatted(IHmiObject obj)
		: base(obj)
	{
		// Defaults are applied after base(obj) returns, so they replace any display type or length
		// the base constructor set.
		InitDefaults();
	}
}
