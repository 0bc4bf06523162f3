/*
 * Converts an online compare state into the matching status image for display. Each instance loads
 * its set of icons once, in the constructor.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Util;
using Siemens.Automation.DomainModel;
using Siemens.Automation.OnlineHelp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace Siemens.Welrator.Safety.UI
{
    internal class StatusIconTypeConverter : TypeConverter
    {
        private readonly Dictionary<OnlineCompareState, ImageResource> m_PnvStatusIconDictionary;

        public StatusIconTypeConverter()
        {
            // NotDetected maps to null, so no icon is shown; a state absent from this map makes
            // ConvertTo throw KeyNotFoundException.
            m_PnvStatusIconDictionary = new Dictionary<OnlineCompareState, ImageResource>
            {
                { OnlineCompareState.DifferencesBelow, IconExtractor.GetPeIcon("ICO_PE_CompareOnDiffsBelow") },
                { OnlineCompareState.NonEqual, IconExtractor.GetPeIcon("ICO_PE_CompareOnUnEqual") },
                { OnlineCompareState.Equal, IconExtractor.GetPeIcon("ICO_PE_CompareOffEqual") },
                { OnlineCompareState.Unequal2, IconExtractor.GetPeIcon("ICO_PE_CompareOnOnly2") },
                { OnlineCompareState.Unspecified, IconExtractor.GetPeIcon("ICO_PE_CompareOnOnly1") },
                { OnlineCompareState.NotConfigured, IconExtractor.GetPeIcon("ICO_PE_CompareStatusUnknown") },
                { OnlineCompareState.NotDetected, null}
            };
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only the Icon type is reported as a conversion target.
            return destinationType == typeof (Icon);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            OnlineCompareState state;
            // Any value that is not an OnlineCompareState, including null, yields null rather than
            // an exception.
            if (value is OnlineCompareState)
            {
                state = (OnlineCompareState) value;
            }
            else
            {
                return null;
            }
            // The destination type is not consulted; the result is the image stored for the state.
            return m_PnvStatusIconDictionary[state];
        }
    }
}
