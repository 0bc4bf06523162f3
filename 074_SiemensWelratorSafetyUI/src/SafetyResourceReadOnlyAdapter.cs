/*
 * Presents a localized resource string as the object's core Name attribute, visible and enabled
 * but read-only. The resource id and type given at construction select the text.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.UI.DataBinding;
using System;

namespace Siemens.Welrator.Safety.UI
{
    internal class SafetyResourceReadOnlyAdapter : BaseAdapter
    {
        private string m_ResourceId;
        private Type m_ResourceType;
        private MultiLanguageString m_Caption;

        public SafetyResourceReadOnlyAdapter(string resourceID, Type resourceType)
        {
            m_ResourceId = resourceID;
            m_ResourceType = resourceType;
        }

        protected override bool Browsable
        {
            get { return true; }
        }

        protected override bool Enable
        {
            get { return true; }
        }

        protected override string PropertyName
        {
            get
            {
                // Targets the fully qualified core Name attribute, so the text appears where the
                // object's name would.
                return "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
            }
        }

        protected override Type PropertyType
        {
            get { return typeof(string); }
        }

        protected override object PropertyValue
        {
            // Builds the multi-language string from the stored id and type on the first read and
            // caches it, then returns its ToString on that read and every later one.
            get { return this.m_Caption == null ? (this.m_Caption = new MultiLanguageString(this.m_ResourceId, this.m_ResourceType)).ToString() : m_Caption.ToString(); }
            // Writes throw ReadOnlyException.
            set { throw new ReadOnlyException("This adapter is a read only adapter"); }
        }

        protected override bool ReadOnly
        {
            get { return true; }
        }
    }

}
