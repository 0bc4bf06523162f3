/*
 * Turns block lists, single blocks and fail-safe caller lists into comma-separated display text,
 * returned as a MultiLanguageString or a plain string. ConvertTo checks strings first, then the
 * caller cases when the property adapter exposes fail-safe multi-calls, then any list, and hands
 * every other value to the wrapped block converter. GetCombinedValue turns each list element or
 * caller into text with that same wrapped converter and joins the results with ", ".
 * Standard-value queries are passed to the wrapped converter unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;

namespace Siemens.Welrator.Safety.Core
{
    public class BlockCollectionConverter : TypeConverter
    {
        /// <summary>
        /// Declared as TypeConverter, but the constructor only accepts a BlockConverter, so every
        /// element conversion and standard-value query goes through BlockConverter.
        /// </summary>
        private readonly TypeConverter m_BlockConverter;

        public BlockCollectionConverter(BlockConverter blockConverter)
        {
            m_BlockConverter = blockConverter;
        }

        /// <summary>
        /// A null context is accepted here, as ConvertTo below accepts one.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(MultiLanguageString) || destinationType == typeof(string) ||
                   base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            // A null value matches none of these type tests, so null throws here instead of
            // returning null.
            if (!(value is ICoreObjectCollection) && !(value is IList) && !(value is IBlock) &&
                !(value is ICoreObject) && !(value is string))
            {
                throw new ArgumentException("The object is not of type ICoreObjectCollection, IList, ICoreObject, IBlock",
                    "value");
            }

            // Is it an MSS connection partner instead of a collection?
            if (value is string && destinationType == typeof(MultiLanguageString))
            {
                // A string asked for any other destination type skips the caller and list branches
                // and reaches the wrapped converter at the end.
                return new MultiLanguageString((string)value);
            }

            if (context != null)
            {
                // Are there main safety callers?
                var adapter = ((PETypeDescriptorContext)context).PropertyAdapter as IFailsafeMultiCalls;
                if (adapter != null)
                {
                    // The selected block is part of an SAE fail-safe block.
                    // It is an edge case and should be checked first.
                    var collection = value as IList;
                    // Example: a one-element list holding an external (IsTRef) block with
                    // CallerCount 2 yields "SAE name, caller A, caller B", with the list text
                    // first and the main safety callers after it.
                    if (collection != null && collection.Count == 1
                        && ((ICoreObject)collection[0]).IsTRef
                        && adapter.CallerCount > 0)
                    {
                        var saeCallers = GetFailsafeSaeCallers(collection, context, culture, destinationType);
                        var mscCallers = GetFailsafeMultiCalls(adapter, context, culture, destinationType);
                        var mssCallers = saeCallers + ", " + mscCallers;

                        if (destinationType == typeof(MultiLanguageString))
                        {
                            return new MultiLanguageString(mssCallers);
                        }

                        return mssCallers;
                    }

                    // With CallerCount 1 and no single external block, neither branch applies and
                    // the value is handled as an ordinary list below, so only two or more callers
                    // replace the list text.
                    if (adapter.CallerCount > 1)
                    {
                        var failsafeCallers = GetFailsafeMultiCalls(adapter, context, culture, destinationType);
                        if (destinationType == typeof(MultiLanguageString))
                        {
                            return new MultiLanguageString(failsafeCallers);
                        }

                        return failsafeCallers;
                    }
                }
            }

            // Is it a SAE originated collection instead?
            var list = value as IList;
            if (list != null)
            {
                // Check for SAE connection partners
                if (list.Count == 0)
                {
                    // An empty list is checked first because the join below throws on an empty
                    // sequence; this message is returned as text when a string is requested.
                    var noBlockMessage = new MultiLanguageString("MsgNoBlockAvailable", typeof(FProgramResources));
                    if (destinationType == typeof(string))
                    {
                        return noBlockMessage.ToString();
                    }

                    return noBlockMessage;
                }

                // Example: a list of blocks FB1 and FB2 becomes "FB1, FB2", each name produced by
                // the wrapped converter.
                var callers = GetFailsafeSaeCallers(list, context, culture, destinationType);
                if (destinationType == typeof(MultiLanguageString))
                {
                    return new MultiLanguageString(callers);
                }

                return callers;
            }

            // Single blocks, core objects and strings not handled above are formatted entirely by
            // the wrapped converter.
            return m_BlockConverter.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return m_BlockConverter.GetStandardValuesSupported(context);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return m_BlockConverter.GetStandardValues(context);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return m_BlockConverter.GetStandardValuesExclusive(context);
        }

        private string GetFailsafeMultiCalls(IFailsafeMultiCalls adapter, ITypeDescriptorContext context,
            CultureInfo culture, Type destinationType)
        {
            return GetCombinedValue(adapter.GetMainSafetyCallers, context, culture, destinationType);
        }

        private string GetFailsafeSaeCallers(IList collection, ITypeDescriptorContext context, CultureInfo culture,
            Type destinationType)
        {
            return GetCombinedValue(collection.Cast<object>(), context, culture, destinationType);
        }

        private string GetCombinedValue(IEnumerable<object> objects, ITypeDescriptorContext context, CultureInfo culture,
            Type destinationType)
        {
            // Each element is converted with the caller's destination type and then flattened with
            // ToString, so a MultiLanguageString element contributes its text.
            var separatedElements = objects.Select(t => m_BlockConverter.ConvertTo(context, culture, t, destinationType).ToString());
            var combined = separatedElements.Aggregate((x, y) => x + ", " + y);
            return combined;
        }
    }
}
