namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface.DataObjects;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Extensions;
using Siemens.Welrator.Lang.BlockInterface.KnowHow;
using Siemens.Welrator.Lang.BlockInterface.PropertyPackages.Editor.Remanence;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.MultiLangResources;

    using System.Collections.Generic;
    using Siemens.Welrator.Lang.BlockInterface.Utils;
    using Siemens.Welrator.Lang.BlockLogic.Extensions;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
    using Siemens.Welrator.Lang.Types.Internal;
    using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;

    /// <summary>
    /// TypeConverter for remanence, i.e. convert between strings and ParameterArea without region.<br/>
    /// Complex types are not supported
    /// </summary>
    /// <remarks>
    /// Special treatment for Classic regarding extension memory active
    /// </remarks>
    internal sealed class RemanenceTypeConverter : TypeConverter
    {
        #region Constructors (and Factory)

        /// <summary>
        /// C'Tor
        /// </summary>
        /// <param name="member"></param>
        public RemanenceTypeConverter(UiObjectMember member)
        {
            m_Member = member;
        }

        #endregion Constructors

        #region Types Conversion

        /// <summary>
        /// Can we convert from this type?
        /// </summary>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // We can convert from string
            if (sourceType == typeof(string))
            {
                return true;
            }
            // We can convert from ParameterArea 
            if (sourceType == typeof(ParameterArea))
            {
                return true;
            }

            // otherwise use default behavior of TypeConverter
            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Takes a string (better multilingual text such as "Retain") and converts it into a <see cref="ParameterArea"/>.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value">string to be converted (or ParameterArea)</param>
        /// <returns>ParameterArea.Undefined if given text is unknown; the matching ParameterArea else</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Handle ParameterArea
            if (value is ParameterArea)
            {
                return value;
            }
            
            string stringValue = value as string;

            if (stringValue != null)
            {
                // Input is matched against the resource texts in the current UI culture, so text
                // in another language yields Undefined.
                if (stringValue == s_RetainText.ToString(Thread.CurrentThread.CurrentUICulture))
                {
                    return ParameterArea.Retain;
                }
                if (stringValue == s_NonRetainText.ToString(Thread.CurrentThread.CurrentUICulture))
                {
                    return ParameterArea.NonRetain;
                }
                if (stringValue == s_ClassicText.ToString(Thread.CurrentThread.CurrentUICulture))
                {
                    // The classic setting is refused as Undefined while extension memory is
                    // active, matching GetStandardValues.
                    IDeclaration declaration = m_Member.Owner.Declaration;
                    if (Utilities.IsExtensionMemoryActive(declaration))
                    {
                        return ParameterArea.Undefined;                        
                    }
                    return ParameterArea.OptimOld;
                }
                // Unknown text maps to Undefined, which RetainProperty's setter ignores, so the
                // remanence stays unchanged.
                return ParameterArea.Undefined;
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Can we convert to destinationType?
        /// </summary>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // String is not listed here, yet ConvertTo still handles string targets.
            return destinationType == typeof(MultiLanguageString) ||
                destinationType == typeof(ParameterArea);
        }

        /// <summary>
        /// Takes a <see cref="ParameterArea"/> and converts it into a string.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value">given <see cref="ParameterArea"/> to be converted</param>
        /// <param name="destinationType">target type (presumably string)</param>
        /// <returns><c>null</c> if <paramref name="value"/> is <see cref="ParameterArea.Undefined"/>; otherwise the multilangual text for the given <see cref="ParameterArea"/> <paramref name="value"/> </returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
            {
                return null;
            }

            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (value is ParameterArea)
            {
                // The enum values map to MultiLanguageString resources; Undefined maps to null so
                // the cell shows nothing.
                switch ((ParameterArea)value)
                {
                    case ParameterArea.Retain:
                        return s_RetainText;
                    case ParameterArea.NonRetain:
                        return s_NonRetainText;
                    case ParameterArea.OptimOld:
                        return s_ClassicText;
                    case ParameterArea.Undefined:
                        return null;
                    default:
                        // Enum values without a display text show the literal "none".
                        return "none";
                }
            }
            else if (value is string)
            {
                if (destinationType == typeof(string))
                {
                    return value as string;
                }
            }
            else if (destinationType == typeof(string))
            {
                // Non-enum, non-string values are tried through ConvertFrom; if that throws one of
                // the caught exceptions, the base conversion is used instead.
                if (base.CanConvertFrom(value.GetType()))
                {
                    try
                    {
                        return ConvertFrom(context, culture, value);
                    }
                    catch (ArgumentException)
                    {
                        // Ignore exception and take base implementation instead
                    }
                    catch (FormatException)
                    {
                        // Ignore exception and take base implementation instead
                    }
                    catch (NotSupportedException)
                    {
                        // Ignore exception and take base implementation instead
                    }
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion Types Conversion

        #region Standard Values

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Exclusive values restrict the grid to the list below, so free text cannot be typed.
            return true;
        }

        /// <summary>
        /// Gets the list of "optional" standard values. For example
        /// output parameters that have NonRetain as default value can only have NonRetain or Retain (in DB)
        /// </summary>
        /// <returns></returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<ParameterArea> values = new List<ParameterArea>(3);

            IDeclaration declaration = m_Member.Owner.Declaration;
            bool isSymbolicAccessMode = declaration.SymbolicAccessOnly;

            // settings can only be set for DB with symbolicAccessOnly == true or FB
            if (isSymbolicAccessMode || declaration.IsDB)
            {
                values.Add(ParameterArea.NonRetain);
                values.Add(ParameterArea.Retain);
                
            }

            // "ClassicText" is only allowed if 
            // ExtensionMemory is not active or project is synbolic accessmode sensitive
            if (values.Count == 0 ||
                ((declaration.BlockType == BlockClass.Optimized) &&
                    isSymbolicAccessMode &&
                    (!Utilities.IsExtensionMemoryActive(declaration))))
            {
                // Example: an optimized symbolic block without extension memory gets NonRetain,
                // Retain and classic.
                values.Add(ParameterArea.OptimOld);
            }
            return new StandardValuesCollection(values);
        }

        #endregion Standard Values

        private readonly UiObjectMember m_Member;

        // resource entries "RemanenceValuesUI_*"
        private const string RemanenceValuesUI_Non_Retain = "RemanenceValuesUI_Non_Retain";
        private const string RemanenceValuesUI_Retain = "RemanenceValuesUI_Retain";
        private const string RemanenceValuesUI_SetInDB = "RemanenceValuesUI_SetInDB";

        /// <summary>
        /// These resource texts are loaded once per process; ConvertFrom localises them on every
        /// call.
        /// </summary>
        private static readonly MultiLanguageString s_NonRetainText = Utilities.GetResString(RemanenceValuesUI_Non_Retain);
        private static readonly MultiLanguageString s_RetainText = Utilities.GetResString(RemanenceValuesUI_Retain);
        private static readonly MultiLanguageString s_ClassicText = Utilities.GetResString(RemanenceValuesUI_SetInDB);
    }
}
