/*
 * Supplies the default format and the supported display formats for an operand type. It delegates
 * to an IValueFormatter after adjusting the type to its operand range. Both CheckOperandType
 * overloads first reduce hardware types to base types, then turn word-like types in the timer or
 * counter range into Timer or Counter. The ISplTypeInfo overloads use IValueFormatterInternal when
 * the formatter implements it, and otherwise fall back to the TypeClass overloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockLogic.SplTypeInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.ValueFormatting;
using SplTypeInfo = Siemens.Welrator.Lang.BlockLogic.SplTypeInfo.SplTypeInfo;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.Formatting
{
    internal class ValueFormatProvider : IValueFormatProvider
    {
        private IValueFormatter ValueFormatter
        { get; }

        public ValueFormatProvider(IValueFormatter valueFormatter)
        {
            ValueFormatter = valueFormatter;
        }

        public Format GetDefaultFormatFor(TypeClass type, OperandRange range)
        {
            type = CheckOperandType(type, range);

            return ValueFormatter.GetDefaultFormat(type);
        }

        public Format GetDefaultFormatFor(ISplTypeInfo type, OperandRange range)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Replaces the argument with a new SplTypeInfo that carries the mapped type class and
            // the original symbolic type info, so the caller's object is not changed.
            type = CheckOperandType(type, range);

            Siemens.Welrator.PlcLanguages.BlockLogic.IValueFormatterInternal valueFormatterInternal = ValueFormatter as Siemens.Welrator.PlcLanguages.BlockLogic.IValueFormatterInternal;
            if (valueFormatterInternal != null)
            {
                return valueFormatterInternal.GetDefaultFormat(type);
            }
            else
            {
                // The TypeClass overload maps the type class again, and the range rules leave an
                // already produced Timer or Counter unchanged.
                return GetDefaultFormatFor(type.TypeClass, range);
            }
        }

        public IList<Format> GetSupportedFormatsFor(TypeClass type, OperandRange range)
        {
            type = CheckOperandType(type, range);

            IEnumerable<Format> formats = ValueFormatter.GetPossibleFormats(type);
            // Materialized into a list so the caller gets an IList rather than the formatter's
            // sequence.
            return formats.ToList();
        }

        public IList<Format> GetSupportedFormatsFor(ISplTypeInfo type, OperandRange range)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            type = CheckOperandType(type, range);

            Siemens.Welrator.PlcLanguages.BlockLogic.IValueFormatterInternal valueFormatterInternal = ValueFormatter as Siemens.Welrator.PlcLanguages.BlockLogic.IValueFormatterInternal;
            if (valueFormatterInternal != null)
            {
                return valueFormatterInternal.GetPossibleFormats(type).ToList();
            }
            else
            {
                return GetSupportedFormatsFor(type.TypeClass, range);
            }
        }

        private TypeClass CheckOperandType(TypeClass type, OperandRange range)
        {
            // The base type mapping runs first, so a hardware type whose base type is Word is also
            // subject to the timer and counter rules.
            type = HWOperandTypeMapping.HWTypeToBaseType(type);

            // If we are in timer or counter range convert the word type into the corresponding timer or counter types
            if ((type == TypeClass.Word || type == TypeClass.S5Time) && range == OperandRange.Timer)
            {
                type = TypeClass.Timer;
            }
            else if (type == TypeClass.Word && range == OperandRange.Counter)
            {
                type = TypeClass.Counter;
            }

            return type;
        }

        /// <summary>
        /// type must not be null; both public callers check this before the call.
        /// </summary>
        private ISplTypeInfo CheckOperandType(ISplTypeInfo type, OperandRange range)
        {
            TypeClass checkedType = CheckOperandType(type.TypeClass, range);

            return new SplTypeInfo(checkedType, type.SymbolicTypeInfo);
        }
    }
}
