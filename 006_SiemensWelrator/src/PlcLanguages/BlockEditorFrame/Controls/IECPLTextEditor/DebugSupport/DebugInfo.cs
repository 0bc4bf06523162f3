/*
 * Holds one fixed access mode plus the latest debug value handed in through SetDebugValue, and
 * derives age, validity and output text from that value, falling back to -1, false and an empty
 * string while none is set. PossibleDisplayFormatList turns the value's supported formats into the
 * display formats a user may pick. SetDisplayFormat maps a picked display format back onto the
 * value's output format through a formatter obtained from GetDebugInfoFormatter. For the eight
 * character and string type classes, the Hex entry is tied to Format.String in both directions.
 * Until a value has been set, no formatter exists, so SetDisplayFormat has no effect.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    using System;
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

    using HWTypeConvert = Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.HWOperandTypeMapping;

    /// <summary>
    /// Access path information.
    /// </summary>
    public class DebugInfo : ITEDebugInfo
    {
        /// <summary>
        /// Set once in the constructor; it is the access mode a debug job is registered under for
        /// this info.
        /// </summary>
        private readonly DebugInfoAccessMode m_AccessMode;
        /// <summary>
        /// Null until SetDebugValue is called, and SetDebugValue may later replace it or set it
        /// back to null; every member checks for null before reading it.
        /// </summary>
        private ITEDebugValue m_DebugValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugInfo" /> class.
        /// </summary>
        /// <param name="accessMode">The access mode.</param>
        public DebugInfo(DebugInfoAccessMode accessMode)
        {
            m_AccessMode = accessMode;
        }

        /// <summary>
        /// Gets the access mode.
        /// </summary>
        /// <value>The access mode.</value>
        public DebugInfoAccessMode AccessMode
        {
            get
            {
                return m_AccessMode;
            }
        }

        /// <summary>
        /// Gets the debug value age.
        /// </summary>
        /// <value>The debug value age.</value>
        public virtual int DebugValueAge
        {
            get
            {
                // -1 means no value has been received yet.
                return m_DebugValue != null ? m_DebugValue.Age : -1;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is debug value valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is debug value valid; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsDebugValueValid
        {
            get
            {
                return m_DebugValue != null && m_DebugValue.StatusValid;
            }
        }

        /// <summary>
        /// Gets the output string.
        /// </summary>
        /// <value>The output string.</value>
        public virtual string OutputString
        {
            get
            {
                return m_DebugValue != null ? m_DebugValue.OutputString : string.Empty;
            }
        }

        /// <summary>
        /// Gets the possible display format list.
        /// </summary>
        /// <value>The possible display format list.</value>
        public virtual IList<DisplayFormat> PossibleDisplayFormatList
        {
            get
            {
                var possibleFormats = new List<DisplayFormat>();

                // With no value the list is empty, so not even Default is offered.
                if (m_DebugValue == null)
                {
                    return possibleFormats;
                }

                // Default comes first whenever a value exists, even if the value reports no format
                // list at all.
                possibleFormats.Add(DisplayFormat.Default);

                if (m_DebugValue.PossibleFormatList != null)
                {
                    // The value's formats are copied into a List so that Contains can be called on
                    // them.
                    var formatList = new List<Format>(m_DebugValue.PossibleFormatList);
                    // The hardware data type is mapped to its base type class before it is
                    // compared with the character and string classes below.
                    var dataType = HWTypeConvert.HWTypeToBaseType(m_DebugValue.DataType);
                    // For character and string types, Hex is offered only if the value supports
                    // Format.String, because SetDisplayFormatInternal turns Hex into Format.String
                    // for these same eight classes.
                    if (dataType == TypeClass.TgtDepChar
                        || dataType == TypeClass.TgtDepString
                        || dataType == TypeClass.TgtDepWChar
                        || dataType == TypeClass.TgtDepWString
                        || dataType == TypeClass.ExtCharSTRUCT
                        || dataType == TypeClass.ExtStringSTRUCT
                        || dataType == TypeClass.ExtWCharSTRUCT
                        || dataType == TypeClass.ExtWStringSTRUCT)
                    {
                        if (formatList.Contains(Format.String))
                        {
                            possibleFormats.Add(DisplayFormat.Hex);
                        }
                    }
                    else
                    {
                        if (formatList.Contains(Format.Hex))
                        {
                            possibleFormats.Add(DisplayFormat.Hex);
                        }
                    }

                    // The entries keep the order Default, Hex, Decimal, Binary; for example, an
                    // integer value that supports Hex and Bool yields [Default, Hex, Binary].
                    if (formatList.Contains(Format.Decimal))
                    {
                        possibleFormats.Add(DisplayFormat.Decimal);
                    }

                    // Binary is backed by Format.Bool, which matches the Binary case in
                    // SetDisplayFormatInternal.
                    if (formatList.Contains(Format.Bool))
                    {
                        possibleFormats.Add(DisplayFormat.Binary);
                    }
                }

                return possibleFormats;
            }
        }

        /// <summary>
        /// Sets the debug value.
        /// </summary>
        /// <param name="debugValue">The debug value.</param>
        public void SetDebugValue(ITEDebugValue debugValue)
        {
            m_DebugValue = debugValue;
        }

        /// <summary>
        /// Sets the display format.
        /// </summary>
        /// <param name="displayFormat">The display format.</param>
        public virtual void SetDisplayFormat(DisplayFormat displayFormat)
        {
            // Null whenever no value is set, so the request is dropped rather than stored for a
            // later value.
            var debugInfoFormatter = GetDebugInfoFormatter();
            if (debugInfoFormatter == null)
            {
                return;
            }

            SetDisplayFormatInternal(displayFormat, debugInfoFormatter);
        }

        /// <summary>
        /// Gets the debug info formatter.
        /// </summary>
        /// <returns>debugInfoFormatter</returns>
        protected virtual ITEDebugInfoFormatter GetDebugInfoFormatter()
        {
            if (m_DebugValue == null)
            {
                return null;
            }

            // A new wrapper is created on each call, and it writes straight to the value's
            // OutputFormat, so the chosen format lives on that value object and does not move to a
            // value set later.
            return new DebugValueFormater(m_DebugValue);
        }

        private Format DefaultFormat
        {
            get
            {
                // default(Format) is only a fallback; through SetDisplayFormat this getter is
                // reached only after a non-null formatter has been returned, which by default
                // requires a value.
                return m_DebugValue != null
                           ? m_DebugValue.DefaultFormat
                           : default(Format);
            }
        }

        private void SetDisplayFormatInternal(
          DisplayFormat displayFormat,
          ITEDebugInfoFormatter debugInfoFormatter)
        {
            switch (displayFormat)
            {
                case DisplayFormat.Default:
                    // When the value carries SplTypeInfo, HumanReadable is used in place of the
                    // value's own default format.
                    if (m_DebugValue?.SplTypeInfo != null)
                    {
                        debugInfoFormatter.SetOutputFormat(Format.HumanReadable);
                    }
                    else
                    {
                        debugInfoFormatter.SetOutputFormat(DefaultFormat);
                    }

                    break;

                case DisplayFormat.Hex:
                    // The type is read from the formatter rather than from m_DebugValue, so an
                    // overridden GetDebugInfoFormatter decides which type is tested.
                    var dataType = HWTypeConvert.HWTypeToBaseType(debugInfoFormatter.DataType);
                    if (dataType == TypeClass.TgtDepChar
                        || dataType == TypeClass.TgtDepString
                        || dataType == TypeClass.TgtDepWChar
                        || dataType == TypeClass.TgtDepWString
                        || dataType == TypeClass.ExtCharSTRUCT
                        || dataType == TypeClass.ExtStringSTRUCT
                        || dataType == TypeClass.ExtWCharSTRUCT
                        || dataType == TypeClass.ExtWStringSTRUCT)
                    {
                        debugInfoFormatter.SetOutputFormat(Format.String);
                    }
                    else
                    {
                        debugInfoFormatter.SetOutputFormat(Format.Hex);
                    }

                    break;

                case DisplayFormat.Decimal:
                    debugInfoFormatter.SetOutputFormat(Format.Decimal);
                    break;

                // Any DisplayFormat not listed in the switch leaves the output format unchanged.
                case DisplayFormat.Binary:
                    debugInfoFormatter.SetOutputFormat(Format.Bool);
                    break;
            }
        }

        /// <summary>
        /// Adapter that sends the formatter calls to one debug value; GetDebugInfoFormatter creates
        /// it only after its null check, so DebugValue is not null here.
        /// </summary>
        private class DebugValueFormater : ITEDebugInfoFormatter
        {
            public DebugValueFormater(ITEDebugValue debugValue)
            {
                DebugValue = debugValue;
            }

            private ITEDebugValue DebugValue { get; set; }

            TypeClass ITEDebugInfoFormatter.DataType
            {
                get
                {
                    return DebugValue.DataType;
                }
            }

            void ITEDebugInfoFormatter.SetOutputFormat(Format format)
            {
                DebugValue.OutputFormat = format;
            }
        }
    }
}
