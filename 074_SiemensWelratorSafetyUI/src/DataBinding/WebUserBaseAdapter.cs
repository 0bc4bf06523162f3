using System;
using System.ComponentModel;

using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// Base Adapter for Web User
    /// </summary>
    internal abstract class WebUserBaseAdapter : BaseAdapter
    {
        /// <summary>Gets the type of the property.</summary>
        protected override Type PropertyType
        {
            // This is string by default. The access-right adapters override it with
            // MultiLanguageString.
            get { return typeof(string); }
        }


        /// <summary>Gets a value indicating whether the adapter is readonly.</summary>
        protected override bool ReadOnly
        {
            get { return true; }
        }

        /// <summary>Gets the type converter.</summary>
        protected override TypeConverter TypeConverter
        {
            // No converter is used, so the value's own text form is shown.
            get { return null; }
        }

    }
}
