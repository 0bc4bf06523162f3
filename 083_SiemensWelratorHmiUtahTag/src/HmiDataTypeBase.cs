/*
 * Describes one data type of a tag and answers questions about it. It holds the type's class,
 * internal type code, byte and bit layout, default values and limits. It validates user input
 * against those limits, orders two values of the type, and decides through a static table whether
 * another type fits inside it. It steps through bit numbers and maps the type to a .NET type with
 * its limits. The constructor calls InitBase, which sets every field to a sentinel and then calls
 * the DoInitBase hook so derived types can fill in the real values. AdditionalLength and
 * ArrayAsString ask an IAddressService taken from Context on first read and cache the answer.
 * Input checks go through one private ValidateValue: the public overload uses the invariant
 * culture and no message, while MatchAdvancedConstraints uses the UI culture and asks for a
 * message.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Diagnostics;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Communication;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// Serves as its own IDataTypeInfoService and, when the layout allows, its own
    /// IDataTypeBitInfoService through GetService. It also carries the input constraints that text
    /// editors query.
    /// </summary>
    public class HmiDataTypeBase : HmiObject, IHmiDataTypeInternal, IHmiDataType, IServiceProvider, IDataTypeInfoService, IDataTypeBitInfoService, ISortedObject, IUserInputConstraints
    {
        /// <summary>
        /// Backs SortIndex. Nothing in this class assigns it, and InitBase does not reset it.
        /// </summary>
        protected int sortIndex;

        protected string defaultValue;
        protected string asTypeId;
        protected string asId;
        protected DataTypeClass typeClass;
        protected bool isSigned;
        protected int byteCount;
        /// <summary>
        /// Holds an InternalDataTypes value as an int, with -1 meaning unset. It drives every
        /// switch below and is also used directly as the row index into
        /// compatibleInternalDataTypes.
        /// </summary>
        protected int internalDataType;
        /// <summary>
        /// Starts at 1 in InitBase, so a plain type counts as a one-element array.
        /// </summary>
        protected int arrayCount;
        protected string defaultStartValue;
        protected string defaultSubstituteValue;
        /// <summary>
        /// The low and high limits are numbers in the invariant culture. ValidateValue and
        /// CompatibleType parse them with the parser of the value's type, and if they don't parse,
        /// numeric validation fails.
        /// </summary>
        protected string defaultLimitLow;
        protected string defaultLimitLowHigh;
        protected string defaultLimitHighLow;
        protected string defaultLimitHigh;
        protected bool defaultLinearScaling;
        protected bool areaPointerValid;
        /// <summary>
        /// A value of -1 means the address service has not been asked yet. See AdditionalLength.
        /// </summary>
        protected int additionalLength;

        protected double defaultScalingOSValueLow;
        protected double defaultScalingOSValueHigh;
        protected double defaultScalingASValueLow;
        protected double defaultScalingASValueHigh;

        /// <summary>
        /// Null means the address service has not been asked yet. The property caches a bool here
        /// on first read.
        /// </summary>
        [NoCompare, UtahIgnore]
        protected Nullable<bool> arrayAsString;


        /// <summary>
        /// A value of -1 means the type has no bit layout. GetService offers the bit-info service
        /// only when this is above zero.
        /// </summary>
        protected int bitCount;
        /// <summary>
        /// The lowest and highest bit numbers bound NextBit, PrevBit and ValidateBit. Both start at
        /// -1.
        /// </summary>
        protected int lowestBitNumber;
        protected int highestBitNumber;
        /// <summary>
        /// All three orders default to little-endian and are only returned, never used, by the code
        /// here.
        /// </summary>
        protected EndianOrder bitOrder;
        protected EndianOrder byteOrder;
        protected EndianOrder wordOrder;

        /// <summary>
        /// The digits that GetValidCharacters extends with exponent letters and culture signs to
        /// build the whitelist for Float and Double input.
        /// </summary>
        private static char[] floatChars = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        public HmiDataTypeBase() 
        { 
            // InitBase runs from the base constructor, so a DoInitBase override runs before any
            // derived constructor body.
            InitBase();
        }

        /// <summary>
        /// An empty hook. InitBase calls it last, so an override sees the defaults already set and
        /// can replace them.
        /// </summary>
        public virtual void DoInitBase()
        {
        }

        /// <summary>
        /// Can be called again to reset the type. It resets additionalLength to -1, so the address
        /// service is asked again, but it leaves sortIndex and the cached arrayAsString as they
        /// are.
        /// </summary>
        public void InitBase()
        {
            defaultValue = string.Empty;
            asTypeId = string.Empty;
            asId = string.Empty;
            typeClass = DataTypeClass.NoType;
            isSigned = false;
            // The value -1 for byteCount and internalDataType marks them unknown. CanContain
            // refuses to match while internalDataType is -1.
            byteCount = -1;
            internalDataType = -1;
            arrayCount = 1;
            defaultStartValue = string.Empty;
            defaultSubstituteValue = string.Empty;
            defaultLimitLow = string.Empty;
            defaultLimitLowHigh = string.Empty;
            defaultLimitHighLow = string.Empty;
            defaultLimitHigh = string.Empty;
            defaultLinearScaling = false;
            defaultScalingOSValueLow = 0.0;
            defaultScalingOSValueHigh = 0.0;
            defaultScalingASValueLow = 0.0;
            defaultScalingASValueHigh = 0.0;
            areaPointerValid = false;
            additionalLength = -1;

            bitCount = -1;
            lowestBitNumber = -1;
            highestBitNumber = -1;
            bitOrder = EndianOrder.LittleEndian;
            byteOrder = EndianOrder.LittleEndian;
            wordOrder = EndianOrder.LittleEndian;

            // Called after all defaults are set. If the order were reversed, the resets above
            // would wipe out what the override sets.
            DoInitBase();                                
        }

        [NotScan, System.ComponentModel.Browsable(false)]
        public int SortIndex
        {
            get { return sortIndex; }
        }

        /// <summary>
        /// Returns this object for IDataTypeInfoService. It returns this object for
        /// IDataTypeBitInfoService only when a bit layout exists and the type is an integer, word
        /// or bit-field kind. Every other request returns null, including one for
        /// IDataTypeBitInfoService on a Float, String or Date type, even with bitCount 32.
        /// </summary>
        public virtual object GetService(Type serviceType)
        {
            if (serviceType == typeof(IDataTypeInfoService))
            {
                return this;
            }
            else if (serviceType == typeof(IDataTypeBitInfoService))
            {
                // A bitCount of -1 (unset) or 0 makes the bit-info request fall through to null.
                if (bitCount > 0)
                {
                    switch (internalDataType)
                    {
                        case (int)InternalDataTypes.Boolean:
                        case (int)InternalDataTypes.SInt:
                        case (int)InternalDataTypes.Byte:
                        case (int)InternalDataTypes.Int:
                        case (int)InternalDataTypes.UInt:
                        case (int)InternalDataTypes.Long:
                        case (int)InternalDataTypes.ULong:
                        case (int)InternalDataTypes.WChar:
                        case (int)InternalDataTypes.XWord:
                        case (int)InternalDataTypes.S7Byte:
                        case (int)InternalDataTypes.Word:
                        case (int)InternalDataTypes.DWord:
                        case (int)InternalDataTypes.LLong:
                        case (int)InternalDataTypes.ULLong:
                        case (int)InternalDataTypes.XBitField:
                            return this;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a new proxy on each call. Nothing is cached here.
        /// </summary>
        public IHmiObject GetArrayProxy(IHmiArray hmiArray)
        {
            return new HmiArrayProxy(this, hmiArray);
        }

        [NotScan, System.ComponentModel.Browsable(false)]
        public virtual string LocalizedName {
            get { return Name; }
        }

        public virtual string AsTypeId { get { return asTypeId; } }
        public virtual string AsId { get { return asId; } }
        public virtual DataTypeClass TypeClass { get { return typeClass; } }
        public virtual int ByteCount { get { return byteCount; } }
        public virtual int InternalDataType { get { return internalDataType; } }
        public virtual bool AreaPointerValid { get { return areaPointerValid; } }
        /// <summary>
        /// Asks the address service once for the extra length of this type, keyed by asId and
        /// asTypeId. The answer is cached in additionalLength.
        /// </summary>
        public int AdditionalLength
        {
            get
            {
                if (-1 == additionalLength)
                {
                    // Set to 0 before the lookup so that a missing Context or service is cached as
                    // 0. The service is then not asked again, even if Context appears later.
                    additionalLength = 0;
                    if (null != Context)
                    {
                        // Context must implement IServiceProvider, because the explicit cast
                        // throws InvalidCastException otherwise.
                        IAddressService addressService = ((IServiceProvider)Context).GetService(typeof(IAddressService)) as IAddressService;
                        if (null != addressService)
                        {
                            // Whatever the service returns is cached. Only a result of -1 would
                            // make the next read ask again.
                            additionalLength = addressService.GetDataTypeAdditionalLength(asId, asTypeId);
                        }
                    }
                }

                return additionalLength;
            }
        }
        public virtual int ArrayCount { get { return arrayCount; } }
        public virtual string DefaultStartValue { get { return defaultStartValue; } }
        public virtual string DefaultSubstituteValue { get { return defaultSubstituteValue; } }
        public virtual string DefaultLimitLow { get { return defaultLimitLow; } }
        public virtual string DefaultLimitLowHigh { get { return defaultLimitLowHigh; } }
        public virtual string DefaultLimitHighLow { get { return defaultLimitHighLow; } }
        public virtual string DefaultLimitHigh { get { return defaultLimitHigh; } }
        public virtual bool DefaultLinearScaling { get { return defaultLinearScaling; } }
        public virtual double DefaultScalingOSValueLow { get { return defaultScalingOSValueLow; } }
        public virtual double DefaultScalingOSValueHigh { get { return defaultScalingOSValueHigh; } }
        public virtual double DefaultScalingASValueLow { get { return defaultScalingASValueLow; } }
        public virtual double DefaultScalingASValueHigh { get { return defaultScalingASValueHigh; } }

        /// <summary>
        /// Read-only. It does not appear in the property grid or in comparisons, and it is worked
        /// out lazily like AdditionalLength.
        /// </summary>
        [System.ComponentModel.Browsable(false), NotScan, NoCompare]
        public virtual bool ArrayAsString
        {
            get
            {
                if (null == arrayAsString)
                {
                    // Caching false first means that without a Context or address service the
                    // answer stays false for the life of the object.
                    arrayAsString = false;
                    if (null != Context)
                    {
                        IAddressService addressService = ((IServiceProvider)Context).GetService(typeof(IAddressService)) as IAddressService;
                        if (null != addressService)
                        {
                            arrayAsString = addressService.SupportArrayAsString(asId, asTypeId);
                        }
                    }
                }

                return arrayAsString.Value;
            }
        }

        #region data type query

        /// <summary>
        /// These queries read the virtual TypeClass property, so a derived override changes their
        /// answers. ValidateValue and CompareTo read the typeClass field directly instead.
        /// </summary>
        public virtual bool IsArray()
        {
            return TypeClass == DataTypeClass.ArrayType;
        }

        public virtual bool IsStructure()
        {
            return TypeClass == DataTypeClass.StructType;
        }

        public virtual bool IsOSType()
        {
            return TypeClass == DataTypeClass.OSType;
        }

        public virtual bool IsASType()
        {
            return TypeClass == DataTypeClass.ASType;
        }

        /// <summary>Whether this is a string type of the controller (an AS type held as an internal string).</summary>
        public virtual bool IsExternalStringType()
        {
            return IsASType() && InternalDataType == (int)InternalDataTypes.String;
        }

        /// <summary>
        /// Returns the isSigned field. That same flag decides whether an XBitField is parsed and
        /// compared as long or as ulong.
        /// </summary>
        public virtual bool IsSinged() { return isSigned; }
        #endregion

        /// <summary>
        /// Validates with the invariant culture and throws away the reason text. Because of that,
        /// "1,5" fails for a Float while "1.5" can pass.
        /// </summary>
        public virtual bool ValidateValue(object obj)
        {
            string message;
            return ValidateValue(obj, false, false, out message);
        }

        /// <summary>
        /// Returns false for null input, for input longer than MaxLength, and for any type class
        /// other than AS or OS. Otherwise each branch parses the text and the matching limits into
        /// the same numeric type, and the shared check after the switch accepts the value when low
        /// &lt;= value &lt;= high. A FormatException leaves the result false with no message.
        /// </summary>
        private bool ValidateValue(object obj, bool useCulture, bool bReasonRequested, out string userMessage)
        {
            bool valid = false;
            userMessage = null;
            // The culture governs how the input is parsed. Limits are always parsed with the
            // invariant culture, because they are stored that way.
            CultureInfo customCulture = useCulture ? CultureInfo.CurrentUICulture : CultureInfo.InvariantCulture;
            CultureInfo invariantCulture = CultureInfo.InvariantCulture;

            // A lone negative sign is accepted without any range check in the signed, signed
            // bit-field and Float and Double branches.
            string negative = customCulture.NumberFormat.NegativeSign;
            if(null != obj)
            {
                IComparable value = null;
                IComparable min = null;
                IComparable max = null;
                NumberStyles numberStyles = NumberStyles.None;

                string strValue = obj.ToString();
                // With the default MaxLength of 64, a 65-character string fails at once, before
                // any parsing.
                if ((MaxLength) < strValue.Length)
                {
                    if (bReasonRequested)
                    {
                        userMessage = StringResource.GetMaxLengthCharactersString(MaxLength);
                    }
                }
                else
                {
                    // Struct, array and untyped classes skip the whole switch, so they always
                    // validate as false.
                    if ((typeClass == DataTypeClass.ASType) || (typeClass == DataTypeClass.OSType))
                    {
                        try
                        {
                            switch ((InternalDataTypes)InternalDataType)
                            {
                                case InternalDataTypes.SInt:
                                case InternalDataTypes.Int:
                                case InternalDataTypes.Long:
                                case InternalDataTypes.LLong:
                                {
                                    if (negative == strValue)
                                    {
                                        valid = true;
                                    }
                                    else
                                    {
                                        numberStyles = NumberStyles.AllowLeadingSign;
                                        long result = 0;
                                        // Every signed width is parsed as long, and the limits
                                        // alone enforce the real range. For example, with limits
                                        // "-128" and "127", the input "200" parses to 200, and
                                        // CompareTo(max) > 0 makes it invalid with a limit
                                        // message. A failed TryParse leaves value null, so the
                                        // result stays false.
                                        if (long.TryParse(strValue, numberStyles, customCulture, out result))
                                        {
                                            value = result;
                                        }
                                        min = long.Parse(defaultLimitLow, numberStyles, invariantCulture);
                                        max = long.Parse(defaultLimitHigh, numberStyles, invariantCulture);
                                    }
                                    break;
                                }
                                case InternalDataTypes.Byte:
                                case InternalDataTypes.UInt:
                                case InternalDataTypes.ULong:
                                case InternalDataTypes.S7Byte:
                                case InternalDataTypes.Word:
                                case InternalDataTypes.DWord:
                                case InternalDataTypes.ULLong:
                                {
                                    numberStyles = NumberStyles.None;
                                    // NumberStyles.None rejects signs, spaces and separators. So
                                    // "-5" throws FormatException and returns false with no
                                    // message. Input too big for ulong throws OverflowException
                                    // before min and max are set, so the overflow handler gives no
                                    // message either.
                                    value = ulong.Parse(strValue, numberStyles, customCulture);
                                    min = ulong.Parse(defaultLimitLow, numberStyles, invariantCulture);
                                    max = ulong.Parse(defaultLimitHigh, numberStyles, invariantCulture);
                                    break;
                                }
                                case InternalDataTypes.Boolean:
                                {
                                    numberStyles = NumberStyles.None;
                                    //sometimes Boolean is also defined to allow only binary digit.
                                    //in this case we need to differentiate it agains the case Boolean is defined to allow texts.
                                    //strValue.Length is 1
                                    if (1 == (strValue.Length))
                                    {
                                        value = ulong.Parse(strValue, numberStyles, customCulture);
                                    }
                                    else
                                    {
                                        // In an import project, any Boolean text longer than one
                                        // character is rejected. The break leaves value null, so
                                        // the method returns false.
                                        if ((null != manager) && (null != ((IInternalContext)manager).Context) && (HmiObjectConstants.IsImportProject(((IInternalContext)manager).Context)))
                                        {
                                            valid = false;
                                            break;
                                        }
                                        // The comparison ignores case, so "TRUE" maps to 1 and
                                        // "false" to 0. Any other word leaves value null, and the
                                        // result stays false.
                                        if (0 == string.Compare(bool.FalseString, strValue, true))
                                        {
                                            value = (ulong)0;
                                        }
                                        else if (0 == string.Compare(bool.TrueString, strValue, true))
                                        {
                                            value = (ulong)1;
                                        }
                                    }
                                    min = ulong.Parse(defaultLimitLow, numberStyles, invariantCulture);
                                    max = ulong.Parse(defaultLimitHigh, numberStyles, invariantCulture); 
                                    break;
                                }
                                case InternalDataTypes.XBitField:
                                {
                                    // Bit fields follow the signed integer path or the unsigned
                                    // path according to isSigned, with the same lone-sign and
                                    // overflow behaviour as those paths.
                                    if (isSigned)
                                    {
                                        if (negative == strValue)
                                        {
                                            valid = true;
                                        }
                                        else
                                        {
                                            numberStyles = NumberStyles.AllowLeadingSign;
                                            long result = 0;
                                            if (long.TryParse(strValue, numberStyles, customCulture, out result))
                                            {
                                                value = result;
                                            }
                                            min = long.Parse(defaultLimitLow, numberStyles, invariantCulture);
                                            max = long.Parse(defaultLimitHigh, numberStyles, invariantCulture);
                                        }
                                    }
                                    else
                                    {
                                        numberStyles = NumberStyles.None;
                                        value = ulong.Parse(strValue, numberStyles, customCulture);
                                        min = ulong.Parse(defaultLimitLow, numberStyles, invariantCulture);
                                        max = ulong.Parse(defaultLimitHigh, numberStyles, invariantCulture);
                                    }
                                    break;
                                }
                                case InternalDataTypes.Float:
                                case InternalDataTypes.Double:
                                {
                                    if (negative == strValue)
                                    {
                                        valid = true;
                                    }
                                    else
                                    {
                                        // Float and Double input first passes a character
                                        // whitelist, then Validator.ValidateNumber, then
                                        // double.TryParse, and finally the range check after the
                                        // switch.
                                        numberStyles = NumberStyles.Float;
                                        valid = true;
                                        char[] validCharacters = GetValidCharacters(customCulture);
                                        // With en-US and useCulture set, "1,000" fails here
                                        // because the group separator is not on the list. The
                                        // failure message then lists the allowed characters.
                                        if ((null != validCharacters) && (0 < validCharacters.Length))
                                        {
                                            for (int i = 0; i < strValue.Length; i++)
                                            {
                                                if(false == ((IList)validCharacters).Contains(strValue[i]))
                                                {
                                                    valid = false;
                                                    break;
                                                }
                                            }

                                            if (false == valid)
                                            {
                                                if (bReasonRequested)
                                                {
                                                    userMessage = StringResource.GetInputValidCharactersString(validCharacters);
                                                }
                                            }
                                        }
                                        if (true == valid)
                                        {
                                            NumberFormatError result = Validator.ValidateNumber(strValue, numberStyles, customCulture.NumberFormat);
                                            // When the culture is in use and the error is
                                            // InvalidCharacterForE or InvalidCharacterN, this
                                            // block is skipped. valid stays true and value stays
                                            // null, so the method returns true without a range
                                            // check.
                                            if ((NumberFormatError.InvalidCharacterForE != result && NumberFormatError.InvalidCharacterN != result) || false == useCulture)
                                            {
                                                valid = (NumberFormatError.Valid == result);

                                                // The limits are parsed before the input so that the
                                                // message at 427 can quote them even when the input
                                                // is rejected.
                                                min = double.Parse(defaultLimitLow, numberStyles, invariantCulture);
                                                max = double.Parse(defaultLimitHigh, numberStyles, invariantCulture);
                                                if (valid)
                                                {
                                                    double tmpValue;
                                                    valid = double.TryParse(strValue, numberStyles, customCulture, out tmpValue);
                                                    if (valid)
                                                    {
                                                        value = tmpValue;
                                                    }
                                                }
                                                if (false == valid)
                                                {
                                                    if (bReasonRequested)
                                                    {
                                                        // Formats the limits with the round-trip "R" format
                                                        // in the input culture, so the message shows them
                                                        // with the user's decimal separator.
                                                        userMessage = StringResource.GetGetMinMaxLimitString(Convert.ToDouble(min, customCulture).ToString("R", customCulture), Convert.ToDouble(max, customCulture).ToString("R", customCulture));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                                }
                                case InternalDataTypes.String:
                                case InternalDataTypes.WString:
                                case InternalDataTypes.Char:
                                {
                                    // Text types accept any string that passed the MaxLength
                                    // check. They have no limits.
                                    valid = (null != strValue);
                                    break;
                                }
                                case InternalDataTypes.Date:
                                case InternalDataTypes.DateAndTime:
                                case InternalDataTypes.Time:
                                {
                                    DateTime time;
                                    // A date that parses is set as value. min and max stay null,
                                    // so the check after the switch accepts it without a range.
                                    // Text that does not parse leaves the result false.
                                    if (DateTime.TryParse(strValue, customCulture, System.Globalization.DateTimeStyles.None, out time))
                                    {
                                        value = time;
                                    }
                                    break;
                                }
                                case InternalDataTypes.S7String:
                                case InternalDataTypes.WChar:
                                case InternalDataTypes.XWord:
                                {
                                    // These types accept any text within MaxLength without parsing
                                    // it.
                                    valid = true;
                                    break;
                                }
                            }

                            // When value is null, the verdict the branch already reached stands.
                            // When there are no limits, the value is accepted. For example, long 5
                            // with limits 0 and 10 gives CompareTo(min) = 1 and CompareTo(max) =
                            // -1, so it is valid.
                            if (null != value)
                            {
                                if (null == min || null == max)
                                {
                                    valid = true;
                                }
                                else
                                {
                                    // Both bounds are inclusive. value and the limits always have
                                    // the same boxed type here because each branch parses them
                                    // with the same parser.
                                    valid = (0 <= value.CompareTo(min)) && (0 >= value.CompareTo(max));
                                    if (false == valid)
                                    {
                                        if (bReasonRequested)
                                        {
                                            userMessage = StringResource.GetGetMinMaxLimitString(min.ToString(), max.ToString());
                                        }
                                    }
                                }
                            }
                        }
                        catch (FormatException)
                        {
                        }
                        catch (OverflowException)
                        {
                            // A message is given only if both limits were parsed before the
                            // overflow. That happens only when the overflow comes from a later
                            // parse.
                            if (null != min && null != max)
                            {
                                if (bReasonRequested)
                                {
                                    userMessage = StringResource.GetGetMinMaxLimitString(min.ToString(), max.ToString());
                                }
                            }
                        }
                        catch (SystemException e)
                        {
                            // FormatException and OverflowException are caught before this
                            // handler. Any other system exception is logged here, and the method
                            // returns false.
                            ErrorService.AddMessageToLogFile(this, e);
                        }
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// Returns null for every type except Float and Double. For those, it returns the digits,
        /// 'e', 'E', and the culture's negative sign, positive sign and decimal separator. With the
        /// invariant culture, the extras are '-', '+' and '.'.
        /// </summary>
        private char[] GetValidCharacters(CultureInfo valueCultureInfo)
        {
            char[] validCharacters = null;

            switch ((InternalDataTypes)InternalDataType)
            {
                case InternalDataTypes.Float:
                case InternalDataTypes.Double:
                {
                    ArrayList validCharacterList = new ArrayList(floatChars);
                    validCharacterList.Add('e');
                    validCharacterList.Add('E');
                    validCharacterList.AddRange(valueCultureInfo.NumberFormat.NegativeSign.ToCharArray());
                    validCharacterList.AddRange(valueCultureInfo.NumberFormat.PositiveSign.ToCharArray());
                    validCharacterList.AddRange(valueCultureInfo.NumberFormat.NumberDecimalSeparator.ToCharArray());
                    validCharacters = (char[])validCharacterList.ToArray(typeof(char));
                    break;
                }
            }

            return validCharacters;
        }

        /// <summary>
        /// Orders two values by this type. Null sorts before everything else, and two nulls are
        /// equal. Each value is converted to a .NET type that fits the internal type, and a value
        /// that can't be converted counts as that type's lowest value. Any type class other than AS
        /// or OS throws ArgumentException, and so does any unlisted internal type.
        /// </summary>
        public virtual int CompareTo(object obj1, object obj2)
        {
            if (null == obj1)
            {
                if (null == obj2)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else if (null == obj2)
            {
                return 1;
            }

            if ((typeClass == DataTypeClass.ASType) || (typeClass == DataTypeClass.OSType))
            {
                InternalDataTypes type = (InternalDataTypes)InternalDataType;
                switch (type)
                {
                    case InternalDataTypes.SInt:
                    case InternalDataTypes.Int:
                    case InternalDataTypes.Long:
                    case InternalDataTypes.LLong:
                    {
                        // With Int, CompareTo("", "5") turns "" into long.MinValue, so the result
                        // is -1.
                        long value1 = (long)ConvertFrom(typeof(long), obj1, long.MinValue);
                        long value2 = (long)ConvertFrom(typeof(long), obj2, long.MinValue);
                        if (value1 < value2)
                        {
                            return -1;
                        }
                        else if (value1 > value2)
                        {
                            return 1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    // Boolean is grouped with the unsigned types and compared as ulong.
                    case InternalDataTypes.Boolean:
                    case InternalDataTypes.Byte:
                    case InternalDataTypes.UInt:
                    case InternalDataTypes.ULong:
                    case InternalDataTypes.S7Byte:
                    case InternalDataTypes.Word:
                    case InternalDataTypes.DWord:
                    case InternalDataTypes.ULLong:
                    {
                        ulong value1 = (ulong)ConvertFrom(typeof(ulong), obj1, ulong.MinValue);
                        ulong value2 = (ulong)ConvertFrom(typeof(ulong), obj2, ulong.MinValue);
                        if (value1 < value2)
                        {
                            return -1;
                        }
                        else if (value1 > value2)
                        {
                            return 1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    case InternalDataTypes.XBitField:
                    {
                        if (isSigned)
                        {
                            long value1 = (long)ConvertFrom(typeof(long), obj1, long.MinValue);
                            long value2 = (long)ConvertFrom(typeof(long), obj2, long.MinValue);
                            if (value1 < value2)
                            {
                                return -1;
                            }
                            else if (value1 > value2)
                            {
                                return 1;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                        else
                        {
                            ulong value1 = (ulong)ConvertFrom(typeof(ulong), obj1, ulong.MinValue);
                            ulong value2 = (ulong)ConvertFrom(typeof(ulong), obj2, ulong.MinValue);
                            if (value1 < value2)
                            {
                                return -1;
                            }
                            else if (value1 > value2)
                            {
                                return 1;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                    }
                    case InternalDataTypes.Float:
                    case InternalDataTypes.Double:
                    {
                        // A value that can't be converted becomes double.MinValue. It therefore
                        // sorts below every real number, not as NaN.
                        double value1 = (double)ConvertFrom(typeof(double), obj1, double.MinValue);
                        double value2 = (double)ConvertFrom(typeof(double), obj2, double.MinValue);
                        if (value1 < value2)
                        {
                            return -1;
                        }
                        else if (value1 > value2)
                        {
                            return 1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    case InternalDataTypes.Char:
                    case InternalDataTypes.String:
                    case InternalDataTypes.WString:
                    {
                        string value1 = (string)ConvertFrom(typeof(string), obj1, string.Empty);
                        string value2 = (string)ConvertFrom(typeof(string), obj2, string.Empty);
                        // string.Compare without a comparison type compares by the current
                        // culture, with case.
                        return string.Compare(value1, value2);
                    }
                    case InternalDataTypes.Date:
                    case InternalDataTypes.Time:
                    case InternalDataTypes.DateAndTime:
                    {
                        DateTime value1 = (DateTime)ConvertFrom(typeof(DateTime), obj1, DateTime.MinValue);
                        DateTime value2 = (DateTime)ConvertFrom(typeof(DateTime), obj2, DateTime.MinValue);
                        // Values that can't be converted become DateTime.MinValue and sort first.
                        return DateTime.Compare(value1, value2);
                    }
                    default:
                    {
                        throw new ArgumentException("Invalid for comparison: InternalDataTypes=" + internalDataType.ToString());
                    }
                }
            }

            throw new ArgumentException("Invalid for comparison: TypeClass=" + typeClass.ToString());
        }

        /// <summary>
        /// Converts a value with the TypeConverter for the target type, using the invariant
        /// culture. If the type or value is null, the value is an empty string, the converter
        /// refuses the source type, or the conversion throws a SystemException (which is logged),
        /// the caller's lowest value is returned instead.
        /// </summary>
        private object ConvertFrom(Type type, object value, object lowestValue)
        {
            object returnValue = lowestValue;
            if ((null != type) && (null != value))
            {
                // An empty string is never converted. It maps straight to the lowest value, so it
                // sorts first.
                if (false == ((value is string) && (string.Empty == value as string)))
                {
                    TypeConverter typeConverter = TypeDescriptor.GetConverter(type);
                    if ((null != typeConverter) && (typeConverter.CanConvertFrom(null, value.GetType())))
                    {
                        try
                        {
                            returnValue = typeConverter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
                        }
                        catch (SystemException e)
                        {
                            ErrorService.AddMessageToLogFile(this, e);
                        }
                    }
                }
            }
            return returnValue;
        }

        #region binary big number split operation
        
        /// <summary>
        /// Each row lists the internal types that fit inside one container type. The row is picked
        /// by the numeric value of internalDataType, so the row order has to follow the numbering
        /// of InternalDataTypes. An empty row means that only the identical type fits. For example,
        /// the row starting with Int also admits SInt, Byte and Boolean.
        /// </summary>
        private static InternalDataTypes[][] compatibleInternalDataTypes = new InternalDataTypes[][] 
            {
                new InternalDataTypes[] { }, 
                new InternalDataTypes[] { InternalDataTypes.Boolean }, 
                new InternalDataTypes[] { InternalDataTypes.SInt, InternalDataTypes.Boolean }, 
                new InternalDataTypes[] { InternalDataTypes.Byte }, 
                new InternalDataTypes[] { InternalDataTypes.Int, InternalDataTypes.SInt, InternalDataTypes.Byte, InternalDataTypes.Boolean }, 
                new InternalDataTypes[] { InternalDataTypes.UInt, InternalDataTypes.Byte }, 
                new InternalDataTypes[] { InternalDataTypes.Long, InternalDataTypes.Int, InternalDataTypes.SInt, InternalDataTypes.Byte, InternalDataTypes.Boolean, InternalDataTypes.Time, InternalDataTypes.XBitField }, 
                new InternalDataTypes[] { InternalDataTypes.ULong, InternalDataTypes.UInt, InternalDataTypes.Byte, InternalDataTypes.Boolean, InternalDataTypes.Time, InternalDataTypes.XBitField }, 
                new InternalDataTypes[] { InternalDataTypes.Float, InternalDataTypes.Long, InternalDataTypes.ULong, InternalDataTypes.Int, InternalDataTypes.UInt, InternalDataTypes.SInt, InternalDataTypes.Byte, InternalDataTypes.Boolean, InternalDataTypes.Time, InternalDataTypes.XBitField }, 
                new InternalDataTypes[] { InternalDataTypes.Double, InternalDataTypes.Float, InternalDataTypes.LLong, InternalDataTypes.ULLong, InternalDataTypes.Long, InternalDataTypes.ULong, InternalDataTypes.Int, InternalDataTypes.UInt, InternalDataTypes.SInt, InternalDataTypes.Byte, InternalDataTypes.Boolean, InternalDataTypes.Time, InternalDataTypes.XBitField }, 
                new InternalDataTypes[] { InternalDataTypes.String }, 
                new InternalDataTypes[] { InternalDataTypes.WString }, 
                new InternalDataTypes[] { InternalDataTypes.S7String }, 
                new InternalDataTypes[] { InternalDataTypes.WChar }, 
                new InternalDataTypes[] { InternalDataTypes.XWord }, 
                new InternalDataTypes[] { InternalDataTypes.S7Byte }, 
                new InternalDataTypes[] { InternalDataTypes.Word, InternalDataTypes.S7Byte }, 
                new InternalDataTypes[] { InternalDataTypes.DWord, InternalDataTypes.Word, InternalDataTypes.S7Byte }, 
                new InternalDataTypes[] { }, 
                new InternalDataTypes[] { }, 
                new InternalDataTypes[] { InternalDataTypes.LLong, InternalDataTypes.Long, InternalDataTypes.ULong, InternalDataTypes.Int, InternalDataTypes.UInt, InternalDataTypes.SInt, InternalDataTypes.Byte, InternalDataTypes.Boolean, InternalDataTypes.Time, InternalDataTypes.XBitField }, 
                new InternalDataTypes[] { InternalDataTypes.ULLong, InternalDataTypes.ULong, InternalDataTypes.UInt, InternalDataTypes.Byte, InternalDataTypes.Boolean, InternalDataTypes.Time, InternalDataTypes.XBitField }, 
                new InternalDataTypes[] { InternalDataTypes.Char }, 
                new InternalDataTypes[] { InternalDataTypes.Date }, 
                new InternalDataTypes[] { InternalDataTypes.Time }, 
                new InternalDataTypes[] { InternalDataTypes.DateAndTime }
            };
        #endregion

        /// <summary>
        /// Reports whether a value of dataType can be stored in this type. A null argument gives
        /// false, either code being -1 gives false, and equal codes give true without consulting
        /// the table. Otherwise the table row of this type decides.
        /// </summary>
        public virtual bool CanContain(IDataTypeInfoService dataType)
        {
            bool canContain = false;

            if (null != dataType)
            {
                int containeeInternalDataType = dataType.InternalDataType;

                if (-1 != internalDataType && -1 != containeeInternalDataType)
                {
                    if (internalDataType == containeeInternalDataType)
                    {
                        canContain = true;
                    }
                    else
                    {
                        try
                        {
                            // A code beyond the end of the table throws IndexOutOfRangeException.
                            // It is logged by the handler below, and canContain stays false.
                            IList containeeTypes = compatibleInternalDataTypes[internalDataType];
                            if (null != containeeTypes)
                            {
                                InternalDataTypes internalDataTypeContainee = (InternalDataTypes)containeeInternalDataType;
                                // The row is searched for the boxed enum value, so the containee
                                // code is cast before Contains is called.
                                canContain = containeeTypes.Contains(internalDataTypeContainee);
                            }
                        }
                        catch (SystemException e)
                        {
                            ErrorService.AddMessageToLogFile(this, e);
                        }
                    }
                }
            }

            return canContain;
        }

        #region bitwise operation

        #region read-only properties

        // the count of bits in this data type
        public virtual int BitCount { get { return bitCount; } }

        #endregion

        #region navigation functions

        // returns the next bit number based on this type. If no more bits exist, -1 will be returned
        public virtual int NextBit(int bitNr)
        {
            // Steps only inside the range, with the highest bit excluded as a start. With bits 0
            // to 7, NextBit(3) returns 4 and NextBit(7) returns -1. With the unset bounds of -1
            // and -1, every call returns -1.
            if(bitNr >= LowestBit() && bitNr < HighestBit())
            {
                return ++bitNr;        
            }

            return -1;
        }

        // returns the previous bit number based on this type. If no more bits exist, -1 will be returned
        public virtual int PrevBit(int bitNr)
        {
            // With bits 0 to 7, PrevBit(4) returns 3 and PrevBit(0) returns -1.
            if(bitNr > LowestBit() && bitNr <= HighestBit())
            {
                return --bitNr;
            }

            return -1;
        }

        #endregion


        #region bit query functions

        // tests if the bit nr exists in this type
        public virtual bool ValidateBit(int bitNr)
        {
            // Both ends are inclusive. With the unset bounds of -1 and -1, only -1 passes.
            return ((bitNr >= LowestBit()) && (bitNr <= HighestBit()));
        }

        // returns the bit number as text
        public string Address(int bitNr)
        {
            // Formats only the number, without any byte or word prefix.
            return bitNr.ToString();
        }

        // returns the left most bit
        public virtual int MostLeftBit()
        {
            // Always maps to LowestBit, whatever BitOrder holds. MostRightBit likewise always maps
            // to HighestBit.
            return LowestBit();
        }

        // returns the right most bit
        public virtual int MostRightBit()
        {
            return HighestBit();
        }

        // returns the bit numbers as array
        public virtual int[] BitNumbers()
        {
            // Fills BitCount entries by walking NextBit from LowestBit. With bits 0 to 7 and
            // BitCount 8, the result is 0 through 7. If BitCount is larger than the range, the
            // extra entries become -1. BitCount must not be negative: with the unset -1,
            // allocating the array throws OverflowException.
            int bitCnt = BitCount;
            int bitNr = LowestBit();
            int[] numbers = new int[bitCnt];

            for(int i = 0; i < bitCnt; i++)
            {
                numbers[i] = bitNr;
                bitNr = NextBit(bitNr);
            }

            return numbers;
        }

        // returns the lowest bit number of this data type
        public virtual int LowestBit()
        {
            return lowestBitNumber;
        }

        // returns the highest bit number of this data type
        public virtual int HighestBit()
        {
            return highestBitNumber;
        }
        #endregion
                
        #region data properties
        
        // returns the configured bit order of this data type
        public virtual EndianOrder BitOrder()
        {
            return bitOrder;
        }
        
        // returns the byte order of this data type
        public virtual EndianOrder ByteOrder()
        {
            return byteOrder;
        }
        
        // returns the word order of this data type
        public virtual EndianOrder WordOrder()
        {
            return wordOrder;
        }
        #endregion
        #endregion

        #region CompatibleTypes

        /// <summary>
        /// Picks the .NET type that holds values of this internal type and returns the limits for
        /// it. Types without a match (S7String, WChar, XWord and anything unlisted) return null,
        /// with null limits.
        /// </summary>
        public virtual Type CompatibleType(out object minValue, out object maxValue)
        {
            Type type = null;
            switch((InternalDataTypes)InternalDataType)
            {
                case InternalDataTypes.SInt:
                {
                    type = typeof(sbyte);
                    break;
                }
                case InternalDataTypes.Int:
                {
                    type = typeof(short);
                    break;
                }
                case InternalDataTypes.Long:
                {
                    type = typeof(int);
                    break;
                }
                case InternalDataTypes.LLong:
                {
                    type = typeof(long);
                    break;
                }
                case InternalDataTypes.Char:
                {
                    type = typeof(char);
                    break;
                }
                
                case InternalDataTypes.Boolean:
                {
                    type = typeof(bool);
                    break;
                }
                case InternalDataTypes.Byte:
                {
                    type = typeof(byte);
                    break;
                }
                case InternalDataTypes.UInt:
                {
                    type = typeof(ushort);
                    break;
                }
                case InternalDataTypes.ULong:
                {
                    type = typeof(uint);
                    break;
                }
                case InternalDataTypes.ULLong:
                {
                    type = typeof(ulong);
                    break;
                }
                case InternalDataTypes.XBitField:
                {
                    // Only 16-bit and 32-bit fields get a matching signed or unsigned type. Any
                    // other width triggers a debug-build assertion and falls back to ushort, so an
                    // 8-bit field maps to ushort.
                    if (16 == bitCount && isSigned)
                    {
                        type = typeof(short);
                    }
                    else if (16 == bitCount)
                    {
                        type = typeof(ushort);
                    }
                    else if (32 == bitCount && isSigned)
                    {
                        type = typeof(int);
                    }
                    else if (32 == bitCount)
                    {
                        type = typeof(uint);
                    }
                    else
                    {
                        Debug.Fail("XBitField type not supported in Runtime as " + bitCount + "-bit signed value");
                        type = typeof(ushort);
                    }
                    break;
                }

                case InternalDataTypes.S7Byte:
                {
                    type = typeof(sbyte);
                    break;
                }
                case InternalDataTypes.Word:
                {
                    type = typeof(ushort);
                    break;
                }
                case InternalDataTypes.DWord:
                {
                    type = typeof(uint);
                    break;
                }

                case InternalDataTypes.Float:
                {
                    type = typeof(float);
                    break;
                }
                case InternalDataTypes.Double:
                {
                    type = typeof(double);
                    break;
                }
                case InternalDataTypes.String:
                {
                    type = typeof(string);
                    break;
                }
                case InternalDataTypes.WString:
                {
                    type = typeof(string);
                    break;
                }
                case InternalDataTypes.Date:
                case InternalDataTypes.Time:
                case InternalDataTypes.DateAndTime:
                {
                    type = typeof(DateTime);
                    break;
                }
                default:
                {
                    break;
                }
            }

            if (null != type)
            {
                // Float and Double limits are parsed from invariant text and re-formatted with "R"
                // in the UI culture, so a low limit stored as "0.5" can be shown as "0,5". This
                // parse is not guarded, so limits that don't parse throw FormatException to the
                // caller.
                if ((typeof(float) == type) || (typeof(double) == type))
                {
                    // The low limit is parsed into the local named max, and that local ends up in
                    // minValue, so minValue still receives the low limit.
                    double max = double.Parse(defaultLimitLow, NumberStyles.Float, CultureInfo.InvariantCulture);
                    double min = double.Parse(defaultLimitHigh, NumberStyles.Float, CultureInfo.InvariantCulture);

                    minValue = max.ToString("R", CultureInfo.CurrentUICulture);
                    maxValue = min.ToString("R", CultureInfo.CurrentUICulture);
                }
                else
                {
                    // Non-float limits are returned as the stored invariant strings, without being
                    // parsed.
                    minValue = defaultLimitLow;
                    maxValue = defaultLimitHigh;
                }
            }
            else
            {
                minValue = null;
                maxValue = null;
            }

            return type;
        }
        #endregion


        #region textlist specific methods

        public virtual char[] DeadCharacters { get { return null; } }
        /// <summary>
        /// The length cap that ValidateValue applies before any parsing. Derived types can raise or
        /// lower it.
        /// </summary>
        public virtual int MaxLength { get { return 64; } } 
        /// <summary>
        /// Ignores prevValue and validates newValue in the current UI culture. When the value is
        /// rejected, the reason text comes back in userMessage.
        /// </summary>
        public virtual bool MatchAdvancedConstraints(string prevValue, string newValue, out string userMessage)
        {
            userMessage = null;
            return ValidateValue(newValue, true, true, out userMessage);
        }

        /// <summary>
        /// Reachable only through IUserInputConstraints. It is always 0 here and cannot be
        /// overridden.
        /// </summary>
        int IUserInputConstraints.DecimalPlaces
        {
            get { return 0; }
        }

        public virtual bool SuppressThousandsSeparator { get { return true; } }

        #endregion
    }
}
