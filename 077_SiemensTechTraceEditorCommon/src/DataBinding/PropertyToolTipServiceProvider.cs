using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.OnlineTreeService;

namespace Siemens.TechTrace.Editor.Common.DataBinding
{
    /// <summary>
    /// <see cref="IToolTipServiceProvider"/> dedicated to properties hosted on application level (not on view level), meaning the properties are application-wide properties
    /// </summary>
    /// <example>This sample shows how to use the class
    /// <code>
    /// // somewhere in your code
    /// var myPropertyAdapter = new Property(_DataObject, null, "MyCategory", _Descriptor);
    /// BiDataBindings.Instance.DataBindings.Add(myTextBox, new PropertyBinding { PropertyAdapter = myPropertyAdapter , PropertyToolTipServiceProvider = new PropertyToolTipServiceProvider(myPropertyAdapter) { PropertyName = myBrowserPropertyName } });
    /// </code>
    /// </example>
    internal sealed class PropertyToolTipServiceProvider : IToolTipServiceProvider
    {
        /// <summary>
        /// The property adapter. This object is used to redirect to an existing implementation of the <see cref="IToolTipServiceProvider"/> provider
        /// </summary>
        private readonly IPropertyAdapter m_PropertyAdapter;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyToolTipServiceProvider"/> class.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter. This object is used to redirect to an existing implementation of the <see cref="IToolTipServiceProvider"/> provider</param>
        public PropertyToolTipServiceProvider(IPropertyAdapter propertyAdapter)
        {
            // A null adapter is allowed; the tooltip then returns null.
            m_PropertyAdapter = propertyAdapter;
        }

        /// <summary>
        /// Gets the multi language tool tip.
        /// </summary>
        MultiLanguageString IToolTipServiceProvider.MultiLanguageToolTipText
        {
            get
            {
                MultiLanguageString multiLanguageString = null;

                // A tooltip is produced only for a SummaryState value that has a converter.
                // Everything else gets null and so shows no tooltip text.
                if (m_PropertyAdapter?.PropertyValue is not SummaryState || m_PropertyAdapter.TypeConverter == null)
                {
                    return multiLanguageString;
                }

                var ctx = new PETypeDescriptorContext(null, m_PropertyAdapter);
                // The "as" cast gives null when the converter returns something other than a
                // MultiLanguageString.
                multiLanguageString = m_PropertyAdapter.TypeConverter.ConvertTo(ctx, CultureInfo.CurrentCulture, m_PropertyAdapter.PropertyValue, typeof(MultiLanguageString)) as MultiLanguageString;

                return multiLanguageString;
            }
        }

        /// <summary>
        /// Gets the multi lanugage sub tool tip.
        /// </summary>
        MultiLanguageString IToolTipServiceProvider.MultiLanguageCascadedInfo => null;

        /// <summary>
        /// Gets the image streams. Workaround to be able to show images in the tool tips. The dictionary contains the content streams (byte array) and the keys of the dictionary.
        /// </summary>
        Dictionary<string, Stream> IToolTipServiceProvider.ImageStreams => null;

        /// <summary>
        /// Gets the width of the tool tip. If not AutoSized then the tool tip will be constrained to this width
        /// </summary>
        int IToolTipServiceProvider.ToolTipWidth => 100; // 100 is the default value in the DataBinding class if showTooltip & another arg is passed. We want to leave width to the default

        /// <summary>
        /// Gets the style of the tool tip.
        /// </summary>
        ToolTipStyle IToolTipServiceProvider.Style => ToolTipStyle.None;
    }
}
