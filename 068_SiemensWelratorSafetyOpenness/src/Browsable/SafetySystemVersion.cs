/*
 * Wraps a fixed safety system version string as a browsable property container with a single
 * read-only property. The constructor rejects both null and empty strings, each with
 * ArgumentNullException, so Value is never empty. The adapter reads Value through a delegate; any
 * other property name gets null.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Openness.PropertyAdapter;

namespace Siemens.Welrator.Safety.Openness.Browsable
{
    internal class SafetySystemVersion : BaseOpennessPropertyContainer
    {
        internal string Value
        {
            get;
        }

        public SafetySystemVersion(IBrowsable parent, IWorkingContext workingContext, string versionValue) :
            base(parent, workingContext, GetSupportedProperties())
        {
            if (string.IsNullOrEmpty(versionValue))
            {
                throw new ArgumentNullException(nameof(versionValue));
            }

            Value = versionValue;
        }

        private static IEnumerable<string> GetSupportedProperties()
        {
            yield return OpennessConstants.PropertyName_SystemVersionValue;
        }

        protected override IPropertyAdapter OnGetPropertyAdapter(string name)
        {
            IPropertyAdapter adapter = null;

            if (name == OpennessConstants.PropertyName_SystemVersionValue)
            {
                // A new adapter is created on each request.
                adapter = new GenericOpennessPropertyAdapter<string>(this, OpennessConstants.PropertyName_SystemVersionValue, () => Value);
            }

            return adapter;
        }
    }
}
